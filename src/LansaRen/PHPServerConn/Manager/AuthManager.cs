/*
 * Runs the player's sign-in life cycle as a singleton: guest, email and FB login, registration,
 * binding a guest account, profile lookup, password reset and logout. Awake creates one request
 * object per operation and wires it to a private callback. Each public entry point checks the
 * login state and IsServiceAvailable, sets _isBusy and sends its request. The callbacks clear
 * _isBusy, save credentials and session data through SaveData, and raise the public Action events.
 * Init must run after Awake; it restores the saved session and, when the session is still valid,
 * chains a session check, a daily login and NotificationManager.Init before raising
 * OnInitComplete.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.HttpRequest.Auth;
using LansaRen.PHPServerConn.HttpRequest.User;
using UnityEngine;

namespace LansaRen.PHPServerConn.Manager
{
    public class AuthManager : SingletonX<AuthManager>
    {
        /// <summary>
        /// These values are stored as ints under DataKeyLoginState, so the order of the members is
        /// the saved value (None 0, Guest 1, Email 2, FB 3, Twitter 4); reordering them changes
        /// what earlier saves mean.
        /// </summary>
        public enum LoginType
        {
            None,
            Guest,
            Email,
            FB,
            Twitter,
        }

        public delegate void OnLoginSuccessHandler();
        public delegate void OnLoginFailedHandler(int errorCode);
        public delegate void OnRegisterSuccessHandler();
        public delegate void OnRegisterFailedHandler(int errorCode);

        /// <summary>
        /// Init overwrites this from SaveData, using None when nothing is saved; before Init runs,
        /// LoginWithLastAccount would take the guest path.
        /// </summary>
        private LoginType _loginState = LoginType.Guest;

        /// <summary>
        /// Set just before a request is sent and cleared in its callback; while it is true,
        /// IsServiceAvailable refuses new work, so only one request started through here is in
        /// flight at a time.
        /// </summary>
        private bool _isBusy;
        private bool _isLoggedIn;
        /// <summary>
        /// The credentials are held between sending a login or bind request and receiving its
        /// answer, so they are written to SaveData only when the server accepts them.
        /// </summary>
        private string _tempCredentialEmail;
        private string _tempCredentialPassword;
        private string _tempCredentialFbToken;

        /// <summary>
        /// Filled either by the daily login on the Init path or by a normal login result, and reset
        /// to 0 when either of these fails.
        /// </summary>
        private Int32 _dailyLoginDayCount;

        private LoginAsGuestRequest _loginAsGuestRequest;
        private DailyLoginRequest _dailyLoginRequest;
        private LoginRequest _loginRequest;
        private RegisterUserRequest _registerRequest;

        private ForgotPasswdRequest _forgotPassRequest;
        private EmailActivationRequest _emailActivationRequest;

        private ProfileRequest _profileRequest;
        private SessionCheckRequest _sessionCheckRequest;

        private BindGuestEmailRequest _bindGuestEmailRequest;
        private BindGuestFBRequest _bindGuestFBRequest;

        #region Callbacks

        /// <summary>
        /// Callback when <see cref="AuthManager"/> has been initialize. True for Success.
        /// </summary>
        public System.Action<bool> OnInitComplete = (bool obj) => { };

        /// <summary>
        /// Callback when login success.
        /// </summary>
        public System.Action OnLoginSuccess = () => { };

        /// <summary>
        /// Callback when login failed. Int for error.
        /// </summary>
        public System.Action<int> OnLoginFailed = (int obj) => { };

        /// <summary>
        /// Callback when register success.
        /// </summary>
        public System.Action OnRegisterSuccess = () => { };

        /// <summary>
        /// Callback when register failed. Int for error.
        /// </summary>
        public System.Action<int> OnRegisterFailed = (int obj) => { };

        /// <summary>
        /// Callback when <see cref="ProfileRequest"/> completed.
        /// </summary>
        public System.Action<ProfileActionResult> OnGetProfileCompleted = (ProfileActionResult obj) => { };

        /// <summary>
        /// Callback when binding guest completed.
        /// </summary>
        public System.Action<BaseActionResult> OnBindGuestComplete = (BaseActionResult obj) => { };
        #endregion

        #region Properties

        public bool IsLoggedIn { get { return _isLoggedIn; } }
        public LoginType LoginState { get { return _loginState; } }
        /// <summary>
        /// Returns an empty string while logged out; otherwise it returns the session id held
        /// statically by AuthBaseRequest.
        /// </summary>
        public string SessionId { get { return !IsLoggedIn ? string.Empty : AuthBaseRequest.SessionId; } }
        public Int32 DailyLoginDayCount { get { return _dailyLoginDayCount; } }

        #endregion

        #region Monobehaviours

        /// <summary>
        /// Every request must exist and be subscribed before any public method or Init uses it;
        /// subscribing here happens once per component instance.
        /// </summary>
        private void Awake()
        {
            _loginAsGuestRequest = new LoginAsGuestRequest();
            _loginAsGuestRequest.OnLoginAsGuestRequestComplete += OnLoginAsGuestComplete;

            _dailyLoginRequest = new DailyLoginRequest();
            _dailyLoginRequest.OnDailyLoginRequestComplete += OnDailyRequestComplete;

            _loginRequest = new LoginRequest();
            _loginRequest.OnLoginRequestComplete += OnLoginNormalComplete;

            _registerRequest = new RegisterUserRequest();
            _registerRequest.OnRegUserRequestComplete += OnRegisterComplete;

            _forgotPassRequest = new ForgotPasswdRequest();
            _forgotPassRequest.OnForgotPassRequestComplete += OnForgotPassComplete;

            _emailActivationRequest = new EmailActivationRequest();
            _emailActivationRequest.OnEmailActivationRequestComplete += OnEmailActivationComplete;

            _profileRequest = new ProfileRequest();
            _profileRequest.OnProfileRequestComplete += OnGetProfileComplete;

            _sessionCheckRequest = new SessionCheckRequest();
            _sessionCheckRequest.OnSessionCheckComplete += OnValidateSessionComplete;

            _bindGuestEmailRequest = new BindGuestEmailRequest();
            _bindGuestEmailRequest.OnBindGuestEmailRequestComplete += OnBindGuestEmailRequestComplete;

            _bindGuestFBRequest = new BindGuestFBRequest();
            _bindGuestFBRequest.OnBindGuestFBRequestComplete += OnBindGuestFacebookRequestComplete;
        }
        #endregion

        internal void Init()
        {
            // Restores the saved login type; a missing key gives None, which LoginWithLastAccount
            // treats as having nothing to do.
            _loginState = (LoginType)SaveData.GetInt(Constant.DataKeyLoginState, (int)LoginType.None);
            // A missing expiry defaults to UnixEpoch, and a missing id defaults to an empty
            // string.
            AuthBaseRequest.SetSession(
                SaveData.GetSecureString(Constant.DataKeyLoginSessionId, string.Empty),
                SaveData.GetDate(Constant.DataKeyLoginSessionExpired, AuthBaseRequest.UnixEpoch));

            // A session that still looks valid is treated as logged in at once, and the manager
            // stays busy while the server confirms it. Without one, init reports success right
            // away, so OnInitComplete(true) does not mean the user is logged in.
            if (AuthBaseRequest.IsSessionValid())
            {
                _isLoggedIn = true;
                _isBusy = true;
                _sessionCheckRequest.SendRequest(AuthBaseRequest.SessionId);
            }
            else
            {
                OnInitComplete(true);
            }
        }

        /// <summary>
        /// Check if <see cref="PHPServerManager"/> has been initialize and not busy.
        /// </summary>
        /// <returns></returns>
        public bool IsServiceAvailable()
        {
            // The busy flag is checked before PHPServerManager initialisation, and each refusal is
            // only logged, with no callback raised.
            if (_isBusy)
            {
                RenvetraDebug.LogWarning("AuthManager is busy. Please wait for previous task is finished");
                return false;
            }

            if (!SingletonX<PHPServerManager>.Instance.IsInitialized)
            {
                RenvetraDebug.LogWarning("Please initialize PHPServerManager first by calling PHPServerManager.Init() function");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Log in as a guest.
        /// </summary>
        public void LoginAsGuest()
        {
            if (IsLoggedIn)
            {
                RenvetraDebug.LogWarning("User already signed in with type of: " + _loginState.ToString());
            }
            else if (IsServiceAvailable())
            {
                _isBusy = true;
                _loginState = LoginType.Guest;
                // The guest key saved by an earlier guest login is reused; when none is stored, an
                // empty string is sent.
                _loginAsGuestRequest.SendRequest(SaveData.GetSecureString(Constant.DataKeyGuestSessionKey, string.Empty));
            }
        }

        /// <summary>
        /// Register email and password.
        /// </summary>
        public void RegisterEmail(string email, string password)
        {
            // Registers with an empty name.
            RegisterEmail(email, password, string.Empty);
        }

        public void RegisterEmail(string email, string password, string name)
        {
            if (IsLoggedIn)
            {
                RenvetraDebug.LogWarning("User already signed in with type of: " + _loginState.ToString());
            }
            else if (IsServiceAvailable())
            {
                _isBusy = true;
                // Registration changes neither the login state nor IsLoggedIn; a success raises
                // only OnRegisterSuccess, and logging in is a separate step.
                _registerRequest.SendRequest(email, password, name);
            }
        }

        /// <summary>
        /// Log in using Email and Password.
        /// </summary>
        public void LoginEmail(string email, string password)
        {
            if (IsLoggedIn)
            {
                RenvetraDebug.LogWarning("User already signed in with type of: " + _loginState.ToString());
            }
            else if (IsServiceAvailable())
            {
                _isBusy = true;
                // The state is set before the reply arrives; on failure OnLoginNormalError puts
                // back the saved value.
                _loginState = LoginType.Email;
                _tempCredentialEmail = email;
                _tempCredentialPassword = password;

                _loginRequest.SendRequestEmail(email, password);
            }
        }

        /// <summary>
        /// Login using Facebook token.
        /// </summary>
        public void LoginFB(string fbToken)
        {
            // Uses an empty name.
            LoginFB(fbToken, string.Empty);
        }

        public void LoginFB(string fbToken, string name)
        {
            if (IsLoggedIn)
            {
                RenvetraDebug.LogWarning("User already signed in with type of: " + _loginState.ToString());
            }
            else if (IsServiceAvailable())
            {
                _isBusy = true;
                _loginState = LoginType.FB;
                _tempCredentialFbToken = fbToken;

                _loginRequest.SendRequestFacebook(fbToken, name);
            }
        }

        /// <summary>
        /// Login using last acccount available in DataStorage.
        /// </summary>
        public void LoginWithLastAccount()
        {
            // Relies on _loginState as restored by Init. For None and Twitter nothing is sent and
            // no success or failure callback fires.
            switch (_loginState)
            {
                case LoginType.Guest:
                    LoginAsGuest();
                    break;
                case LoginType.Email:
                    LoginEmail(
                        SaveData.GetString(Constant.DataKeyLoginEmail, string.Empty),
                        SaveData.GetSecureString(Constant.DataKeyLoginPassword, string.Empty));
                    break;
                case LoginType.FB:
                    LoginFB(SaveData.GetSecureString(Constant.DataKeyLoginFbToken, string.Empty));
                    break;
                case LoginType.Twitter:
                default:
                    break;
            }
        }

        public void BindGuestWithEmail(string email, string password)
        {
            // Binding needs an active guest login; the saved guest key names the account to be
            // upgraded.
            if (!IsLoggedIn || _loginState != LoginType.Guest)
            {
                RenvetraDebug.LogWarning("User not logged in as guest");
            }
            else if (IsServiceAvailable())
            {
                _isBusy = true;
                _tempCredentialEmail = email;
                _tempCredentialPassword = password;

                _bindGuestEmailRequest.SendRequest(
                    SaveData.GetSecureString(Constant.DataKeyGuestSessionKey, string.Empty),
                    email,
                    password,
                    string.Empty);
            }
        }

        public void BindGuestWithFB(string fbToken)
        {
            if (!IsLoggedIn || _loginState != LoginType.Guest)
            {
                RenvetraDebug.LogWarning("User not logged in as guest");
            }
            else if (IsServiceAvailable())
            {
                _isBusy = true;
                _tempCredentialFbToken = fbToken;

                _bindGuestFBRequest.SendRequest(
                    SaveData.GetSecureString(Constant.DataKeyGuestSessionKey, string.Empty),
                    fbToken);
            }
        }

        /// <summary>
        /// Works only locally, with no request to the server: it wipes the in-memory state and
        /// every saved credential and session value, then stores None as the login type. It does
        /// not check or clear _isBusy.
        /// </summary>
        public void Logout()
        {
            _isLoggedIn = false;
            _loginState = LoginType.None;
            AuthBaseRequest.ClearSession();

            SaveData.SetSecureString(Constant.DataKeyGuestSessionKey, string.Empty);
            SaveData.SetString(Constant.DataKeyLoginEmail, string.Empty);
            SaveData.SetSecureString(Constant.DataKeyLoginPassword, string.Empty);
            SaveData.SetSecureString(Constant.DataKeyLoginFbToken, string.Empty);

            SaveData.SetSecureString(Constant.DataKeyLoginSessionId, string.Empty);
            SaveData.SetDate(Constant.DataKeyLoginSessionExpired, AuthBaseRequest.UnixEpoch);

            SaveData.SetInt(Constant.DataKeyLoginState, (int)_loginState);
        }

        /// <summary>
        /// Neither this method nor ResetPassword requires a login, only a free service.
        /// </summary>
        public void ResendActivationEmail(string email)
        {
            if (IsServiceAvailable())
            {
                _isBusy = true;
                _emailActivationRequest.SendRequest(email);
            }
        }

        /// <summary>
        /// Reset password for Email user.
        /// </summary>
        public void ResetPassword(string email)
        {
            if (IsServiceAvailable())
            {
                _isBusy = true;
                _forgotPassRequest.SendRequest(email);
            }
        }

        /// <summary>
        /// Get profile of logged in user.
        /// </summary>
        public void GetProfile()
        {
            if (!IsLoggedIn)
            {
                RenvetraDebug.LogWarning("Please login first before getting profile");
            }
            else if (IsServiceAvailable())
            {
                _isBusy = true;
                _profileRequest.SendRequest();
            }
        }

        #region Callbacks

        /// <summary>
        /// On success the current session id is kept with the server's new expiry, which is saved,
        /// and the daily login follows. On failure the saved login is wiped and init still reports
        /// true.
        /// </summary>
        private void OnValidateSessionComplete(SessionCheckResult result)
        {
            _isBusy = false;
            if (result.IsSuccess)
            {
                AuthBaseRequest.SetSession(AuthBaseRequest.SessionId, result.ExpiredTime);
                SaveData.SetDate(Constant.DataKeyLoginSessionExpired, AuthBaseRequest.SessionExpiredTime);
                _dailyLoginRequest.SendRequest();
            }
            else
            {
                Logout();
                OnInitComplete(true);
            }
        }

        /// <summary>
        /// Unsubscribes itself first, so the later NotificationManager.Init(true) calls made after
        /// a login do not raise OnInitComplete again.
        /// </summary>
        private void OnNotifInitComplete(BaseActionResult result)
        {
            _isBusy = false;
            SingletonX<NotificationManager>.Instance.OnInitComplete -= OnNotifInitComplete;
            OnInitComplete(result.IsSuccess);
        }

        /// <summary>
        /// Here _isBusy is cleared before the callbacks, so handlers may start a new request straight away.
        /// </summary>
        private void OnLoginAsGuestComplete(LoginAsGuestActionResult result)
        {
            _isBusy = false;
            if (result.IsSuccess)
            {
                _isLoggedIn = true;
                SaveData.SetInt(Constant.DataKeyLoginState, (int)_loginState);
                SaveData.SetSecureString(Constant.DataKeyGuestSessionKey, result.SessionKey);
                SaveData.SetSecureString(Constant.DataKeyLoginSessionId, result.SessionId);
                SaveData.SetDate(Constant.DataKeyLoginSessionExpired, result.ExpiredTime);

                // This path does not subscribe OnNotifInitComplete, so a login never raises
                // OnInitComplete.
                SingletonX<NotificationManager>.Instance.Init(true);

                OnLoginSuccess();
            }
            else
            {
                _isLoggedIn = false;
                // Restores the login type saved before LoginAsGuest overwrote it.
                _loginState = (LoginType)SaveData.GetInt(Constant.DataKeyLoginState, (int)LoginType.None);
                OnLoginFailed(result.ErrorCode);
            }
        }

        /// <summary>
        /// Reached only from the session check during Init. Both success and failure go on to
        /// notification init, and only the day count depends on the result.
        /// </summary>
        void OnDailyRequestComplete(DailyLoginActionResult result)
        {
            if (result.IsSuccess)
            {
                _dailyLoginDayCount = result.DayCount;
            }
            else
            {
                _dailyLoginDayCount = 0;
            }
            // The handler is attached before Init, so a completion raised during the Init call
            // itself is not missed.
            SingletonX<NotificationManager>.Instance.OnInitComplete += OnNotifInitComplete;
            SingletonX<NotificationManager>.Instance.Init();
        }

        private void OnLoginNormalComplete(LoginActionResult result)
        {
            _isBusy = false;
            if (result.IsSuccess)
            {
                _isLoggedIn = true;
                SaveData.SetInt(Constant.DataKeyLoginState, (int)_loginState);
                SaveData.SetSecureString(Constant.DataKeyLoginSessionId, result.SessionId);
                SaveData.SetDate(Constant.DataKeyLoginSessionExpired, result.ExpiredTime);

                _dailyLoginDayCount = result.DailyLoginDayCount;

                // Saves only the credential that matches the login type; guest logins use their
                // own callback and never reach this switch.
                switch (_loginState)
                {
                    case LoginType.Email:
                        SaveData.SetString(Constant.DataKeyLoginEmail, _tempCredentialEmail);
                        SaveData.SetSecureString(Constant.DataKeyLoginPassword, _tempCredentialPassword);
                        _tempCredentialEmail = _tempCredentialPassword = string.Empty;
                        break;
                    case LoginType.FB:
                        SaveData.SetSecureString(Constant.DataKeyLoginFbToken, _tempCredentialFbToken);
                        _tempCredentialFbToken = string.Empty;
                        break;
                    case LoginType.Twitter:
                    default:
                        break;
                }

                SingletonX<NotificationManager>.Instance.Init(true);

                OnLoginSuccess();
            }
            else
            {
                _dailyLoginDayCount = 0;
                // OnLoginNormalError also clears every temporary credential and restores the saved
                // login type.
                OnLoginNormalError(result.ErrorCode);
            }
        }

        private void OnLoginNormalError(int errorCode)
        {
            _isBusy = false;
            _isLoggedIn = false;
            _loginState = (LoginType)SaveData.GetInt(Constant.DataKeyLoginState, (int)LoginType.None);
            _tempCredentialEmail = _tempCredentialPassword = _tempCredentialFbToken = string.Empty;
            OnLoginFailed(errorCode);
        }

        /// <summary>
        /// A successful registration does not log the user in.
        /// </summary>
        private void OnRegisterComplete(BaseActionResult result)
        {
            _isBusy = false;

            if (result.IsSuccess)
            {
                OnRegisterSuccess();
            }
            else
            {
                OnRegisterError(result.ErrorCode);
            }
        }

        private void OnRegisterError(int errorCode)
        {
            _isBusy = false;
            OnRegisterFailed(errorCode);
        }

        private void OnForgotPassComplete(BaseActionResult result)
        {
            _isBusy = false;
            if (result.IsSuccess)
            {

            }
        }

        private void OnEmailActivationComplete(BaseActionResult result)
        {
            _isBusy = false;
            if (result.IsSuccess)
            {

            }
        }

        private void OnGetProfileComplete(ProfileActionResult result)
        {
            _isBusy = false;

            OnGetProfileCompleted(result);
        }

        /// <summary>
        /// A successful bind keeps the current session but switches the account type to Email and
        /// saves the credentials, so the next LoginWithLastAccount signs in by email. The guest key
        /// stays saved.
        /// </summary>
        private void OnBindGuestEmailRequestComplete(BaseActionResult result)
        {
            _isBusy = false;
            if (result.IsSuccess)
            {
                _loginState = LoginType.Email;
                SaveData.SetInt(Constant.DataKeyLoginState, (int)_loginState);
                SaveData.SetString(Constant.DataKeyLoginEmail, _tempCredentialEmail);
                SaveData.SetSecureString(Constant.DataKeyLoginPassword, _tempCredentialPassword);
                _tempCredentialEmail = _tempCredentialPassword = string.Empty;
            }
            else
            {
                _tempCredentialEmail = _tempCredentialPassword = string.Empty;
            }

            // Raised for both outcomes, after the saved state has been updated.
            OnBindGuestComplete(result);
        }

        private void OnBindGuestFacebookRequestComplete(BaseActionResult result)
        {
            _isBusy = false;
            if (result.IsSuccess)
            {
                // Saving the FB type and token makes the next LoginWithLastAccount call use
                // LoginFB.
                _loginState = LoginType.FB;
                SaveData.SetInt(Constant.DataKeyLoginState, (int)_loginState);
                SaveData.SetSecureString(Constant.DataKeyLoginFbToken, _tempCredentialFbToken);
                _tempCredentialEmail = _tempCredentialPassword = string.Empty;
            }
            else
            {
                // A failed bind discards the token and leaves the guest login unchanged.
                _tempCredentialFbToken = string.Empty;
            }

            OnBindGuestComplete(result);
        }
        #endregion
    }
}
