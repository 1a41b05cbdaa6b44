/*
 * Sends the guest session key and a Facebook token to the bind-guest-FB path on the session layer.
 * Either outcome reaches OnBindGuestFBRequestComplete as a plain BaseActionResult.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Auth
{
    /// <summary>
    /// Ties the logged-in guest account, named by its guest session key, to a Facebook token.
    /// </summary>
    public class BindGuestFBRequest : AuthBaseRequest
    {
        /// <summary>
        /// Starts as a no-op, so both handlers can invoke it without a null check. Setting it to
        /// null would make them throw.
        /// </summary>
        public Action<BaseActionResult> OnBindGuestFBRequestComplete = (obj) => { };

        public BindGuestFBRequest() : base()
        {
        }

        public bool SendRequest(string sessionKey, string fbToken)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("session_key", sessionKey);
            jSON.AddField("fb_token", fbToken);
            return ProcessRequest(ServerSetting.Instance.bindGuestFBPath, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            OnBindGuestFBRequestComplete(new BaseActionResult());
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnBindGuestFBRequestComplete(new BaseActionResult(errorAppCode));
        }
    }
}
