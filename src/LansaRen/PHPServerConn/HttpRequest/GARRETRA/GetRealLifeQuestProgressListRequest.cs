/*
 * Asks the server for one child's real-life quest progress and turns the reply into a typed result
 * for a single listener. SendRequest posts the child id to the configured endpoint, and the base
 * request later calls OnRequestComplete with the parsed reply in Output, or OnRequestError on
 * failure. Both paths end at OnCompleted. The success path delivers the progress entries, the
 * unread completed quest ids and an unread start index and length. The error path delivers only
 * errorAppCode.
 */
using System;
using System.Collections;

using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA{

	public class GetRealLifeQuestProgressListRequest : AuthBaseRequest {

		/// <summary>
		/// Single-cast listener field. Both handlers skip it when it is null, so a result is
		/// dropped unless a caller assigns it before the reply is handled.
		/// </summary>
		public Action<GetRealLifeQuestProgressListResult> OnCompleted;

		/*	@params
		 * 	childId: String
		 */
		public GetRealLifeQuestProgressListRequest () {}

		public bool SendRequest(string childId){
			JSONObject data = new JSONObject();
			data.AddField ("child_id", childId);
			return ProcessRequest(SingletonX<ServerSetting>.Instance.garretraGetRealLifeQuestProgressList, data);
		}

		protected override void OnRequestComplete ()
		{
			// The reply must hold this key as an ArrayList of Hashtables. An empty list gives a
			// zero-length array here, not null.
			ArrayList rlpList = (ArrayList)this.Output["real_life_progress_list"];
			RealLifeQuestProgressData[] progressList = new RealLifeQuestProgressData[rlpList.Count];

			for(int n=0; n<progressList.Length; n++){
				Hashtable data = (Hashtable)rlpList[n];

				// Each field is cast directly from the Hashtable. A missing string key just yields
				// null, but status must arrive as a boxed int: a long, a double or a missing key
				// there throws.
				RealLifeQuestProgressData rlpData = new RealLifeQuestProgressData(
					(string)data["_id"],
					(string)data["task"],
					(string)data["arc_id"],
					(string)data["episode_id"],
					(int)data["status"]
				);

				progressList[n] =  rlpData;
			}

			ArrayList unreadCompletedRLQList = (ArrayList)this.Output["unread_completed_real_life_quest_list"];
			string[] unreadCompletedRLQuestList = new string[unreadCompletedRLQList.Count];
			for(int n=0; n<unreadCompletedRLQuestList.Length; n++){
				unreadCompletedRLQuestList[n] = (string)unreadCompletedRLQList[n];
			}
			// Both lists are parsed before this check, so a malformed reply throws even when no
			// listener is attached.
			if(OnCompleted != null){
				// The unread start index and length go through unchanged from the reply, and like
				// status they must be boxed ints.
				OnCompleted(
					new GetRealLifeQuestProgressListResult(
						(int)this.Output["unread_real_life_quest_start_index"],
						(int)this.Output["unread_real_life_quest_length"],
						progressList,
						unreadCompletedRLQuestList
					)
				);
			}
		}

		protected override void OnRequestError ()
		{
			base.OnRequestError ();
			if(OnCompleted != null){
				OnCompleted(new GetRealLifeQuestProgressListResult(errorAppCode));
			}
		}

	}


	public class GetRealLifeQuestProgressListResult: Core.Base.BaseActionResult {

		/// <summary>
		/// Results built through the error constructor leave these at their defaults: 0 for the two
		/// ints and null for both arrays.
		/// </summary>
		private int _unreadRealLifeQuestStartIndex;
		private int _unreadRealLifeQuestLength;
		private Data.RealLifeQuestProgressData[] _realLifeProgressList;
		private string[] _unreadCompletedRealLifeQuestList;

		public GetRealLifeQuestProgressListResult (int unreadRealLifeQuestStartIndex, int unreadRealLifeQuestLength,
			Data.RealLifeQuestProgressData[] realLifeProgressList, string[] unreadCompletedRealLifeQuestList) 
        {
			this._unreadRealLifeQuestStartIndex = unreadRealLifeQuestStartIndex;
			this._unreadRealLifeQuestLength = unreadRealLifeQuestLength;
			this._realLifeProgressList = realLifeProgressList;
			this._unreadCompletedRealLifeQuestList = unreadCompletedRealLifeQuestList;
        }

		public GetRealLifeQuestProgressListResult(int errorCode): base(errorCode){}

		public int UnreadRealLifeQuestStartIndex{
			get {
				return _unreadRealLifeQuestStartIndex;
			}
		}

		public int UnreadRealLifeQuestLength{
			get {
				return _unreadRealLifeQuestLength;
			}
		}

		public RealLifeQuestProgressData[] RealLifeProgressList{
			get {
				return _realLifeProgressList;
			}
		}

		public string[] UnreadCompletedRealLifeQuestList {
			get {
				return _unreadCompletedRealLifeQuestList;
			}
		}
	}

}
