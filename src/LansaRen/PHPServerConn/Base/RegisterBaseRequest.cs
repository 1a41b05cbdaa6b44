using System;
using UnityEngine;
using System.Collections;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Setting;

namespace LansaRen.PHPServerConn.Base {
    /// <summary>
    /// The middle layer of a request: the input goes into reg_data, signed with the registration
    /// code that the server gave this device (empty before the device is registered); the answer's
    /// reg_data is checked the same way and becomes the Output.
    /// </summary>
    public class RegisterBaseRequest : AppBaseRequest {
        public static string RegCode = string.Empty;

        protected Hashtable RegOutput;

        public RegisterBaseRequest()
            : base() {
        }

        public override Hashtable Output {
            get { return RegOutput; }
        }

        private JSONObject CreateRegRequestData(JSONObject inputData) {
            JSONObject regRequestData = new JSONObject();

            //Create reg data
            regRequestData.AddField("reg_data", inputData);

            //Add checksum to reg data
            regRequestData.AddField("reg_checksum", GenerateDataChecksum(
                inputData.ToString(),
                RegCode,
                SingletonX<ServerSetting>.Instance.regHashMethod)
            );

            return regRequestData;
        }

        protected override bool ProcessRequest(string path, JSONObject inputData, bool isPostRequest = true) {
            JSONObject reqData = CreateRegRequestData(inputData);

            return base.ProcessRequest(path, reqData, isPostRequest);
        }

        protected override void OnRequestDone() {
            base.OnRequestDone();

            if (errorType == 0) {

                //Check reg checksum
                JSONObject regDataO = (JSONObject)AppOutput["reg_data"];
                string regData = regDataO.ToString();
                string checksum = AppOutput["reg_checksum"].ToString();

                if (!IsValidChecksum(regData, checksum, RegCode, SingletonX<ServerSetting>.Instance.regHashMethod)) {
                    errorType = 3;
                    RenvetraDebug.LogDebug("Checksum error data\n" +
                        "RegData" + regData + "\n" +
                        "ServerChecksum" + checksum + "\n" +
                        "MyChecksum:" + GenerateDataChecksum(regData, RegCode, SingletonX<ServerSetting>.Instance.regHashMethod));
                    RenvetraDebug.LogError("Checksum error");
                    OnChecksumError(CheckLevel.Middle);
                } else {
                    //Checksum ok

                    //Asign outputdata
                    RegOutput = new Hashtable();
                    ParseData(regDataO, RegOutput);

                    if (!RegOutput.ContainsKey("reg_error_code")) {
                        RegOutput.Add("reg_error_code", 0);
                    }

                    //Set error code
                    errorAppCode = (int)RegOutput["reg_error_code"];

                    //Check reg error type
                    if (errorAppCode != 0) {
                        errorType = 5;
                        string regErrMsg = ErrorCodes.GetErrorMessage(errorAppCode);
                        RenvetraDebug.LogError("Reg request error (" + errorAppCode + ") - " + regErrMsg);
                    }
                }
            }
        }
    }
}
