/*
 * Fetches the list of leaderboard periods. OnRequestComplete maps each Hashtable in period_list to
 * a PeriodData with its id, name and start and end flags. The array is sent in a
 * LeaderboardPeriodActionResult, and an error result goes through the same callback when one is
 * set.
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
	public class PeriodListRequest : AuthBaseRequest {
		
		#region Callback
		
		public Action<LeaderboardPeriodActionResult> OnPeriodListRequestComplete;
		
		#endregion
		
		public PeriodListRequest() {
			
		}
		
		#region request
		
		public void SendRequest() {
			JSONObject request = new JSONObject();
			
			ProcessRequest(ServerSetting.Instance.periodListPath, request, true);
		}
		
		protected override void OnRequestComplete()
		{
			//declare from json to C# object
			ArrayList arrayListOutput = (ArrayList) Output["period_list"];
			// Serves as the write index. No item is skipped, so it ends equal to the array length.
			int count = 0;
			PeriodData[] periodList = new PeriodData[arrayListOutput.Count];
			
			foreach (Hashtable item in arrayListOutput) {
				// These are direct unboxing casts. id, start_flg and end_flg must be boxed ints
				// and name a string, or an InvalidCastException is thrown. A long or a numeric
				// string would fail.
				int periodId = (int) item["id"];
				string periodName = (string) item["name"];
				// Only the value 1 counts as set. 0, 2 or any other int gives false.
				bool isStart = ((int) item["start_flg"]) == 1;
				bool isEnd = ((int) item["end_flg"]) == 1;
				periodList[count] = new PeriodData(periodId, periodName, isStart, isEnd);
				++count;
			}
			
			if (OnPeriodListRequestComplete != null) {
				OnPeriodListRequestComplete(new LeaderboardPeriodActionResult(periodList));
			}
		}
		
		protected override void OnRequestError() {
			base.OnRequestError();
			
			if (OnPeriodListRequestComplete != null) {
				OnPeriodListRequestComplete(new LeaderboardPeriodActionResult(errorAppCode));
			}
		}
		
		#endregion
		
	}
}
