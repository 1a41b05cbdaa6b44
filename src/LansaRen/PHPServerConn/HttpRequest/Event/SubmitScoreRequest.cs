/*
 * Submits a score. The int and long overloads convert the number to text and forward to the string
 * overload, which sends it as the "score" field. A successful response yields a plain
 * BaseActionResult, and an error yields one with errorAppCode. The callback is invoked only when
 * assigned.
 */
using UnityEngine;
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Event
{
	public class SubmitScoreRequest : AuthBaseRequest {

		#region Callback
		
		public Action<BaseActionResult> OnSubmitScoreRequestComplete;
		
		#endregion
		
		public SubmitScoreRequest() {
			
		}
		
		#region request
		
		public void SendRequest(int score) {
			SendRequest(score.ToString());
		}
		
		public void SendRequest(long score) {
			SendRequest(score.ToString());
		}
		
		public void SendRequest(string score) {
			JSONObject request = new JSONObject();
			// Sent as text, so a long such as 5000000000 reaches the server without float or int
			// limits.
			request.AddField("score", score);
			
			ProcessRequest(ServerSetting.Instance.submitScorePath, request, true);
		}
		
		protected override void OnRequestComplete()
		{
			//parse result here
			if (OnSubmitScoreRequestComplete != null) {
				OnSubmitScoreRequestComplete(new BaseActionResult());
			}
		}
		
		/// <summary>
		/// Builds the error result without first calling base.OnRequestError.
		/// </summary>
		protected override void OnRequestError() {
			if (OnSubmitScoreRequestComplete != null) {
				OnSubmitScoreRequestComplete(new BaseActionResult(errorAppCode));
			}
		}
		
		#endregion
	}
}
