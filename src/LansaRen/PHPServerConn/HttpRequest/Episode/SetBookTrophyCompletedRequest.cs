/*
 * Tells the server that the book trophy of one episode is done. SendRequest sends child, arc and
 * episode ids via ProcessRequest. The overridden completion handlers turn the parsed response, or
 * the error code, into a BookTrophyCompletedActionResult for the callback.
 */
using UnityEngine;
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Episode
{
	public class SetBookTrophyCompletedRequest : AuthBaseRequest {
		
		#region Callback
		
		/// <summary>
		/// Starts as an empty delegate so that both handlers can invoke it unguarded. Setting it to
		/// null would break that.
		/// </summary>
		public Action<BookTrophyCompletedActionResult> OnBookTrophyCompletedActonComplete = delegate(BookTrophyCompletedActionResult obj) {};
		
		#endregion
		
		public SetBookTrophyCompletedRequest() {
			
		}
		
		#region request
		
		public bool SendRequest(string childId, string arcId, string episodeId) {
			JSONObject request = new JSONObject();
			request.AddField("child_id", childId);
			request.AddField("arc_id", arcId);
			request.AddField("episode_id", episodeId);
			
			return ProcessRequest(ServerSetting.Instance.episodeSetBookTrophyCompleted, request, true);
		}
		
		protected override void OnRequestComplete()
		{
			//parse result here
			string childId = Output["child_id"].ToString();
			string arcId = Output["arc_id"].ToString();
			string episodeId = Output["episode_id"].ToString();
			// Convert.ToBoolean accepts a bool, a nonzero or zero number, or "True"/"False" text.
			// Any other string throws.
			bool isBookTrophyCompleted = System.Convert.ToBoolean(Output["is_book_trophy_completed"]);
			// Falls back to 0 only when the key is absent. A present non-integer value throws.
			int energiKebaikan = Output.ContainsKey("energi_kebaikan")?int.Parse(Output["energi_kebaikan"].ToString()):0;
			
			OnBookTrophyCompletedActonComplete(new BookTrophyCompletedActionResult(childId, arcId, episodeId, isBookTrophyCompleted, energiKebaikan));
		}
		
		protected override void OnRequestError() {
			base.OnRequestError();
			
			OnBookTrophyCompletedActonComplete(new BookTrophyCompletedActionResult(errorAppCode));
		}
		
		#endregion
		
	}
}
