/*
 * Posts an empty body to the garretraValidateDevice endpoint and passes the reply's is_valid flag
 * to one listener as a ValidateDeviceResult, or errorAppCode on failure.
 */
using System;

using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA{

	public class ValidateDeviceRequest : AuthBaseRequest {

		public Action<ValidateDeviceResult> OnCompleted;

		public ValidateDeviceRequest () {}

		public bool SendRequest(){
			JSONObject data = new JSONObject();
			return ProcessRequest(SingletonX<ServerSetting>.Instance.garretraValidateDevice, data);
		}

		protected override void OnRequestComplete ()
		{
			if(OnCompleted != null){
				// is_valid must be a boxed bool; a missing key or another type throws rather than
				// reading as false.
				OnCompleted(new ValidateDeviceResult((bool)this.Output["is_valid"]));
			}
		}

		protected override void OnRequestError ()
		{
			if(OnCompleted != null){
				OnCompleted(new ValidateDeviceResult(errorAppCode));
			}
		}

	}

	public class ValidateDeviceResult: Core.Base.BaseActionResult {

		/// <summary>
		/// Stays false for error results, so a false IsValid alone does not tell a failed call from
		/// a negative answer.
		/// </summary>
		private bool _isValid;

		public ValidateDeviceResult (bool isValid) {
			this._isValid = isValid;
		}

		public ValidateDeviceResult(int errorCode): base(errorCode){}

		public bool IsValid{ get { return _isValid; } }
	}

}
