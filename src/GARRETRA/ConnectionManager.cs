/*
 * Shows and hides a connection-problem panel with a retry button and an optional close button.
 * Open and Close are guarded by _isOpen. The hardware back action is pushed only when the close
 * button is shown and popped only while that button is active, which keeps HardButtonManager's
 * stack balanced. Retry hides the panel and then invokes OnRetry.
 */
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;
using GARRETRA.Utility;
using UnityEngine.Events;

namespace GARRETRA
{
    public class ConnectionManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject _panel;
        [SerializeField]
        private Button _retryBtn;
        [SerializeField]
        private Button _closeBtn;
        private bool _isOpen;
        public bool IsOpen { get { return _isOpen; } }

        public UnityAction OnRetry;

        private UnityAction OnHardBackButtonPressed;

        private void Awake()
        {
            // Marking it open first lets the following Close pass its guard and hide the panel;
            // the close button is hidden before that so Close does not pop a back action that
            // nothing pushed.
            _isOpen = true;
            _closeBtn.gameObject.SetActive(false);
            Close();
            _retryBtn.onClick.AddListener(()=>Retry());
            UIUtility.SetButtonAction(_closeBtn, Close);

            OnHardBackButtonPressed = () =>
            {
                AudioManager.Instance.PlaySFX("select");
                Close();
            };
        }


        private void OnDestroy()
        {
            _panel = null;
            _retryBtn = null;
            _closeBtn = null;
        }

        public void Open(bool showCloseBtn = false)
        {
            if(_isOpen)
                return;

            _isOpen = true;

            if(showCloseBtn)
                HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);

            _panel.SetActive(true);
            _closeBtn.gameObject.SetActive(showCloseBtn);
        }

        public void Close()
        {
            if(!_isOpen)
                return;

            _isOpen = false;

            if(_closeBtn.gameObject.activeInHierarchy)
                HardButtonManager.Instance.PopLastAction();

            _panel.SetActive(false);
        }

        private void Retry()
        {
            AudioManager.Instance.PlaySFX("select");
            Close();
            if(OnRetry != null)
            {
                OnRetry();
            }
        }
    }
}
