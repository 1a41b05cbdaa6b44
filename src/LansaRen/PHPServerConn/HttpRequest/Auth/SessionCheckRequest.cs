/*
 * Sends a saved session id on the registration layer and turns the server's renewed expiry into a
 * DateTime for the callback. Unlike the login, it stores nothing in AuthBaseRequest, so the new
 * expiry reaches the caller only through OnSessionCheckComplete.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Auth
{
    /// <summary>
    /// Asks whether a saved session is still alive; the server renews it and answers the new
    /// expiry in Unix seconds (session_expired).
    /// </summary>
    public class SessionCheckRequest : RegisterBaseRequest
    {
        public Action<SessionCheckResult> OnSessionCheckComplete = (obj) => { };

        public SessionCheckRequest() : base()
        {
        }

        public bool SendRequest(string sessionId)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("session_id", sessionId);
            return ProcessRequest(ServerSetting.Instance.sessionCheckPath, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            // session_expired is cast to int and added as seconds to AuthBaseRequest.UnixEpoch.
            // For example, 86400 gives one day after the epoch.
            OnSessionCheckComplete(new SessionCheckResult(AuthBaseRequest.UnixEpoch.AddSeconds((int)Output["session_expired"])));
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnSessionCheckComplete(new SessionCheckResult(errorAppCode));
        }
    }

    /// <summary>
    /// ExpiredTime is only meaningful when the result was built by the DateTime constructor. The
    /// error constructor leaves it at default(DateTime).
    /// </summary>
    public class SessionCheckResult : BaseActionResult
    {
        private DateTime _expiredTime;

        public DateTime ExpiredTime
        {
            get { return _expiredTime; }
        }

        public SessionCheckResult(DateTime expiredTime)
        {
            _expiredTime = expiredTime;
        }

        public SessionCheckResult(int errorCode) : base(errorCode)
        { }
    }
}
