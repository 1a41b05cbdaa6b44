/*
 * Requests a leaderboard page without a social token. The overloads fill in period -1 and page 0
 * and all end in the three-int SendRequestWithPage, which posts ep, hp and page. OnRequestComplete
 * builds the caller's entry from the my_* fields and a filtered list of the others. Both result
 * paths reach the callback only when it is set.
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
	public class LeaderboardRequest : AuthBaseRequest {
		
		#region Callback
		
		public Action<LeaderboardActionResult> OnLeaderBoardRequestComplete;
		
		#endregion
		
		public LeaderboardRequest() {
			
		}
		
		#region request
		
		/// <summary>
		/// Sends period -1 and page 0 with the given highest period.
		/// </summary>
		public void SendRequest(int highestPeriod) {
			SendRequestWithPage(-1, highestPeriod, 0);
		}
		
		/// <summary>
		/// Has the same (int, int) signature as SendRequestWithPage, but here the first int is the
		/// period id, not the highest period.
		/// </summary>
		public void SendRequest(int periodId, int highestPeriod) {
			SendRequestWithPage(periodId, highestPeriod, 0);
		}
		
		/// <summary>
		/// The first argument is highestPeriod and the second is page, with period forced to -1.
		/// </summary>
		public void SendRequestWithPage(int highestPeriod, int page) {
			SendRequestWithPage(-1, highestPeriod, page);
		}
		
		public void SendRequestWithPage(int periodId, int highestPeriod, int page) {
			JSONObject request = new JSONObject();
			request.AddField("ep", periodId);
			request.AddField("hp", highestPeriod);
			request.AddField("page", page);
			
			ProcessRequest(ServerSetting.Instance.leaderboardPath, request, true);
		}
		
		protected override void OnRequestComplete()
		{
			//parse result here
			string rank = Output["my_rank"].ToString();
			int lastChara = int.Parse(Output["my_last_chara"].ToString());
			int diamondReward = int.Parse(Output["my_diamond_reward"].ToString());
			// my_score is parsed as int, so it must fit the int range. List scores are kept as
			// text and checked as long.
			int finalScore = int.Parse(Output["my_score"].ToString());
			LeaderboardData myLeaderboardData = new LeaderboardData(rank, string.Empty, finalScore, lastChara, diamondReward);
			
			//declare from json to C# object
			ArrayList arrayListOutput = (ArrayList) Output["leaderboard_data"];
			int count = arrayListOutput.Count;
			LeaderboardData[] leaderboardDataList = new LeaderboardData[count];
			int index = 0;
			
			// Every field is parsed before the score test. A bad last_chara or leaderboard_reward
			// throws even on an entry that would be skipped.
			foreach (Hashtable item in arrayListOutput) {
				string itemRank = item["rank"].ToString();
				string itemFbId = item["fbid"].ToString();
				string itemUserName = item["user_name"].ToString();
				string itemScore = item["score"].ToString();
				int itemLastChara = int.Parse(item["last_chara"].ToString());
				int itemDiamondReward = int.Parse(item["leaderboard_reward"].ToString());
				
				// Entries with a score of zero or less are skipped, and the list is cut to those
				// kept.
				if (long.Parse(itemScore) <= 0) {
					continue;
				}
				leaderboardDataList[index] = new LeaderboardData(itemRank, itemUserName, itemScore, itemLastChara, itemDiamondReward, itemFbId);
				++index;
			}
			// With 8 entries of which 2 scored 0, the array shrinks from 8 to 6, keeping server
			// order.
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
