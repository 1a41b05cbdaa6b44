/*
 * Requests a leaderboard page with a Facebook token. Every overload funnels into the four-argument
 * SendRequestWithPage, which sends fb_token, ep, hp and page. OnRequestComplete builds the
 * caller's entry from the my_* fields and keeps only list entries whose score is above zero. The
 * list is then trimmed to the kept count. Errors reach the same callback as an error-only
 * LeaderboardActionResult.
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
	public class LeaderboardFBRequest : AuthBaseRequest {
	
		#region Callback
		
		public Action<LeaderboardActionResult> OnLeaderBoardFBRequestComplete;
		
		#endregion
		
		public LeaderboardFBRequest() {
			
		}
		
		#region request
		
		/// <summary>
		/// Defaults to period -1 and page 0.
		/// </summary>
		public void SendRequest(string fbToken, int highestPeriod) {
			SendRequestWithPage(fbToken, -1, highestPeriod, 0);
		}
		
		/// <summary>
		/// Same as above, but with an explicit period id. The page is still 0.
		/// </summary>
		public void SendRequest(string fbToken, int periodId, int highestPeriod) {
			SendRequestWithPage(fbToken, periodId, highestPeriod, 0);
		}
		
		/// <summary>
		/// Overload with two ints: highestPeriod then page, with period forced to -1. Its argument
		/// order differs from SendRequest(string, int, int).
		/// </summary>
		public void SendRequestWithPage(string fbToken, int highestPeriod, int page) {
			SendRequestWithPage(fbToken, -1, highestPeriod, page);
		}
		
		public void SendRequestWithPage(string fbToken, int periodId, int highestPeriod, int page) {
			JSONObject request = new JSONObject();
			request.AddField("fb_token", fbToken);
			// "ep" carries the period id and "hp" the highest period. Both are sent as given, with
			// no range check.
			request.AddField("ep", periodId);
			request.AddField("hp", highestPeriod);
			request.AddField("page", page);
			
			ProcessRequest(ServerSetting.Instance.leaderboardFBPath, request, true);
		}
		
		protected override void OnRequestComplete()
		{
			//parse result here
			string rank = Output["my_rank"].ToString();
			int lastChara = int.Parse(Output["my_last_chara"].ToString());
			int diamondReward = int.Parse(Output["my_diamond_reward"].ToString());
			int finalScore = int.Parse(Output["my_score"].ToString());
			// Unlike the list entries, the caller's score is parsed to int and passed as a number.
			// A my_score beyond the int range throws OverflowException.
			LeaderboardData myLeaderboardData = new LeaderboardData(rank, string.Empty, finalScore, lastChara, diamondReward);
			
			//declare from json to C# object
			ArrayList arrayListOutput = (ArrayList) Output["leaderboard_data"];
			int count = arrayListOutput.Count;
			LeaderboardData[] leaderboardDataList = new LeaderboardData[count];
			int index = 0;
			
			// Each item must be a Hashtable with rank, user_name, score, fbid, last_chara and
			// leaderboard_reward. These are all read before the score filter.
			foreach (Hashtable item in arrayListOutput) {
				string itemRank = item["rank"].ToString();
				string itemUserName = item["user_name"].ToString();
				string itemScore = item["score"].ToString();
				string itemFbId = item["fbid"].ToString();
				int itemLastChara = int.Parse(item["last_chara"].ToString());
				int itemDiamondReward = int.Parse(item["leaderboard_reward"].ToString());
				
				if (long.Parse(itemScore) <= 0) {
					continue;
				}
				leaderboardDataList[index] = new LeaderboardData(itemRank, itemUserName, itemScore, itemLastChara, itemDiamondReward, itemFbId);
				++index;
			}
			// Drops the empty slots left by skipped entries. For example, 10 received with 3
			// scored 0 gives a length of 7.
			Array.Resize(ref leaderboardDataList, index);
			
			if (OnLeaderBoardFBRequestComplete != null) {
				OnLeaderBoardFBRequestComplete(new LeaderboardActionResult(myLeaderboardData, leaderboardDataList));
			}
		}
		
		protected override void OnRequestError() {
			base.OnRequestError();
			
			if (OnLeaderBoardFBRequestComplete != null) {
				OnLeaderBoardFBRequestComplete(new LeaderboardActionResult(errorAppCode));
			}
		}
		
		#endregion
		
	}
}
