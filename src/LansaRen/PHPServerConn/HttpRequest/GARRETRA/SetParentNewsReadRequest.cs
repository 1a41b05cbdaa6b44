/*
 * Posts one child_id to the garretraSetParentNewsRead endpoint and reports the outcome to one
 * listener, reading nothing from the reply body.
 */
using System;

using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA{

	public class SetParentNewsReadRequest : AuthBaseRequest {

		public Action<Core.Base.BaseActionResult> OnCompleted;

		/*	@params
		 * 	childId: String
		 */
		public SetParentNewsReadRequest () {}

		public bool SendRequest(string childId){
			JSONObject data = new JSONObject();
			data.AddField ("child_id", childId);
			return ProcessRequest(SingletonX<ServerSetting>.Instance.garretraSetParentNewsRead, data);
		}

		protected override void OnRequestComplete ()
		{
			if(OnCompleted != null){
				// Success is built with an explicit code of 0, through the same int constructor
				// the error path uses with errorAppCode.
				OnCompleted(new Core.Base.BaseActionResult(0));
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
