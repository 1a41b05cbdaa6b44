/*
 * Wraps every request body in a signed "app_data" envelope and checks the same kind of signature
 * on responses. ProcessRequest builds the envelope with CreateAppRequestData before handing it to
 * BaseRequest. When the reply arrives, OnRequestDone verifies "app_checksum" as an HMAC over
 * "app_data", using the secret and hash method from ServerSetting, then flattens the data into the
 * AppOutput table and reads its error code. Signing and verifying share the same HMAC routine, so
 * a change to one side must be mirrored in the other.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Setting;

namespace LansaRen.PHPServerConn.Base {
    public class AppBaseRequest : BaseRequest {
        /// <summary>
        /// Secrets and data text are both turned into bytes with this encoding before hashing.
        /// </summary>
        protected static readonly Encoding AppEncoding = Encoding.UTF8;
        /// <summary>
        /// Holds the parsed app_data once a response passes its checksum; it stays null until then,
        /// and also when the checksum fails.
        /// </summary>
        protected Hashtable AppOutput;
        /// <summary>
        /// Starts at -1. It is set from app_error_code on a verified response, or to errorType by
        /// OnRequestError.
        /// </summary>
        protected int errorAppCode = -1;

        public AppBaseRequest() : base() {
        }

        public virtual Hashtable Output {
            get { return AppOutput; }
        }

        /// <summary>
        /// Wraps the caller's fields before the base sends them, so the server receives the
        /// envelope rather than the raw input.
        /// </summary>
        protected override bool ProcessRequest(string path, JSONObject inputData, bool isPostRequest = true) {
            JSONObject reqData = CreateAppRequestData(inputData);

            return base.ProcessRequest(path, reqData, isPostRequest);
        }

        protected override void OnRequestDone() {
            base.OnRequestDone();

            // errorType is still 0 only when the base got a non-null JSON reply; connection or
            // empty-response failures skip all of these checks.
            if (errorType == 0) {

                //Check app checksum
                JSONObject appDataO = jsonOutput["app_data"];
                // The checksum is compared against the re-serialised text of the parsed app_data,
                // not the raw response, so a match depends on ToString reproducing the text that
                // was signed.
                string appData = appDataO.ToString();
                string checksum = jsonOutput["app_checksum"].str;

                if (!IsValidChecksum(appData, checksum, LansaRen.Core.Util.SingletonX<ServerSetting>.Instance.appSecret,
                    LansaRen.Core.Util.SingletonX<ServerSetting>.Instance.appHashMethod)) {
                    // errorType 3 marks a checksum mismatch; AppOutput is left unset in this
                    // branch.
                    errorType = 3;
                    RenvetraDebug.LogDebug("Checksum error data\n" +
                        "AppData" + appData + "\n" +
                        "ServerChecksum" + checksum + "\n" +
                        "MyChecksum:" + GenerateDataChecksum(appData, SingletonX<ServerSetting>.Instance.appSecret, SingletonX<ServerSetting>.Instance.appHashMethod));
                    RenvetraDebug.LogError("Checksum error");
                    OnChecksumError(CheckLevel.Bottom);
                } else {
                    //Checksum ok

                    //Asign outputdata
                    AppOutput = new Hashtable();
                    ParseData(appDataO, AppOutput);

                    // A response without app_error_code is treated as success by defaulting the
                    // code to 0.
                    if (!AppOutput.ContainsKey("app_error_code")) {
                        AppOutput.Add("app_error_code", 0);
                    }

                    //Set error code
                    errorAppCode = (int)AppOutput["app_error_code"];

                    //Check app error type
                    if (errorAppCode != 0) {
                        // errorType 4 marks an app-level error reported by the server; the output
                        // table is still filled so callers can inspect it.
                        errorType = 4;
                        string appErrMsg = ErrorCodes.GetErrorMessage(errorAppCode);
                        RenvetraDebug.LogError("App request error (" + errorAppCode + ") - " + appErrMsg);
                    }
                }
            }
        }

        /// <summary>
        /// RequestDoneInternal calls this whenever errorType is nonzero after OnRequestDone, so
        /// errorAppCode ends up holding the errorType number, e.g. 3 after a checksum mismatch.
        /// </summary>
        protected override void OnRequestError() {
            base.OnRequestError();

            errorAppCode = errorType;
        }

        /// <summary>
        /// Builds {"app_data": {...}, "app_checksum": "..."}. The standard fields platform, version
        /// and the device identifier go in first, and the caller's input is merged into the same
        /// object. The checksum is an HMAC of the finished app_data text keyed with appSecret.
        /// </summary>
        private JSONObject CreateAppRequestData(JSONObject requestInput) {
            string DUIdentifier = GetDeviceUniqueIdentifier();
            JSONObject inputData = new JSONObject();
            JSONObject appData = new JSONObject();

            //Create app data
            appData.AddField("platform", "ANDROID");
            appData.AddField("version", SingletonX<ServerSetting>.Instance.serverVersion);
            // This field receives the unprocessed SystemInfo identifier.
            appData.AddField("encrypted_device_id", DUIdentifier);
            appData.Merge(requestInput);

            //Merge request data
            inputData.AddField("app_data", appData);

            //Add checksum to app data
            inputData.AddField("app_checksum", GenerateDataChecksum(
                appData.ToString(),
                SingletonX<ServerSetting>.Instance.appSecret,
                SingletonX<ServerSetting>.Instance.appHashMethod)
            );

            return inputData;
        }

        /// <summary>
        /// Renders each byte as two uppercase hex digits, e.g. {0x0A, 0xFF} gives "0AFF". Callers
        /// lower-case the result, so an HMAC-MD5 digest becomes 32 lowercase hex characters.
        /// </summary>
        private static string ByteToString(byte[] buff) {
            string sbinary = String.Empty;

            for (int i = 0; i < buff.Length; i++) {
                sbinary += buff[i].ToString("X2"); /* hex format */
            }
            return (sbinary);
        }

        private string GetDeviceUniqueIdentifier() {
            return SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>
        /// Applies the same keyed hash as GenerateDataChecksum to a device identifier, always using
        /// appSecret and appHashMethod from ServerSetting.
        /// </summary>
        public string GenerateEncryptedDeviceId(string deviceId) {
            string data = deviceId;
            ServerSetting settings = LansaRen.Core.Util.SingletonX<ServerSetting>.Instance;
            byte[] keyBytes = AppEncoding.GetBytes(settings.appSecret);
            string result = string.Empty;

            switch (settings.appHashMethod) {
                default:
                case "md5":
                    //Generate MD5
                    using (HMACMD5 hmac = new HMACMD5(keyBytes)) {
                        hmac.ComputeHash(AppEncoding.GetBytes(data));
                        result = ByteToString(hmac.Hash).ToLower();
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns the lowercase hex HMAC of the UTF-8 data, keyed with the UTF-8 secretKey. It is
        /// used both for outgoing envelopes and for the debug log on a mismatch.
        /// </summary>
        public string GenerateDataChecksum(string data, string secretKey, string hashMethod) {
            string result = string.Empty;
            byte[] keyBytes = AppEncoding.GetBytes(secretKey);

            switch (hashMethod) {
                // The default label shares the md5 case, so any hashMethod value, including an
                // unknown one, yields HMAC-MD5.
                default:
                case "md5":
                    //Generate MD5
                    using (HMACMD5 hmac = new HMACMD5(keyBytes)) {
                        hmac.ComputeHash(AppEncoding.GetBytes(data));
                        result = ByteToString(hmac.Hash).ToLower();
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Recomputes the checksum exactly as GenerateDataChecksum does and compares it with plain
        /// string equality, so the received checksum must also be lowercase hex to match.
        /// </summary>
        public bool IsValidChecksum(string data, string checksum, string secretKey, string hashMethod) {
            string generatedChecksum = string.Empty;
            byte[] keyBytes = AppEncoding.GetBytes(secretKey);

            switch (hashMethod) {
                default:
                case "md5":
                    //Generate MD5
                    using (HMACMD5 hmac = new HMACMD5(keyBytes)) {
                        hmac.ComputeHash(AppEncoding.GetBytes(data));
                        generatedChecksum = ByteToString(hmac.Hash).ToLower();
                    }
                    break;
            }

            if (checksum == generatedChecksum) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Only logs which layer failed: AppBaseRequest passes Bottom and AuthBaseRequest passes
        /// Top.
        /// </summary>
        protected void OnChecksumError(CheckLevel checksumLevel) {
            switch (checksumLevel) {
                case CheckLevel.Top:
                    RenvetraDebug.Log("Auth Level checksum is not Valid!");
                    break;
                case CheckLevel.Middle:
                    RenvetraDebug.Log("Reg Level checksum is not Valid!");
                    break;
                case CheckLevel.Bottom:
                default:
                    RenvetraDebug.Log("App Level checksum is not Valid!");
                    break;
            }
        }

        /// <summary>
        /// Copies each key/value of a JSON object into outTable. Strings, numbers and booleans
        /// become CLR values, nested objects stay as JSONObject, and arrays become ArrayList via
        /// ParseArrayData; any other type is logged and skipped. Hashtable.Add throws if outTable
        /// already holds a key, so the table should start empty.
        /// </summary>
        protected void ParseData(JSONObject content, Hashtable outTable) {
            for (int i = 0; i < content.list.Count; i++) {
                var dataType = content.list[i].type;
                switch (dataType) {
                    case JSONObject.Type.STRING:
                        outTable.Add(content.keys[i], content.list[i].str);
                        break;
                    case JSONObject.Type.DECIMAL:
                        // DECIMAL values are stored as float, so callers must unbox them as float,
                        // not double.
                        outTable.Add(content.keys[i], (float)content.list[i].n);
                        break;
                    case JSONObject.Type.INT:
                        outTable.Add(content.keys[i], content.list[i].iVal);
                        break;
                    case JSONObject.Type.BOOL:
                        outTable.Add(content.keys[i], content.list[i].b);
                        break;
                    case JSONObject.Type.OBJECT:
                        // Nested objects are not flattened; they stay as JSONObject for the caller
                        // to read.
                        outTable.Add(content.keys[i], content.list[i]);
                        break;
                    case JSONObject.Type.ARRAY:
                        this.ParseArrayData(content.list[i], content.keys[i], outTable);
                        break;
                    default:
                        RenvetraDebug.LogWarning("Unhandled type " + dataType + " on AppBaseRequest::ParseData");
                        break;
                }
            }
        }

        /// <summary>
        /// Converts a JSON array to an ArrayList stored in outTable under arrayName. Objects inside
        /// become Hashtables through ParseData. A nested array becomes a Hashtable whose only
        /// entry, again keyed by arrayName, holds its ArrayList. Element types not handled here are
        /// kept as their JSON text.
        /// </summary>
        private void ParseArrayData(JSONObject arrayContent, string arrayName, Hashtable outTable) {
            ArrayList result = new ArrayList();

            for (int i = 0; i < arrayContent.list.Count; i++) {
                JSONObject arrayData = arrayContent.list[i];
                JSONObject.Type arrayType = arrayData.type;

                switch (arrayType) {
                    case JSONObject.Type.STRING:
                        result.Add(arrayData.str);
                        break;
                    case JSONObject.Type.DECIMAL:
                        // Unlike ParseData, decimals inside arrays are added without the float
                        // cast.
                        result.Add(arrayData.n);
                        break;
                    case JSONObject.Type.INT:
                        result.Add(arrayData.iVal);
                        break;
                    case JSONObject.Type.BOOL:
                        result.Add(arrayData.b);
                        break;
                    case JSONObject.Type.OBJECT:
                        Hashtable objOutput = new Hashtable();
                        this.ParseData(arrayData, objOutput);

                        result.Add(objOutput);
                        break;
                    case JSONObject.Type.ARRAY:
                        Hashtable arrayOutput = new Hashtable();
                        this.ParseArrayData(arrayData, arrayName, arrayOutput);

                        result.Add(arrayOutput);
                        break;
                    default:
                        result.Add(arrayData.ToString());
                        break;
                }
            }

            outTable.Add(arrayName, result);
        }
    }
}
