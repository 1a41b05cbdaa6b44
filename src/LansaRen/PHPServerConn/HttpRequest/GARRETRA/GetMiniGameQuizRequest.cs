/*
 * Fetches a single mini-game entry from the garretraGetMiniGameQuiz endpoint in the ServerSetting
 * singleton. SendRequest passes an empty JSONObject. OnRequestComplete logs the runtime type of
 * Output["quiz"], takes only the first element of that array, parses it with processMiniGame and
 * sends a GetMiniGameQuizResult to OnGetMiniGameQuizRequestCompleted. OnRequestError sends that
 * delegate a result built from errorAppCode, whose Quiz is null.
 */
using System;
using LansaRen.PHPServerConn.Base;
using LansaRen.Core.Util;
using UnityEngine;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA
{
	public class GetMiniGameQuizRequest : AppBaseRequest
	{
		public Action<GetMiniGameQuizResult> OnGetMiniGameQuizRequestCompleted;
		
		public GetMiniGameQuizRequest()
		{
			
		}
		
		public void SendRequest()
		{
			var data = new JSONObject();
			
			ProcessRequest(SingletonX<ServerSetting>.Instance.garretraGetMiniGameQuiz, data, true);
		}
		
		protected override void OnRequestComplete()
		{
			// Writes the runtime type of the quiz value to Unity's console. If that value is null,
			// GetType throws NullReferenceException before any parsing.
			Debug.LogFormat("type : {0}", Output["quiz"].GetType().ToString());

			System.Collections.ArrayList ar = (System.Collections.ArrayList) Output["quiz"];
			
			// Only index 0 is read. Further elements are ignored, and an empty array throws
			// ArgumentOutOfRangeException.
			var MiniGame = processMiniGame((System.Collections.Hashtable) ar[0]);
			
			if (OnGetMiniGameQuizRequestCompleted != null) {
				OnGetMiniGameQuizRequestCompleted(new GetMiniGameQuizResult(MiniGame));
			}
		}
		
		protected override void OnRequestError()
		{
			base.OnRequestError();
			
			if (OnGetMiniGameQuizRequestCompleted != null) {
				OnGetMiniGameQuizRequestCompleted(new GetMiniGameQuizResult(errorAppCode));
			}
		}
		
		/// <summary>
		/// Uses the same field mapping as the mini-games list parser. categories is the only
		/// optional key and becomes null when absent, while a missing int or bool key throws when
		/// unboxed.
		/// </summary>
		private MiniGameData processMiniGame(System.Collections.Hashtable data)
		{
			MiniGameData result = new MiniGameData(
				(string) data["_id"],
				(string) data["client_id"],
				(string) data["name"],
				(string) data["scene_name"],
				(string) data["main_identifier"],
				(string) data["configuration_identifier"],
				(int) data["main_asset_bundle_version"],
				(int) data["scene_asset_bundle_version"],
				(int) data["ui_asset_bundle_version"],
				(int) data["configuration_asset_bundle_version"],
				(bool) data["online"],
				!data.ContainsKey("categories") ? null : (string[]) ((System.Collections.ArrayList) data["categories"]).ToArray(typeof(string))
			);
			
			return result;
		}
	}
	
	/// <summary>
	/// Holds one MiniGameData rather than an array. The error constructor leaves Quiz null.
	/// </summary>
	public class GetMiniGameQuizResult : Core.Base.BaseActionResult
	{
		private MiniGameData _quiz;

		public GetMiniGameQuizResult(MiniGameData quiz)
		{
			_quiz = quiz;
		}
		
		public GetMiniGameQuizResult( int errorCode ) : base(errorCode)
		{
			
		}
		
		public MiniGameData Quiz {
			get {
				return _quiz;
			}
		}
	}
}
