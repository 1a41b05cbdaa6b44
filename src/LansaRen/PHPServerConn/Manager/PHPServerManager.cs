/*
 * Starts the server connection. Init restores the stored device registration code and sends a
 * version request. It also starts the news feed fetch alongside that request. If the client
 * version is new enough, the device is registered when no code is stored; otherwise the stored
 * code is reused. Once registration is settled, the manager marks itself initialized, saves the
 * code and initializes AuthManager. When AuthManager reports back, OnInitSuccess fires. Any
 * failure along the way raises OnInitFailed with the reason.
 */
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.HttpRequest.Auth;
using LansaRen.PHPServerConn.HttpRequest.Util;
using LansaRen.PHPServerConn.Util;

namespace LansaRen.PHPServerConn.Manager
{
    public class PHPServerManager : SingletonX<PHPServerManager>
    {
        public delegate void OnInitSuccessHandler();
        public OnInitSuccessHandler OnInitSuccess;

        public enum ErrorCode
        {
            VersionToOld,
            ServerError
        }

        /// <summary>
        /// serverErrorCode carries the server's code for ServerError and is 0 for VersionToOld.
        /// </summary>
        public delegate void OnInitFailedHandler(ErrorCode errorCode, int serverErrorCode);
        public OnInitFailedHandler OnInitFailed;

        private bool _isInitialized;

        #region Properties
        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        public AuthManager AuthMan
        {
            get { return _authManager; }
        }

        public NotificationManager NotifManager
        {
            get { return _notifManager; }
        }
        #endregion

        private AuthManager _authManager;
        private NotificationManager _notifManager;

        private RegisterDeviceRequest _registerDeviceRequest;
        private VersionRequest _versionRequest;

        #region MonobehaviourX

        private void Awake()
        {
            _authManager = AuthManager.Instance;
            _notifManager = NotificationManager.Instance;

            _registerDeviceRequest = new RegisterDeviceRequest();
            _registerDeviceRequest.OnRegDeviceRequestComplete += OnRegisterDeviceSuccess;   

            _versionRequest = new VersionRequest();
            _versionRequest.OnVersionRequestComplete += OnVersionCheckSuccess;

            RegisterBaseRequest.RegCode = SaveData.GetSecureString(Constant.DataKeyManagerRegCode, string.Empty); // Locally store registration code
        }
        #endregion

        #region Public API

        public void Init()
        {
            Init(false);
        }

        private void Init(bool isForced)
        {
            // ReInit passes isForced to rerun setup even after a success, while a plain Init after
            // success only logs.
            if (isForced || !_isInitialized)
            {
                // Init reloads the stored registration code, so the version check below
                // registers the device only when no code is stored.
                _isInitialized = false;

                // Restore registration
                RegisterBaseRequest.RegCode = SaveData.GetSecureString(Constant.DataKeyManagerRegCode, string.Empty);
                SaveData.SetSecureString(Constant.DataKeyManagerRegCode, RegisterBaseRequest.RegCode); // Save to phone

                // Check for version
                _versionRequest.SendRequest();

                // Starts up news feed system too
                NewsFeed.Init();
            }
            else
            {
                RenvetraDebug.Log("PHPServer already initialized");
            }
            
        }

        public void ReInit()
        {
            Init(true);
        }
        #endregion

        #region Internal
        private void OnInitSuccessInternal()
        {
            // Attaching before AuthManager.Init means a completion raised during that call is
            // still caught. Removing it in the handler keeps re-inits from stacking it.
            AuthManager.Instance.OnInitComplete += OnAuthInitComplete;
            AuthManager.Instance.Init();
        }
        #endregion

        #region Response 

        /// <summary>
        /// OnInitSuccess is raised whatever the success flag says, so the connection counts as
        /// ready even if auth setup failed.
        /// </summary>
        private void OnAuthInitComplete(bool success)
        {
            AuthManager.Instance.OnInitComplete -= OnAuthInitComplete;

            if (OnInitSuccess != null)
                OnInitSuccess();
        }

        private void OnVersionCheckSuccess(VersionActionResult result)
        {
            if (result.IsSuccess)
            {
                // The locally configured version must be at least the server's reported one. For
                // example, local 5 against server 4 continues, while local 3 against server 4
                // fails with VersionToOld.
                if (ServerSetting.Instance.serverVersion >= result.ServerVersion)
                {
                    //Register device if needed (if registration code is null, there was no register performed)
                    if (RegisterBaseRequest.RegCode == null || RegisterBaseRequest.RegCode.Length == 0)
                    {
                        _registerDeviceRequest.SendRequest();
                    }
                    else
                    {
                        // An existing code skips the register request and goes straight to the
                        // success path, wrapped in a result built from that code.
                        OnRegisterDeviceSuccess(new RegisterDeviceActionResult(RegisterBaseRequest.RegCode));
                    }
                }
                else
                {
                    if (OnInitFailed != null)
                        OnInitFailed(ErrorCode.VersionToOld, 0);
                }

            }
            else
            {
                if (OnInitFailed != null)
                    OnInitFailed(ErrorCode.ServerError, result.ErrorCode);
            }
        }

        private void OnRegisterDeviceSuccess(RegisterDeviceActionResult result)
        {
            if (result.IsSuccess)
            {
                _isInitialized = true;

                // Persists whatever RegCode holds at this point, so a newly issued code survives
                // restarts and the next Init skips registration.
                SaveData.SetSecureString(Constant.DataKeyManagerRegCode, RegisterBaseRequest.RegCode); // Save to phone

                OnInitSuccessInternal();
            }
            else
            {
                OnRegisterDeviceFailed(result.ErrorCode);
            }
        }

        private void OnRegisterDeviceFailed(int errorCode)
        {
            if (OnInitFailed != null)
                OnInitFailed(ErrorCode.ServerError, errorCode);
        }
        #endregion

    }


}
