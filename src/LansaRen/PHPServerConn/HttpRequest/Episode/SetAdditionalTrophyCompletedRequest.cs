/*
 * Tells the server that the additional trophy of one episode is done. SendRequest puts child, arc
 * and episode ids into a JSON body and posts it through AuthBaseRequest.ProcessRequest. The base
 * class then calls OnRequestComplete or OnRequestError. Each path builds an
 * AdditionalTrophyCompletedActionResult and hands it to the single callback field.
 */
using UnityEngine;
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Episode
{
	public class SetAdditionalTrophyCompletedRequest : AuthBaseRequest {
		
		#region Callback
		
		/// <summary>
		/// Starts as an empty delegate, so invoking it with no subscriber does nothing. Assigning
		/// null instead would make either result path throw.
		/// </summary>
		public Action<AdditionalTrophyCompletedActionResult> OnAdditionalTrophyCompletedActionComplete = delegate(AdditionalTrophyCompletedActionResult obj) {};
		
		#endregion
		
		public SetAdditionalTrophyCompletedRequest() {
			
		}
		
		#region request
		
		public bool SendRequest(string childId, string arcId, string episodeId) {
			JSONObject request = new JSONObject();
			request.AddField("child_id", childId);
			request.AddField("arc_id", arcId);
			request.AddField("episode_id", episodeId);
			
			// Returns whatever ProcessRequest reports. The result itself arrives later through the
			// callback.
			return ProcessRequest(ServerSetting.Instance.episodeSetAdditionalTrophyCompleted, request, true);
		}
		
		protected override void OnRequestComplete()
		{
			//parse result here
			string childId = Output["child_id"].ToString();
			string arcId = Output["arc_id"].ToString();
			string episodeId = Output["episode_id"].ToString();
			// A missing energi_kebaikan key yields 0. A present value must parse as an int, or
			// int.Parse throws FormatException before the callback runs.
			int energiKebaikan = Output.ContainsKey("energi_kebaikan")?int.Parse(Output["energi_kebaikan"].ToString()):0;
			// Convert.ToBoolean takes a boolean, a number (nonzero is true) or the text
			// "True"/"False". Other text such as "1" throws FormatException.
			bool isAdditionalTrophyCompleted = System.Convert.ToBoolean(Output["is_additional_trophy_completed"]);
			
			OnAdditionalTrophyCompletedActionComplete(new AdditionalTrophyCompletedActionResult(childId, arcId, episodeId, isAdditionalTrophyCompleted, energiKebaikan));
		}
		
		protected override void OnRequestError() {
			base.OnRequestError();
			
			OnAdditionalTrophyCompletedActionComplete(new AdditionalTrophyCompletedActionResult(errorAppCode));
		}
		
		#endregion
		
	}
}
