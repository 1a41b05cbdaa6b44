/*
 * Sends an email to the forgot-password path on the registration layer. Success or failure reaches
 * OnForgotPassRequestComplete as a plain BaseActionResult.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Auth
{
    /// <summary>
    /// Asks the server to send a password reset to the account's email. The reply carries no data.
    /// </summary>
    public class ForgotPasswdRequest : RegisterBaseRequest
    {
        public Action<BaseActionResult> OnForgotPassRequestComplete = (obj) => { };

        public ForgotPasswdRequest() : base()
        {
        }

        public bool SendRequest(string email)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("email", email);
            return ProcessRequest(ServerSetting.Instance.forgotPasswordPath, jSON, true);
        }

        /// <summary>
        /// The reply body is not read. Success is signalled by a BaseActionResult built without an
        /// error code.
        /// </summary>
        protected override void OnRequestComplete()
        {
            OnForgotPassRequestComplete(new BaseActionResult());
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnForgotPassRequestComplete(new BaseActionResult(errorAppCode));
        }
    }
}
