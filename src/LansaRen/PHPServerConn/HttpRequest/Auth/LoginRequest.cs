/*
 * Two entry points build different bodies for the same login path: login_type "email" with email
 * and password, or "fb" with a Facebook token and a display name. Both replies are handled alike.
 * OnRequestComplete reads the session id and expiry, stores them through
 * AuthBaseRequest.SetSession, and passes a LoginActionResult to OnLoginRequestComplete. On error,
 * the same callback gets a result holding only errorAppCode.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Auth
{
    /// <summary>
    /// Logs in with email and password, or with a Facebook token. On success the session that the
    /// server issued is kept in AuthBaseRequest, which signs every later auth request with it.
    /// </summary>
    public class LoginRequest : RegisterBaseRequest
    {
        public Action<LoginActionResult> OnLoginRequestComplete = (obj) => { };

        public LoginRequest() : base()
        {
        }

        public bool SendRequestEmail(string email, string password)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("login_type", "email");
            jSON.AddField("email", email);
            jSON.AddField("password", password);
            return ProcessRequest(ServerSetting.Instance.loginPath, jSON, true);
        }

        public bool SendRequestFacebook(string fbToken, string name)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("login_type", "fb");
            jSON.AddField("fb_token", fbToken);
            jSON.AddField("name", name);
            return ProcessRequest(ServerSetting.Instance.loginPath, jSON, true);
        }

        /// <summary>
        /// session_expired is the expiry in Unix seconds; daily_login_day counts the days logged in.
        /// </summary>
        protected override void OnRequestComplete()
        {
            string sessionId = Output["session_id"].ToString();
            // SetSession must run before the next statement, because the expiry put into the
            // result is read back from AuthBaseRequest.SessionExpiredTime rather than from Output.
            // This order keeps the result in step with the session just stored.
            AuthBaseRequest.SetSession(sessionId, (int)Output["session_expired"]);

            OnLoginRequestComplete(new LoginActionResult(sessionId, AuthBaseRequest.SessionExpiredTime, (int)Output["daily_login_day"]));
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnLoginRequestComplete(new LoginActionResult(errorAppCode));
        }
    }

    /// <summary>
    /// Carries either the session id, expiry and daily login count of a successful login, or, from
    /// the int constructor, only an error code. In the error case the success fields stay at their
    /// defaults: null, default(DateTime) and zero.
    /// </summary>
    public class LoginActionResult : BaseActionResult
    {
        private string _sessionId;
        private DateTime _expiredTime;
        private int _dailyLoginDayCount;

        public string SessionId
        {
            get { return _sessionId; }
        }

        public DateTime ExpiredTime
        {
            get { return _expiredTime; }
        }

        public int DailyLoginDayCount
        {
            get { return _dailyLoginDayCount; }
        }

        public LoginActionResult(string sessionId, DateTime expiredTime, int dailyLoginDayCount)
        {
            _sessionId = sessionId;
            _expiredTime = expiredTime;
            _dailyLoginDayCount = dailyLoginDayCount;
        }

        public LoginActionResult(int errorCode) : base(errorCode)
        { }
    }
}
