/*
 * Asks the server for the list of unlocked season ids, sending an empty body, and reports them to
 * one listener. On failure the listener gets errorAppCode instead. The reply's unlocked_seasons
 * list is copied into a plain string array.
 */
using System;
using System.Collections;

using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA{

	public class GetUnlockedSeasonListRequest : AuthBaseRequest {

		public Action<GetUnlockedSeasonListResult> OnCompleted;

		public GetUnlockedSeasonListRequest () {}

		public bool SendRequest(){
			JSONObject data = new JSONObject();
			return ProcessRequest(SingletonX<ServerSetting>.Instance.garretraGetUnlockedSeasonList, data);
		}

		protected override void OnRequestComplete ()
		{
			// ToArray(typeof(string)) builds a typed array of the same length. Any non-string
			// element throws InvalidCastException, and an absent key throws before the copy; an
			// empty list gives an empty array.
			string[] unlockedSeasons = (string[])((ArrayList)this.Output["unlocked_seasons"]).ToArray(typeof(string));

			if(OnCompleted !=null ){
				OnCompleted(new GetUnlockedSeasonListResult(unlockedSeasons));
			}
		}

		protected override void OnRequestError ()
		{
			base.OnRequestError ();
			if (OnCompleted != null) {
				OnCompleted(new GetUnlockedSeasonListResult(errorAppCode));
			}
		}

	}


	public class GetUnlockedSeasonListResult: Core.Base.BaseActionResult {
		private string[] _unlockedSeasons;

		public GetUnlockedSeasonListResult (string[] unlockedSeasons) {
			this._unlockedSeasons = unlockedSeasons;
		}


		public GetUnlockedSeasonListResult(int errorCode): base(errorCode){}

		public string[] UnlockedSeasons {
			get {
				return _unlockedSeasons;
			}
		}
	}

}
