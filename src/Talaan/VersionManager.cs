using System;
using System.Collections;
using UnityEngine;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.HttpRequest.Util;

namespace Talaan
{
    /// <summary>
    /// Asks the game server for its version and reports whether the app may go on, must update, finds the
    /// server in maintenance, or could not reach it.
    /// </summary>
    public class VersionManager : MonoBehaviour
    {
        public enum VersionErrorType
        {
            None,
            NeedUpdate,
            MaintenanceMode,
            ConnectionError
        }

        // Error codes of the request layer: connection error, empty answer, checksum error.
        private const int LastConnectionErrorCode = 3;
        private const int OutdatedVersionErrorCode = 1002;

        public Action<VersionErrorType> OnVersionChecked;

        public IEnumerator CheckVersion()
        {
            VersionActionResult result = null;
            VersionRequest request = new VersionRequest();
            request.OnVersionRequestComplete = (r) => { result = r; };
            request.SendRequest();

            while (result == null)
            {
                yield return null;
            }

            VersionErrorType errorType;
            if (result.IsSuccess)
            {
                // The app may go on while its version is at least the server's.
                errorType = SingletonX<ServerSetting>.Instance.serverVersion >= result.ServerVersion ? VersionErrorType.None : VersionErrorType.NeedUpdate;
            }
            else if (result.ErrorCode <= LastConnectionErrorCode)
            {
                errorType = VersionErrorType.ConnectionError;
            }
            else if (result.ErrorCode == OutdatedVersionErrorCode)
            {
                errorType = VersionErrorType.NeedUpdate;
            }
            else
            {
                // The server answered but refuses service.
                errorType = VersionErrorType.MaintenanceMode;
            }

            Debug.LogFormat("Version check : {0}", errorType);
            if (OnVersionChecked != null)
                OnVersionChecked(errorType);
        }
    }
}
