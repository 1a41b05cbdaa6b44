/*
 * Asks the server to mark a character as unlocked for a child in a given arc and episode, and
 * turns its reply into a SetCharaUnlockResult. SendRequest packs the four ids into a JSONObject
 * and posts it to the userSetCharacterUnlocked endpoint of the ServerSetting singleton. The base
 * request then calls either OnRequestComplete or OnRequestError, and each one ends by handing
 * exactly one result to OnCompleted.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.User
{
    /// <summary>
    /// Menandakan karakter yang sudah dibuka <seealso cref="SetCharaUnlockResult"/>
    /// </summary>
    public class SetCharaUnlockRequest : AuthBaseRequest
    {
        /// <summary>
        /// Starts as an empty lambda, so both completion paths can call it without a null check;
        /// assigning with = replaces this default instead of adding to it.
        /// </summary>
        public System.Action<SetCharaUnlockResult> OnCompleted = (obj => { });

        public bool SendRequest(string child_id, string arc_id, string episode_id, string character_id)
        {
            JSONObject data = new JSONObject();
            data.AddField("child_id", child_id);
            data.AddField("arc_id", arc_id);
            data.AddField("episode_id", episode_id);
            data.AddField("character_id", character_id);

            // Returns whatever ProcessRequest reports at send time; the server's answer arrives
            // later through the two overrides.
            return ProcessRequest(SingletonX<ServerSetting>.Instance.userSetCharacterUnlocked, data, true);
        }

        protected override void OnRequestComplete()
        {
            var sessionId = Convert.ToString(Output["session_id"]);
            var childId = Convert.ToString(Output["child_id"]);
            var characterId = Convert.ToString(Output["character_id"]);
            // A null entry becomes an empty string or false here; a numeric is_lock of 0 gives
            // false and any non-zero number gives true.
            var isLock = Convert.ToBoolean(Output["is_lock"]);

            OnCompleted(new SetCharaUnlockResult(sessionId, childId, characterId, isLock));
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            // The error result carries only errorAppCode, so its ids stay null and IsLock stays
            // false.
            OnCompleted(new SetCharaUnlockResult(errorAppCode));
        }
    }

    /// <summary>
    /// Result as a response for <seealso cref="SetCharaUnlockRequest"/>
    /// </summary>
    public class SetCharaUnlockResult : BaseActionResult
    {
        private string _sessionId;
        private string _childId;
        private string _characterId;
        private bool _isLock;

        public SetCharaUnlockResult(string sessionId, string childId, string characterId, bool isLock)
        {
            _sessionId = sessionId;
            _childId = childId;
            _characterId = characterId;
            _isLock = isLock;
        }

        /// <summary>
        /// Sets only the error code through the base constructor; every field keeps its default.
        /// </summary>
        public SetCharaUnlockResult(int errorCode)
            : base(errorCode)
        {
            return;
        }

        public string SessionId { get { return _sessionId; } }
        public string ChildId { get { return _childId; } }
        public string CharacterId { get { return _characterId; } }
        public bool IsLock { get { return _isLock; } }
    }
}
