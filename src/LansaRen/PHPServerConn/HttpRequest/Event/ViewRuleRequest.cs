/*
 * Fetches the event rule text. SendRequest posts an empty body to the rule path. OnRequestComplete
 * reads rule_text and wraps it in a LeaderboardRuleActionResult. The error path sends a result
 * whose Rule stays empty, and both paths check the callback for null.
 */
using UnityEngine;
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Event
{
	public class ViewRuleRequest : AuthBaseRequest {

		#region Callback
		
		public Action<LeaderboardRuleActionResult> OnViewRuleRequestComplete;
		
		#endregion
		
		public ViewRuleRequest() {
			
		}
		
		#region request
		
		public void SendRequest() {
			JSONObject request = new JSONObject();
			
			ProcessRequest(ServerSetting.Instance.eventRulePath, request, true);
		}
		
		protected override void OnRequestComplete()
		{
			//parse result here
			string ruleText = Output["rule_text"].ToString();
			if (OnViewRuleRequestComplete != null) {
				OnViewRuleRequestComplete(new LeaderboardRuleActionResult(ruleText));
			}
		}
		
		protected override void OnRequestError() {
			base.OnRequestError();
			
			if (OnViewRuleRequestComplete != null) {
				OnViewRuleRequestComplete(new LeaderboardRuleActionResult(errorAppCode));
			}
		}
		
		#endregion
		
	}
}
