/*
 * Posts an empty body to the garretraSetUnlockSeasonsRead endpoint and tells one listener whether
 * it worked. Success gives a default BaseActionResult, failure passes errorAppCode straight to the
 * listener, and nothing from the reply is read.
 */
using System;

using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA{

	public class SetUnlockSeasonsReadRequest : AuthBaseRequest {

		public Action<Core.Base.BaseActionResult> OnCompleted;

		public SetUnlockSeasonsReadRequest () {}

		public bool SendRequest(){
			JSONObject data = new JSONObject();
			return ProcessRequest(SingletonX<ServerSetting>.Instance.garretraSetUnlockSeasonsRead, data);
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
