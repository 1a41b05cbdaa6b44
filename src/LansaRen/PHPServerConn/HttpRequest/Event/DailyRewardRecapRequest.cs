/*
 * Fetches the daily reward recap: every ranked entry, with its reward, plus the caller's own rank.
 * OnRequestComplete copies each leaderboard_data item into a LeaderboardData in server order, with
 * no score filter, and reads the top-level rank. The nested LeaderboardRecapActionResult carries
 * the list and rank to the callback. The error path gives that result only a code.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.Event
{
	public class DailyRewardRecapRequest : AuthBaseRequest {
	
		#region Callback
		
		/// <summary>
		/// Null until assigned, so both handlers check it before calling.
		/// </summary>
		public Action<LeaderboardRecapActionResult> OnDailyRewardRecapRequestComplete;
		
		#endregion
		
		public DailyRewardRecapRequest() {
			
		}
		
		#region request
		
		public void SendRequest() {
			JSONObject request = new JSONObject();
			
			ProcessRequest(ServerSetting.Instance.dailyRewardRecapPath, request, true);
		}
		
		protected override void OnRequestComplete()
		{
			//parse result here
			ArrayList arrayListOutput = (ArrayList) Output["leaderboard_data"];
			int count = arrayListOutput.Count;
			// The array is filled one item per entry with no skipping, so its length always equals
			// the response count.
			LeaderboardData[] leaderboardDataList = new LeaderboardData[count];
			
			int index = 0;
			foreach (Hashtable item in arrayListOutput) {
				string itemRank = item["rank"].ToString();
				string itemFbId = item["fbid"].ToString();
				string itemUserName = item["user_name"].ToString();
				string itemScore = item["score"].ToString();
				int itemLastChara = int.Parse(item["last_chara"].ToString());
				// leaderboard_reward must be an integer string on every entry, or int.Parse throws
				// and no callback is made.
				int itemDiamondReward = int.Parse(item["leaderboard_reward"].ToString());
				
				leaderboardDataList[index] = new LeaderboardData(itemRank, itemUserName, itemScore, itemLastChara, itemDiamondReward, itemFbId);
				++index;
			}
			
			// Read after the list, from the top-level "rank" key rather than "my_rank".
			int myRank = int.Parse(Output["rank"].ToString());
			if (OnDailyRewardRecapRequestComplete != null) {
				OnDailyRewardRecapRequestComplete(new LeaderboardRecapActionResult(leaderboardDataList, myRank));
			}
		}
		
		protected override void OnRequestError() {
			base.OnRequestError();
			
			if (OnDailyRewardRecapRequestComplete != null) {
				OnDailyRewardRecapRequestComplete(new LeaderboardRecapActionResult(errorAppCode));
			}
		}
		
		#endregion
		
		/// <summary>
		/// Result type nested in the request. List is null and Rank stays -1 when built with the
		/// error constructor.
		/// </summary>
		public class LeaderboardRecapActionResult : BaseActionResult {
			private LeaderboardData[] _list;
			/// <summary>
			/// The -1 initial value survives only on the error constructor path. The success
			/// constructor overwrites it.
			/// </summary>
			private int _rank = -1;
			
			public LeaderboardRecapActionResult(LeaderboardData[] list, int rank) {
				_list = list;
				_rank = rank;
			}
			
			public LeaderboardRecapActionResult(int errorCode):base(errorCode) {}
			
			public LeaderboardData[] List {
				get {
					return _list;
				}
			}
			
			public int Rank {
				get {
					return _rank;
				}
			}
		}
	}
}
