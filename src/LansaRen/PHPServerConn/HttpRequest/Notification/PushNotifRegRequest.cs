/*
 * Sends the push token to the push-registration path on the session layer.
 * OnNotifRegRequestComplete gets a plain BaseActionResult, either empty or holding errorAppCode.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Notification
{
    /// <summary>
    /// Registers the logged-in user's device for push notifications with its push token.
    /// </summary>
    public class PushNotifRegRequest : AuthBaseRequest
    {
        public Action<BaseActionResult> OnNotifRegRequestComplete = (obj) => { };

        public PushNotifRegRequest() : base()
        {
        }

        /// <summary>
        /// The token is the only field in the body. The returned bool comes straight from
        /// ProcessRequest.
        /// </summary>
        public bool SendRequest(string pushToken)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("push_token", pushToken);
            return ProcessRequest(ServerSetting.Instance.pushNotifRegPath, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            OnNotifRegRequestComplete(new BaseActionResult());
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnNotifRegRequestComplete(new BaseActionResult(errorAppCode));
        }
    }
}
