/*
 * Sends an empty body to the push-unregister path on the session layer.
 * OnNotifUnregRequestComplete gets a plain BaseActionResult, either empty or holding errorAppCode.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Notification
{
    /// <summary>
    /// Stops push notifications for the logged-in user's device.
    /// </summary>
    public class PushNotifUnregRequest : AuthBaseRequest
    {
        public Action<BaseActionResult> OnNotifUnregRequestComplete = (obj) => { };

        public PushNotifUnregRequest() : base()
        {
        }

        public bool SendRequest()
        {
            // An empty JSON object is still passed as the body.
            JSONObject jSON = new JSONObject();
            return ProcessRequest(ServerSetting.Instance.pushNotifUnregPath, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            OnNotifUnregRequestComplete(new BaseActionResult());
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnNotifUnregRequestComplete(new BaseActionResult(errorAppCode));
        }
    }
}
