using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Auth
{
    /// <summary>
    /// Registers this device with the server. The device is named by the app layer's
    /// encrypted_device_id; the server answers a new registration code, which is kept in
    /// RegisterBaseRequest.RegCode to sign the registration layer of every later request.
    /// </summary>
    public class RegisterDeviceRequest : AppBaseRequest
    {
        public Action<RegisterDeviceActionResult> OnRegDeviceRequestComplete = (obj) => { };

        public RegisterDeviceRequest() : base()
        {
        }

        public bool SendRequest()
        {
            JSONObject jSON = new JSONObject();
            return ProcessRequest(ServerSetting.Instance.registerDevicePath, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            string regCode = Output["reg_code"].ToString();
            RegisterBaseRequest.RegCode = regCode;

            OnRegDeviceRequestComplete(new RegisterDeviceActionResult(regCode));
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnRegDeviceRequestComplete(new RegisterDeviceActionResult(errorAppCode));
        }
    }

    public class RegisterDeviceActionResult : BaseActionResult
    {
        private string _regCode;

        public string RegCode
        {
            get { return _regCode; }
        }

        public RegisterDeviceActionResult(string regCode)
        {
            _regCode = regCode;
        }

        public RegisterDeviceActionResult(int errorCode) : base(errorCode)
        { }
    }
}
