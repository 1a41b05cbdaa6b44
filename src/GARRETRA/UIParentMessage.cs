using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    /// <summary>
    /// The parent-message inbox: a scroll list of the message items it is opened with. It destroys
    /// itself after its close animation.
    /// </summary>
    public class UIParentMessage : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private RectTransform _itemHolder;
        [SerializeField]
        private Button _closeBtn;

        private PopupAnimator _anim;
        private UnityAction OnHardBackButtonPressed;

        public UnityAction OnOpened;
        public UnityAction OnClosed;

        private void OnDestroy()
        {
            _scrollRect = null;
            _itemHolder = null;
            _closeBtn = null;
            _anim = null;
        }

        public void Init()
        {
            _anim = GetComponent<PopupAnimator>();
            _anim.Close();
            GetComponent<AnimationEventBroadcaster>().OnEventRaises = OnEventRaises;

            OnHardBackButtonPressed = UIUtility.GenerateButtonAction(Close);
            UIUtility.SetButtonAction(_closeBtn, Close);
        }

        public void Open(UIParentMessageItem[] items)
        {
            if (_anim.IsOpen)
                return;

            for (int i = 0; i < items.Length; i++)
            {
                items[i].transform.SetParent(_itemHolder, false);
            }
            SyncScroll();

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _anim.Open();

            if (OnOpened != null)
                OnOpened();
        }

        public void Close()
        {
            if (!_anim.IsOpen)
                return;

            HardButtonManager.Instance.PopLastAction();
            _anim.Close();

            if (OnClosed != null)
                OnClosed();
        }

        /// <summary>
        /// Brings the list back to its top after items were added or removed.
        /// </summary>
        public void SyncScroll()
        {
            UIUtility.ResetScroll(_scrollRect);
        }

        private void OnEventRaises(string eventKey)
        {
            if (eventKey == "Closed")
                Destroy(gameObject);
        }
    }
}
