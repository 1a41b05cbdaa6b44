/*
 * Marks the trivium of an arc and episode as completed for a child and reports the server's answer
 * as a TriviumCompletedResult. SendRequest posts the child, arc and episode ids to the
 * userSetTriviumUnlockedCompleted endpoint. The reply names the trivium itself, so callers learn
 * its id only from the result. Every path ends with a single OnCompleted call.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.User
{
    /// <summary>
    /// Menandakan trivium yang sudah selesai <seealso cref="TriviumCompletedResult"/>
    /// </summary>
    public class SetTriviumUnlockRequest : AuthBaseRequest
    {
        /// <summary>
        /// Initialised to an empty lambda, so both completion paths may call it without checking
        /// for null.
        /// </summary>
        public System.Action<TriviumCompletedResult> OnCompleted = (obj => { });

        public bool SendRequest(string child_id, string arc_id, string episode_id)
        {
            JSONObject data = new JSONObject();
            data.AddField("child_id", child_id);
            data.AddField("arc_id", arc_id);
            data.AddField("episode_id", episode_id);

            // No trivium id is sent; the server picks the trivium from the arc and episode ids and
            // returns it as trivium_id.
            return ProcessRequest(SingletonX<ServerSetting>.Instance.userSetTriviumUnlockedCompleted, data, true);
        }

        protected override void OnRequestComplete()
        {
            var sessionId = Convert.ToString(Output["session_id"]);
            var childId = Convert.ToString(Output["child_id"]);
            var triviumId = Convert.ToString(Output["trivium_id"]);
            // A null entry becomes an empty string or false, and a numeric is_lock such as 0
            // becomes false.
            var isLock = Convert.ToBoolean(Output["is_lock"]);

            OnCompleted(new TriviumCompletedResult(sessionId, childId, triviumId, isLock));
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            // Only the error code is filled in, so TriviumId and the other ids stay null and
            // IsLock stays false.
            OnCompleted(new TriviumCompletedResult(errorAppCode));
        }
    }

    /// <summary>
    /// Result as a response for <seealso cref="SetTriviumUnlockRequest"/>
    /// </summary>
    public class TriviumCompletedResult : BaseActionResult
    {
        private string _sessionId;
        private string _childId;
        private string _triviumId;
        private bool _isLock;

        public TriviumCompletedResult(string sessionId, string childId, string triviumId, bool isLock)
        {
            _sessionId = sessionId;
            _childId = childId;
            _triviumId = triviumId;
            _isLock = isLock;
        }

        /// <summary>
        /// Sets the error code through the base constructor and leaves every field at its default.
        /// </summary>
        public TriviumCompletedResult(int errorCode)
            : base(errorCode)
        {
            return;
        }

        public string SessionId { get { return _sessionId; } }
        public string ChildId { get { return _childId; } }
        public string TriviumId { get { return _triviumId; } }
        public bool IsLock { get { return _isLock; } }
    }
}
