/*
 * Sends a child id, arc id and episode id to the endpoint in garretraSetActiveRealLifeQuest and
 * reports only the outcome. Nothing from the reply is read. Success yields a default
 * BaseActionResult, and failure yields one built from errorAppCode after the base error handler
 * has run.
 */
using System;

using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA{

	public class SetActiveRealLifeQuestRequest : AuthBaseRequest {

		public Action<Core.Base.BaseActionResult> OnCompleted;

		public SetActiveRealLifeQuestRequest () {}

		public bool SendRequest(string childId, string arcId, string episodeId){
			JSONObject data = new JSONObject();
			data.AddField ("child_id", childId);
			data.AddField ("arc_id", arcId);
			data.AddField ("episode_id", episodeId);
			return ProcessRequest(SingletonX<ServerSetting>.Instance.garretraSetActiveRealLifeQuest, data);
		}

		protected override void OnRequestComplete ()
		{
			if(OnCompleted != null){
				OnCompleted(new Core.Base.BaseActionResult());
			}
		}

		protected override void OnRequestError ()
		{
			base.OnRequestError ();
			if(OnCompleted != null){
				OnCompleted(new Core.Base.BaseActionResult(errorAppCode));
			}
		}

	}

}
