/*
 * Posts one child_id to the garretraSetRealLifeQuestRead endpoint and reports only the outcome.
 * Success gives a default BaseActionResult. Failure gives one carrying errorAppCode, built after
 * the base error handler has run.
 */
using System;

using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA{

	public class SetRealLifeQuestReadRequest : AuthBaseRequest {

		public Action<Core.Base.BaseActionResult> OnCompleted;

		/*	@params
		 * 	childId: String
		 */
		public SetRealLifeQuestReadRequest () {}

		public bool SendRequest(string childId){
			JSONObject data = new JSONObject();
			data.AddField ("child_id", childId);
			return ProcessRequest(SingletonX<ServerSetting>.Instance.garretraSetRealLifeQuestRead, data);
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
