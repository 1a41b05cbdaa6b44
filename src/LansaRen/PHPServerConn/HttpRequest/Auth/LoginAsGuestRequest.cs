using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Auth
{
    /// <summary>
    /// Logs in as a guest. The guest session key names the guest account: an empty or unknown key
    /// makes the server create a new guest and answer its key. The issued session is kept in
    /// AuthBaseRequest, as with a normal login.
    /// </summary>
    public class LoginAsGuestRequest : RegisterBaseRequest
    {
        public Action<LoginAsGuestActionResult> OnLoginAsGuestRequestComplete = (obj) => { };

        public LoginAsGuestRequest() : base()
        {
        }

        public bool SendRequest(string sessionKey)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("session_key", sessionKey);
            return ProcessRequest(ServerSetting.Instance.loginAsGuestPath, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            string sessionKey = Output["session_key"].ToString();
            string sessionId = Output["session_id"].ToString();
            AuthBaseRequest.SetSession(sessionId, (int)Output["session_expired"]);

            OnLoginAsGuestRequestComplete(new LoginAsGuestActionResult(sessionKey, sessionId, AuthBaseRequest.SessionExpiredTime));
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnLoginAsGuestRequestComplete(new LoginAsGuestActionResult(errorAppCode));
        }
    }

    public class LoginAsGuestActionResult : BaseActionResult
    {
        private string _sessionKey;
        private string _sessionId;
        private DateTime _expiredTime;

        public string SessionKey
        {
            get { return _sessionKey; }
        }

        public string SessionId
        {
            get { return _sessionId; }
        }

        public DateTime ExpiredTime
        {
            get { return _expiredTime; }
        }

        public LoginAsGuestActionResult(string sessionKey, string sessionId, DateTime expiredTime)
        {
            _sessionKey = sessionKey;
            _sessionId = sessionId;
            _expiredTime = expiredTime;
        }

        public LoginAsGuestActionResult(int errorCode) : base(errorCode)
        { }
    }
}
