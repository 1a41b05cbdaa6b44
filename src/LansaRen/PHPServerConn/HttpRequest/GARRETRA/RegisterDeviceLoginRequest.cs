/*
 * Posts an empty body to the endpoint configured as garretraRegisterDeviceLogin and reports only
 * success or failure to one listener. On success it builds a plain BaseActionResult, and on
 * failure one that carries errorAppCode. No reply fields are read.
 */
using System;

using LansaRen.Core.Util;
using LansaRen.Core.Base;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA {
	public class RegisterDeviceLoginRequest : AuthBaseRequest {

		public Action<BaseActionResult> OnCompleted;

		public RegisterDeviceLoginRequest(){}

		public bool SendRequest(){
			JSONObject data = new JSONObject();
			return ProcessRequest(SingletonX<ServerSetting>.Instance.garretraRegisterDeviceLogin, data);
		}

		protected override void OnRequestComplete ()
		{
            if(OnCompleted != null) {
				OnCompleted(new BaseActionResult());
			}
		}

		protected override void OnRequestError ()
		{
			if(OnCompleted != null) {
				OnCompleted(new BaseActionResult(errorAppCode));
			}
		}
	}
}
