/*
 * Sends one email to the activation path on the registration layer. Success or failure reaches
 * OnEmailActivationRequestComplete as a plain BaseActionResult.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Auth
{
    /// <summary>
    /// Asks the server to send the activation email of an account again. The reply carries no data.
    /// </summary>
    public class EmailActivationRequest : RegisterBaseRequest
    {
        public Action<BaseActionResult> OnEmailActivationRequestComplete = (obj) => { };

        public EmailActivationRequest() : base()
        {
        }

        public bool SendRequest(string email)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("email", email);
            // The email is the only field sent. The returned bool comes straight from
            // ProcessRequest.
            return ProcessRequest(ServerSetting.Instance.emailActivationPath, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            OnEmailActivationRequestComplete(new BaseActionResult());
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnEmailActivationRequestComplete(new BaseActionResult(errorAppCode));
        }
    }
}
