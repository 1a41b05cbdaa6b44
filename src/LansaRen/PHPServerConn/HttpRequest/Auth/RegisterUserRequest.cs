/*
 * Sends email, password and display name to the register-user path on the registration layer.
 * OnRegUserRequestComplete gets a plain BaseActionResult, either empty or holding errorAppCode.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Auth
{
    /// <summary>
    /// Creates an account with email and password; it does not log in. The reply carries no data.
    /// </summary>
    public class RegisterUserRequest : RegisterBaseRequest
    {
        public Action<BaseActionResult> OnRegUserRequestComplete = (obj) => { };

        public RegisterUserRequest() : base()
        {
        }

        /// <summary>
        /// No field is checked for null or empty here; the server's answer decides. The returned
        /// bool comes straight from ProcessRequest.
        /// </summary>
        public bool SendRequest(string email, string password, string name)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("email", email);
            jSON.AddField("password", password);
            jSON.AddField("name", name);
            return ProcessRequest(ServerSetting.Instance.registerUserPath, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            OnRegUserRequestComplete(new BaseActionResult());
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnRegUserRequestComplete(new BaseActionResult(errorAppCode));
        }
    }
}
