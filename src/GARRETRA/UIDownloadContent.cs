/*
 * Shows a panel with a message, an optional loading icon and an optional back button; Open resets
 * its text and Close hides it. With the back option on, Open registers a cancel action with
 * HardButtonManager and Close removes it, so each open with back is matched by one removal.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using com.kleberswf.lib.core;
using GARRETRA.Utility;

namespace GARRETRA
{
    /// <summary>
    /// The "preparing content" panel shown while content downloads or data is sent, with its progress. With
    /// the back button on, the child may cancel: that closes it and raises OnClosed.
    /// </summary>
    [Prefab("UI Download Content")]
    public class UIDownloadContent : Singleton<UIDownloadContent>
    {
        [SerializeField]
        private GameObject _panel;

        [SerializeField]
        private Text _message;

        [SerializeField]
        private Text _progress;

        [SerializeField]
        private GameObject _loadingIcon;

        [SerializeField]
        private Button _backBtn;

        /// <summary>Raised when the child cancels.</summary>
        public UnityAction OnClosed;

        /// <summary>
        /// Built once in Awake from Cancel, so the same action is both pushed and popped.
        /// </summary>
        private UnityAction OnHardBackButtonPressed;
        private bool _useBack;

        public bool IsOpen { get { return _panel.activeSelf; } }

        protected override void Awake()
        {
            base.Awake();
            _panel.SetActive(false);
            OnHardBackButtonPressed = UIUtility.GenerateButtonAction(Cancel);
            UIUtility.SetButtonAction(_backBtn, Cancel);
        }

        public void Open(string message, bool useBack = false, bool showLoadingIcon = false)
        {
            // Closing first pops the previous back action before a new one may be pushed.
            if (IsOpen)
                Close();

            _useBack = useBack;
            _message.text = message;
            _progress.text = string.Empty;
            _loadingIcon.SetActive(showLoadingIcon);
            _backBtn.gameObject.SetActive(useBack);
            if (useBack)
                HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _panel.SetActive(true);
        }

        public void UpdateProgress(int current, int total)
        {
            // Integer percent: 3 of 8 gives 300 / 8 = 37%, and a total of 0 shows 0%.
            _progress.text = string.Format("{0}%", total > 0 ? current * 100 / total : 0);
        }

        public void Close()
        {
            if (!IsOpen)
                return;

            if (_useBack)
                HardButtonManager.Instance.PopLastAction();
            _panel.SetActive(false);
        }

        private void Cancel()
        {
            if (!IsOpen)
                return;

            // Closed before OnClosed runs, so the handler sees IsOpen false and may open it again.
            Close();
            if (OnClosed != null)
                OnClosed();
        }
    }
}
