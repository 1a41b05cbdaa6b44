/*
 * Manages whether this device is registered with the server for push notifications. The push token
 * and the active flag are restored from storage in Awake, and a stored token means the manager is
 * already initialized. SetActive sends a register or unregister request only when the requested
 * state differs from the current one. Calls made while a request is pending are recorded and
 * replayed when it finishes, so the state converges on the last value asked for. Both requests
 * report to one callback, which flips the active flag and saves it.
 */
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.HttpRequest.Notification;
using System;
using UnityEngine;

namespace LansaRen.PHPServerConn.Manager
{
    public class NotificationManager : SingletonX<NotificationManager>
    {
        internal event Action<BaseActionResult> OnInitComplete;
        internal event Action<string> OnNotificationReceived;

        private bool _isInitialized;
        /// <summary>
        /// Whether the server has this device registered, as last confirmed. It is persisted under
        /// the notification-active key and defaults to true on first run.
        /// </summary>
        private bool _isActive;

        private bool _isBusy;
        /// <summary>
        /// The state most recently asked for by SetActive. It is kept apart from _isActive so a
        /// change requested while busy can be applied after the current request finishes.
        /// </summary>
        private bool _pendingIsActive;

        private string _pushToken;

        private PushNotifRegRequest _pushNotifRegRequest;
        private PushNotifUnregRequest _pushNotifUnregRequest;
        private PushNotifStatusRequest _pushNotifStatusRequest;

        #region Properties

        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        public bool IsActive
        {
            get { return _isActive; }
        }

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            _pushNotifRegRequest = new PushNotifRegRequest();
            // Registration and unregistration share one callback that flips _isActive. This works
            // because a request is sent only when the requested state differs from the current
            // one.
            _pushNotifRegRequest.OnNotifRegRequestComplete += OnNotifRegSuccess;

            _pushNotifUnregRequest = new PushNotifUnregRequest();
            _pushNotifUnregRequest.OnNotifUnregRequestComplete += OnNotifRegSuccess;

            _pushNotifStatusRequest = new PushNotifStatusRequest();
            _pushNotifStatusRequest.OnNotifStatusRequestComplete += OnNotifStatusComplete;

            _isActive = SaveData.GetBool(Constant.DataKeyNotifActive, true);
            _pendingIsActive = _isActive;

            _pushToken = SaveData.GetSecureString(Constant.DataKeyNotifPushToken, string.Empty);

            // A stored token means an earlier run finished setup, so the manager counts as
            // initialized without Init.
            if (_pushToken.Length > 0)
                _isInitialized = true;
        }

        #endregion

        #region Public API
        internal void Init()
        {
            Init(false);
        }

        internal void Init(bool isForced)
        {
            // A forced or first-time Init discards any stored token and reports completion at
            // once. The manager stays uninitialized until PushTokenReceived supplies a new token.
            if (isForced || !IsInitialized)
            {
                _isInitialized = false;

                _pushToken = string.Empty;
                SaveData.SetSecureString(Constant.DataKeyNotifPushToken, _pushToken);

                if (OnInitComplete != null)
                    OnInitComplete(new BaseActionResult());
            }
            else
            {
                // With a token already held, the server is asked for the current registration
                // state. OnInitComplete is raised without waiting for that reply.
                _pushNotifStatusRequest.SendRequest();

                if (OnInitComplete != null)
                    OnInitComplete(new BaseActionResult());
            }
        }

        public void SetActive(bool isActive)
        {
            if (IsInitialized)
            {
                if (!_isBusy)
                {
                    _pendingIsActive = isActive;

                    // For example, with active true, SetActive(false) sends an unregister and sets
                    // busy. A SetActive(true) before the reply only records pending true. On
                    // success _isActive flips to false, which differs from pending, so a register
                    // request follows.
                    if (isActive != _isActive)
                    {
                        _isBusy = true;

                        if (isActive)
                        {
                            _pushNotifRegRequest.SendRequest(_pushToken);
                        }
                        else
                        {
                            _pushNotifUnregRequest.SendRequest();
                        }
                    }
                }
                else
                {
                    _pendingIsActive = isActive;
                }
            }
            else
                RenvetraDebug.LogWarning("Please call PHPServerManager.Init() first, before using NotificationManager");
        }

        #endregion

        #region Internal

        private void OnGCMMessageLoaded(string message)
        {
            PushMessageReceived(message); 
        }

        private void PushTokenReceived(string pushToken)
        {
            // Resetting to false makes the SetActive(true) below see a difference and register the
            // new token.
            _isActive = false;

            _pushToken = pushToken;
            SaveData.SetSecureString(Constant.DataKeyNotifPushToken, _pushToken);

            _isInitialized = true;

            // Notify external class
            if (OnInitComplete != null)
                OnInitComplete(new BaseActionResult());

            SetActive(true);
        }

        private void PushMessageReceived(string message)
        {
            // Notify external class
            if (OnNotificationReceived != null)
                OnNotificationReceived(message);
        }
        #endregion

        #region Request Callback
        private void OnNotifRegSuccess(BaseActionResult result)
        {
            if (result.IsSuccess)
            {
                // On Success Toggle Active State
                _isActive = !_isActive;
                SaveData.SetBool(Constant.DataKeyNotifActive, _isActive);

                _isBusy = false;

                if (_isActive != _pendingIsActive)
                    SetActive(_pendingIsActive);
            }
            else
            {
                // The pending value is not retried after a failure, and _isActive keeps its old
                // value until another SetActive call.
                _isBusy = false;
                RenvetraDebug.LogWarning("Failed to register/unregister device for notification");
            }
        }

        private void OnNotifStatusComplete(PushNotifStatusActionResult result)
        {
            if (result.IsSuccess)
            {
                // Only the in-memory flag follows the server here. The saved value and
                // _pendingIsActive are left unchanged.
                _isActive = result.IsRegistered;
            }
            else
            {
                RenvetraDebug.LogWarning("Failed to get device notification status");
            }
        }
        #endregion

    }

}
