/*
 * Sends child, arc and episode ids to the garretraSetComicUnlocked endpoint and reports only
 * success or failure to one listener. No reply field is read. The error handler goes straight to
 * the listener with errorAppCode.
 */
using System;

using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA{

	public class SetComicUnlockedRequest : AuthBaseRequest {

		public Action<Core.Base.BaseActionResult> OnCompleted;

		public SetComicUnlockedRequest () {}

		public bool SendRequest(string childId, string arcId, string episodeId){
			JSONObject data = new JSONObject();
			data.AddField ("child_id", childId);
			data.AddField ("arc_id", arcId);
			data.AddField ("episode_id", episodeId);
			return ProcessRequest(SingletonX<ServerSetting>.Instance.garretraSetComicUnlocked, data);
		}

		protected override void OnRequestComplete ()
		{
			if(OnCompleted != null){
				OnCompleted(new Core.Base.BaseActionResult());
			}
		}

		protected override void OnRequestError ()
		{
			if(OnCompleted != null){
				OnCompleted(new Core.Base.BaseActionResult(errorAppCode));
			}
		}

	}

}
