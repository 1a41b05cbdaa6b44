/*
 * Sends an empty body to the push-status path on the session layer and hands the caller the
 * server's is_registered flag. On failure it hands over an error result instead. Both outcomes go
 * through OnNotifStatusRequestComplete, called once per reply.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Notification
{
    /// <summary>
    /// Asks whether the logged-in user's device is registered for push notifications.
    /// </summary>
    public class PushNotifStatusRequest : AuthBaseRequest
    {
        public Action<PushNotifStatusActionResult> OnNotifStatusRequestComplete = (obj) => { };

        public PushNotifStatusRequest() : base()
        {
        }

        public bool SendRequest()
        {
            JSONObject jSON = new JSONObject();
            return ProcessRequest(ServerSetting.Instance.pushNotifStatusPath, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            // is_registered is cast straight to bool from the reply.
            OnNotifStatusRequestComplete(new PushNotifStatusActionResult((bool)Output["is_registered"]));
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnNotifStatusRequestComplete(new PushNotifStatusActionResult(errorAppCode));
        }
    }

    /// <summary>
    /// IsRegistered stays false in the error case, so check for an error before reading it: false
    /// alone does not mean unregistered.
    /// </summary>
    public class PushNotifStatusActionResult : BaseActionResult
    {
        private bool _isRegistered;

        public bool IsRegistered
        {
            get { return _isRegistered; }
        }

        public PushNotifStatusActionResult(bool isRegistered)
        {
            _isRegistered = isRegistered;
        }

        public PushNotifStatusActionResult(int errorCode) : base(errorCode)
        { }
    }
}
