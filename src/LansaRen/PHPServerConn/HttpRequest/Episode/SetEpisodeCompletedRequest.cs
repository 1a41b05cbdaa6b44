/*
 * Reports a finished episode together with its play time. SendRequest posts child, arc and episode
 * ids plus play_duration. OnRequestComplete reads back the ids, the next arc and episode to
 * unlock, and an optional timestamp into an EpisodeCompletedActionResult. OnRequestError sends an
 * error-only result through the same callback.
 */
using UnityEngine;
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Episode
{
	public class SetEpisodeCompletedRequest : AuthBaseRequest {
		
		#region Callback
		
		public Action<EpisodeCompletedActionResult> OnEpisodeCompletedActionComplete = delegate(EpisodeCompletedActionResult obj) {};
		
		#endregion
		
		public SetEpisodeCompletedRequest() {
			
		}
		
		#region request
		
		public bool SendRequest(string childId, string arcId, string episodeId, long playDuration) {
			JSONObject request = new JSONObject();
			request.AddField("child_id", childId);
			request.AddField("arc_id", arcId);
			request.AddField("episode_id", episodeId);
			// The long is cast to float, which holds integers exactly only up to 16,777,216. For
			// example, 16,777,217 is sent as 16,777,216.
			request.AddField("play_duration", (float) playDuration);
			
			return ProcessRequest(ServerSetting.Instance.episodeSetEpisodeCompleted, request, true);
		}
		
		protected override void OnRequestComplete()
		{
			//parse result here
			string childId = Output["child_id"].ToString();
			string arcId = Output["arc_id"].ToString();
			string episodeId = Output["episode_id"].ToString();
			string nextUnlockArcId = Output["next_unlock_arc_id"].ToString();
			string nextUnlockEpisodeId = Output["next_unlock_episode_id"].ToString();
			
			// Stays DateTime.MinValue when the response has no last_completing_eps_dt.
			DateTime lastCompletingEpisodeDt = new DateTime();
			if (Output.ContainsKey("last_completing_eps_dt")) {
				// Reads the "sec" field as Unix seconds and adds it to 1970-01-01, then converts
				// to local time. ToLocalTime treats this Unspecified-kind date as UTC, so sec
				// 86400 gives 1970-01-02 00:00 UTC shown in the device's zone.
				lastCompletingEpisodeDt = new DateTime(1970, 1, 1).AddSeconds(((JSONObject) Output["last_completing_eps_dt"]).GetField("sec").iVal).ToLocalTime();
			}
			
			OnEpisodeCompletedActionComplete(new EpisodeCompletedActionResult(childId, arcId, episodeId, nextUnlockArcId, nextUnlockEpisodeId, lastCompletingEpisodeDt));
		}
		
		protected override void OnRequestError() {
			base.OnRequestError();
			
			OnEpisodeCompletedActionComplete(new EpisodeCompletedActionResult(errorAppCode));
		}
		
		#endregion
		
	}
}
