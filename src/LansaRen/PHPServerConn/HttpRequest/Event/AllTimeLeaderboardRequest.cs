/*
 * Parses an all-time leaderboard response into a LeaderboardActionResult. OnRequestComplete builds
 * the caller's own entry from my_rank and my_last_chara, then copies each leaderboard_data entry
 * with a positive score into an array. The array is then trimmed to the number kept.
 * OnRequestError passes errorAppCode instead. Both handlers skip the callback when none is
 * assigned.
 */
using UnityEngine;
using System;
using System.Collections;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.Event
{
	public class AllTimeLeaderboardRequest : AuthBaseRequest {
		
		#region Callback
		
		/// <summary>
		/// Starts null, so every handler checks it before invoking.
		/// </summary>
		public Action<LeaderboardActionResult> OnLeaderBoardRequestComplete;
		
		#endregion
		
		public AllTimeLeaderboardRequest() {
			
		}
		
		#region request
		
		public void SendRequest() {
			JSONObject request = new JSONObject();
			LeaderboardData[] dummyList = new LeaderboardData[] {
				new LeaderboardData("0", "dummy api user", "100", 0, 0, string.Empty),
				new LeaderboardData("1", "tell alex", "90", 1, 0, string.Empty),
				new LeaderboardData("2", "if this feature", "80", 2, 0, string.Empty),
				new LeaderboardData("3", "not implemented", "70", 0, 0, string.Empty),
				new LeaderboardData("4", "yet....", "60", 1, 0, string.Empty)
			};
			
			OnLeaderBoardRequestComplete(new LeaderboardActionResult(new LeaderboardData("5", string.Empty, "123", 0, 0), dummyList));
		}
		
		protected override void OnRequestComplete()
		{
			//parse result here
			string rank = Output["my_rank"].ToString();
			int lastChara = int.Parse(Output["my_last_chara"].ToString());
			// Only rank and last chara come from the response. The name is empty, the score text
			// is the fixed "123" and the reward is 0.
			LeaderboardData myLeaderboardData = new LeaderboardData(rank, string.Empty, "123", lastChara, 0);
			
			//declare from json to C# object
			ArrayList arrayListOutput = (ArrayList) Output["leaderboard_data"];
			int count = arrayListOutput.Count;
			LeaderboardData[] leaderboardDataList = new LeaderboardData[count];
			
			int index = 0;
			foreach (Hashtable item in arrayListOutput) {
				string itemRank = item["rank"].ToString();
				string itemFbId = item["fbid"].ToString();
				string itemUserName = item["user_name"].ToString();
				string itemScore = item["score"].ToString();
				int itemLastChara = int.Parse(item["last_chara"].ToString());
				
				// All fields, including last_chara, are parsed before this check. A skipped entry
				// with unparsable values still throws. Scores are parsed as long, so values above
				// the int range are accepted.
				if (long.Parse(itemScore) <= 0) {
					continue;
				}
				leaderboardDataList[index] = new LeaderboardData(itemRank, itemUserName, itemScore, itemLastChara, 0, itemFbId);
				++index;
			}
			// Trims the unused tail: 6 entries with two non-positive scores leave an array of 4,
			// in server order.
			Array.Resize(ref leaderboardDataList, index);
			
			if (OnLeaderBoardRequestComplete != null) {
				OnLeaderBoardRequestComplete(new LeaderboardActionResult(myLeaderboardData, leaderboardDataList));
			}
		}
		
		protected override void OnRequestError() {
			base.OnRequestError();
			
			if (OnLeaderBoardRequestComplete != null) {
				OnLeaderBoardRequestComplete(new LeaderboardActionResult(errorAppCode));
			}
		}
		
		#endregion
		
	}
}
