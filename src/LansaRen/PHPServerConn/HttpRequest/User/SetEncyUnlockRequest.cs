/*
 * Asks the server to mark an islamic encyclopedia entry as unlocked for a child in a given arc and
 * episode. SendRequest posts the four ids to the userSetIslamicEncyclopediaUnlocked endpoint. The
 * matching override then wraps either the reply fields or errorAppCode in an EncyUnlockResult and
 * passes it to OnCompleted.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.User
{
	/// <summary>
	/// Menandakan ensiklopedia yang sudah dibuka <seealso cref="EncyUnlockResult"/>
	/// </summary>
	public class SetEncyUnlockRequest : AuthBaseRequest
	{
		/// <summary>
		/// The empty default lets the overrides invoke it with no subscriber attached; += adds a
		/// handler, while = drops the default.
		/// </summary>
		public System.Action<EncyUnlockResult> OnCompleted = (obj => {});

		public bool SendRequest(string child_id, string arc_id, string episode_id, string islamic_encyclopedia_id)
		{
			JSONObject data = new JSONObject();
			data.AddField("child_id", child_id);
			data.AddField("arc_id", arc_id);
			data.AddField("episode_id", episode_id);
			data.AddField("islamic_encyclopedia_id", islamic_encyclopedia_id);

			// The bool is passed back from ProcessRequest unchanged; the actual reply comes later.
			return ProcessRequest(SingletonX<ServerSetting>.Instance.userSetIslamicEncyclopediaUnlocked, data, true);
		}

		protected override void OnRequestComplete()
		{
			var sessionId = Convert.ToString(Output["session_id"]);
			var childId = Convert.ToString(Output["child_id"]);
			var islamicEncyclopediaId = Convert.ToString(Output["islamic_encyclopedia_id"]);
			// Convert turns a null entry into an empty string or false, and a numeric is_lock into
			// true when it is non-zero.
			var isLock = Convert.ToBoolean(Output["is_lock"]);

			OnCompleted(new EncyUnlockResult(sessionId, childId, islamicEncyclopediaId, isLock));
		}

		protected override void OnRequestError()
		{
			base.OnRequestError();
			// The base handling runs first, then subscribers get a result whose ids are null and
			// whose IsLock is false.
			OnCompleted(new EncyUnlockResult(errorAppCode));
		}
	}

	/// <summary>
	/// Result as a response for <seealso cref="SetEncyUnlockRequest"/>
	/// </summary>
	public class EncyUnlockResult : BaseActionResult
	{
		private string _sessionId;
		private string _childId;
		private string _islamicEncyclopediaId;
		private bool _isLock;

		public EncyUnlockResult(string sessionId, string childId, string islamicEncyclopediaId, bool isLock)
		{
			_sessionId = sessionId;
			_childId = childId;
			_islamicEncyclopediaId = islamicEncyclopediaId;
			_isLock = isLock;
		}

		public EncyUnlockResult(int errorCode)
			: base(errorCode)
		{
			return;
		}

		public string SessionId { get { return _sessionId; } }
		public string ChildId { get { return _childId; } }
		public string IslamicEncyclopediaId { get { return _islamicEncyclopediaId; } }
		public bool IsLock { get { return _isLock; } }
	}
}
