/*
 * Sends the guest session key, together with the new email, password and display name, to the
 * bind-guest-email path on the session layer. SendRequest builds the JSON body and hands it to
 * ProcessRequest. The overrides of OnRequestComplete and OnRequestError each fire
 * OnBindGuestEmailRequestComplete once: with an empty success result, or with one holding
 * errorAppCode.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Auth
{
    /// <summary>
    /// Turns the logged-in guest account, named by its guest session key, into an email account.
    /// </summary>
    public class BindGuestEmailRequest : AuthBaseRequest
    {
        public Action<BaseActionResult> OnBindGuestEmailRequestComplete = (obj) => { };

        public BindGuestEmailRequest() : base()
        {
        }

        public bool SendRequest(string sessionKey, string email, string password, string name)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("session_key", sessionKey);
            jSON.AddField("email", email);
            jSON.AddField("password", password);
            jSON.AddField("name", name);
            return ProcessRequest(ServerSetting.Instance.bindGuestEmailPath, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            OnBindGuestEmailRequestComplete(new BaseActionResult());
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnBindGuestEmailRequestComplete(new BaseActionResult(errorAppCode));
        }
    }
}
