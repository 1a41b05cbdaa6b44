/*
 * Fetches the mini-game list from the garretraGetMiniGames endpoint held in the ServerSetting
 * singleton and maps each entry to a MiniGameData. SendRequest passes an empty JSONObject.
 * OnRequestComplete converts Output["mini_games"] through processMiniGame and sends a
 * GetMiniGamesResult to OnGetMiniGamesRequestCompleted. OnRequestError sends the same delegate a
 * result built from errorAppCode, with MiniGames null.
 */
using System;
using System.Collections.Generic;
using LansaRen.PHPServerConn.Base;
using LansaRen.Core.Util;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA
{
	public class GetMiniGamesRequest : AppBaseRequest
	{
		public Action<GetMiniGamesResult> OnGetMiniGamesRequestCompleted;
		
		public GetMiniGamesRequest()
		{
			
		}
		
		public void SendRequest()
		{
			var data = new JSONObject();
			
			ProcessRequest(SingletonX<ServerSetting>.Instance.garretraGetMiniGames, data, true);
		}
		
		protected override void OnRequestComplete()
		{
			List<MiniGameData> miniGames = new List<MiniGameData>();
			
			// A null value under mini_games throws at ar.Count. An empty array gives a zero-length
			// MiniGames array.
			var ar = (System.Collections.ArrayList) Output["mini_games"];
			
			for (int i = 0; i < ar.Count; i++) {
				miniGames.Add(processMiniGame((System.Collections.Hashtable) ar[i]));
			}
			
			if (OnGetMiniGamesRequestCompleted != null) {
				OnGetMiniGamesRequestCompleted(new GetMiniGamesResult(miniGames.ToArray()));
			}
		}
		
		protected override void OnRequestError()
		{
			base.OnRequestError();
			
			if (OnGetMiniGamesRequestCompleted != null) {
				OnGetMiniGamesRequestCompleted(new GetMiniGamesResult(errorAppCode));
			}
		}
		
		/// <summary>
		/// Maps one entry field by field in constructor order. A missing categories gives a null
		/// array, missing string keys give null, and a missing int or bool key throws when unboxed.
		/// GetMiniGameQuizRequest repeats this mapping, so a change to MiniGameData's constructor
		/// needs both updated.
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
	/// The array constructor stores the list. The error constructor passes the code to the base and
	/// leaves MiniGames null.
	/// </summary>
	public class GetMiniGamesResult : Core.Base.BaseActionResult
	{
		private MiniGameData[] _miniGames;

		public GetMiniGamesResult(MiniGameData[] miniGames)
		{
			_miniGames = miniGames;
		}
		
		public GetMiniGamesResult( int errorCode ) : base(errorCode)
		{
			
		}
		
		public MiniGameData[] MiniGames {
			get {
				return _miniGames;
			}
		}
	}
}
