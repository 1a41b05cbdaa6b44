/*
 * Adds a session-keyed "auth_data" layer on top of the inherited request envelopes. The session id
 * and expiry live in static fields shared by all instances; SetSession sets them and ClearSession
 * resets them. The id serves as the HMAC key for auth_checksum and, when
 * ServerSetting.encryptAuthData is on, as the key passed to SecurityLib. ProcessRequest wraps the
 * caller's input in auth_data with a random request id before the inherited layers wrap it
 * further. OnRequestDone reverses this: it verifies the checksum, decrypts if needed, parses into
 * AuthOutput and reads auth_error_code.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Globalization;
using LansaRen.PHPServerConn.Setting;
using LansaRen.Core.Util;

namespace LansaRen.PHPServerConn.Base {
    public class AuthBaseRequest : RegisterBaseRequest {
        /// <summary>
        /// Expiry values are compared against DateTime.UtcNow, so this reference point is UTC.
        /// </summary>
        public static DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private static string _sessionId = string.Empty;
        /// <summary>
        /// Defaulting to the epoch makes a fresh session already expired.
        /// </summary>
        private static DateTime _sessionExpiredTime = UnixEpoch;

        protected Hashtable AuthOutput;
        protected JSONObject authInputData = new JSONObject();

        public AuthBaseRequest()
            : base() {
        }

        /// <summary>
        /// Treats the number as Unix time in seconds, not as a duration from now. For example, 3600
        /// means one hour after the epoch, which IsSessionValid treats as long expired.
        /// </summary>
        public static void SetSession(string sessionId, int expiredTimeInSec) {
            SetSession(sessionId, UnixEpoch.AddSeconds(expiredTimeInSec));
        }

        public static void SetSession(string sessionId, string expiredTimeText) {
            DateTime expiredTime;

            // AdjustToUniversal converts the parsed time to UTC to match the UtcNow comparison.
            // Text that fails to parse falls back to the epoch, leaving the session invalid.
            if (DateTime.TryParse(expiredTimeText, null, DateTimeStyles.AdjustToUniversal, out expiredTime)) {
                SetSession(sessionId, expiredTime);
            } else {
                SetSession(sessionId, 0);
            }
        }

        public static void SetSession(string sessionId, DateTime expiredTime) {
            _sessionId = sessionId;
            _sessionExpiredTime = expiredTime;
        }

        public static void ClearSession() {
            _sessionId = string.Empty;
            _sessionExpiredTime = UnixEpoch;
        }

        /// <summary>
        /// A session counts as valid only when an id is set and the current UTC time is strictly
        /// before the expiry.
        /// </summary>
        public static bool IsSessionValid() {
            DateTime curTime = DateTime.UtcNow;
            DateTime expTime = _sessionExpiredTime;

            if (_sessionId.Length == 0) {
                return false;
            }

            if (curTime >= expTime) {
                return false;
            }

            return true;
        }

        public static string SessionId {
            get { return _sessionId; }
        }

        public static DateTime SessionExpiredTime {
            get { return _sessionExpiredTime; }
        }

        public override System.Collections.Hashtable Output {
            get { return AuthOutput; }
        }

        /// <summary>
        /// Builds {"auth_data": ..., "auth_checksum": ...}. With encryption on, auth_data is the
        /// ciphertext string and the checksum covers that string; otherwise auth_data is the JSON
        /// object itself and the checksum covers its text. Both checksums are keyed with the
        /// session id, so a session should be set first.
        /// </summary>
        protected JSONObject CreateAuthRequestData(JSONObject inputData) {
            JSONObject authRequestData = new JSONObject();

            //Create auth data
            JSONObject AuthData = new JSONObject();

            //Create request id
            DateTime dt = DateTime.Now;
            int randNumber1 = UnityEngine.Random.Range(1, 99999);
            int randNumber2 = UnityEngine.Random.Range(1, 99999);
            int randNumber3 = UnityEngine.Random.Range(1, 99999);

            // The request id joins the local time as yyyyMMddHHmmss with three random numbers
            // padded to five digits, e.g. 42 becomes 00042. Random.Range with ints excludes the
            // upper bound, so each part runs from 00001 to 99998.
            string requestIdText = string.Format(
                "{0}-{1}-{2}-{3}",
                dt.ToString("yyyyMMddHHmmss"),
                randNumber1.ToString().PadLeft(5, '0'),
                randNumber2.ToString().PadLeft(5, '0'),
                randNumber3.ToString().PadLeft(5, '0')
            );

            AuthData.AddField("request_id", requestIdText);
            AuthData.Merge(inputData);

            //Add security option
            if (SingletonX<ServerSetting>.Instance.encryptAuthData) {
                //Encrypt data
                string encKey = SessionId;
                string encIv = SingletonX<ServerSetting>.Instance.authEncryptIv;
                string Enc = SecurityLib.EncryptRJ256(encKey, encIv, AuthData.ToString());

                // If encryption fails, an empty string is sent together with its checksum, so the
                // request still goes out.
                if (Enc == null) {
                    RenvetraDebug.LogError("Error on encrypt auth data");
                    Enc = string.Empty;
                }

                authRequestData.AddField("auth_data", Enc);

                //Add checksum on encrypted data
                authRequestData.AddField("auth_checksum", GenerateDataChecksum(
                    Enc,
                    SessionId,
                    SingletonX<ServerSetting>.Instance.authHashMethod
                ));

            } else {
                authRequestData.AddField("auth_data", AuthData);

                //Add checksum on raw data
                authRequestData.AddField("auth_checksum", GenerateDataChecksum(
                    AuthData.ToString(),
                    SessionId,
                    SingletonX<ServerSetting>.Instance.authHashMethod
                ));
            }

            return authRequestData;
        }

        protected override bool ProcessRequest(string path, JSONObject inputData, bool isPostRequest = true) {
            JSONObject reqData = CreateAuthRequestData(inputData);

            return base.ProcessRequest(path, reqData, isPostRequest);
        }

        protected override void OnRequestDone() {
            base.OnRequestDone();

            // The inherited parsed output is read from RegOutput; this runs only when the
            // inherited checks left errorType 0.
            if (errorType == 0) {

                //Should we decrypt or not
                bool authEncrypted = SingletonX<ServerSetting>.Instance.encryptAuthData;

                //Encrypt(Enc) data or Normal data(AuthData)?
                string authData = authEncrypted == false ? RegOutput["auth_data"].ToString() : (string)RegOutput["auth_data"];

                //Data checksum
                string authChecksum = RegOutput["auth_checksum"].ToString();

                // Without encryption, ParseData stored auth_data as a JSONObject, so it is
                // re-serialised with ToString; with encryption it is the ciphertext string. The
                // checksum is checked before any decryption, keyed with the session id.
                if (!IsValidChecksum(authData, authChecksum, SessionId, SingletonX<ServerSetting>.Instance.authHashMethod)) {
                    // errorType 3 is shared with the app-level checksum failure;
                    // OnChecksumError(Top) logs which layer it was.
                    errorType = 3;
                    RenvetraDebug.LogDebug("Checksum error data\n" +
                             "Encrypt:" + (authEncrypted == false ? "FALSE" : "TRUE") + "\n" +
                             "AppData" + authData + "\n" +
                             "ServerChecksum" + authChecksum + "\n" +
                             "MyChecksum:" + GenerateDataChecksum(authData, SessionId, SingletonX<ServerSetting>.Instance.authHashMethod));
                    RenvetraDebug.LogError("Error checksum");
                    OnChecksumError(CheckLevel.Top);
                } else {
                    // Both branches end with a JSONObject parsed from text, so the rest of the
                    // handler treats encrypted and plain replies alike.
                    JSONObject authDataOutput;

                    //Should we decrypt or not
                    if (authEncrypted) {
                        string decKey = SessionId;
                        string decIv = SingletonX<ServerSetting>.Instance.authEncryptIv;
                        string SDec = SecurityLib.DecryptRJ256(decKey, decIv, authData);
                        authDataOutput = new JSONObject(SDec, -2, false, false);
                    } else {
                        authDataOutput = new JSONObject(authData, -2, false, false);
                    }

                    //Asign outputdata
                    AuthOutput = new Hashtable();
                    ParseData(authDataOutput, AuthOutput);

                    // A missing auth_error_code defaults to 0, meaning success.
                    if (!AuthOutput.ContainsKey("auth_error_code")) {
                        AuthOutput.Add("auth_error_code", 0);
                    }

                    // The auth code reuses errorAppCode, replacing whatever the app layer stored
                    // there.
                    errorAppCode = (int)AuthOutput["auth_error_code"];

                    if (errorAppCode != 0) {
                        // errorType 6 marks an auth-level error reported by the server; AuthOutput
                        // stays filled.
                        errorType = 6;
                        string authErrMsg = ErrorCodes.GetErrorMessage(errorAppCode);
                        RenvetraDebug.LogError("Auth request error (" + errorAppCode + ") - " + authErrMsg);
                    }
                }
            }
        }
    }
}
