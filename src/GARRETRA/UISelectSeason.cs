/*
 * A season list screen with a normal list and a special list, opened and closed through a
 * PopupAnimator. Open pushes a Close handler on HardButtonManager and Close pops it, both guarded
 * by the animator's open state. Init must run first. Animator events drive the rest: Opening
 * resets the normal list's scroll, Opened raises OnOpened, and Closed destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UISelectSeason : MonoBehaviour
    {

        [SerializeField]
        private Button _backBtn;

        [SerializeField]
        private ScrollRect _itemListScrollRect;

        [SerializeField]
        private ScrollRect _specialItemListScrollRect;

        [SerializeField]
        private GameObject _notAvailableText;

        private PopupAnimator _anim;
        private UnityAction OnHardBackButtonPressed;
        private AnimationEventBroadcaster _animatorEventBroadcaster;

        private bool _start;

        public UnityAction OnClosed, OnOpened;

        void Start()
        {
            _start = true;
        }

        private void OnDestroy()
        {
            _backBtn = null;
            _itemListScrollRect = null;
            _anim = null;
            _animatorEventBroadcaster = null;
        }

        public void Init()
        {
            _animatorEventBroadcaster = GetComponent<AnimationEventBroadcaster>();
            _animatorEventBroadcaster.OnEventRaises = OnEventRaises;

            _anim = GetComponent<PopupAnimator>();
            // Close does nothing unless the animator already reports open, so setup pops no entry
            // while the animator is closed.
            Close();
            UIUtility.SetButtonAction(_backBtn, Close);            

            OnHardBackButtonPressed = UIUtility.GenerateButtonAction(Close);
        }

        public void Open()
        {
            if(_anim.IsOpen)
                return;

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _anim.Open();
        }

        public void Close()
        {
            if(!_anim.IsOpen)
                return;

            HardButtonManager.Instance.PopLastAction();
            _anim.Close();
            if (OnClosed != null)
                OnClosed();
        }

        /// <summary>
        /// Only the normal list is reset on Opening; the special list keeps its scroll position.
        /// </summary>
        private void OnEventRaises(string key)
        {
            if (key == "Closed")
            {
                Destroy(gameObject);
            }
            else if (key == "Opened")
            {
                if (OnOpened != null)
                    OnOpened();
            }
            else if (key == "Opening")
            {
                _itemListScrollRect.StopMovement();
                UIUtility.ResetScroll(_itemListScrollRect);
            }
        }

        /// <summary>
        /// Items go to the normal list unless isSpecial is set. The first special item hides the
        /// not-available text, and nothing here shows it again, so that text is visible only until
        /// the special list receives an item.
        /// </summary>
        public void AddItem(Transform item, bool isSpecial)
        {
            if (!isSpecial)
                item.SetParent(_itemListScrollRect.content.transform, false);
            else
            {
                item.SetParent(_specialItemListScrollRect.content.transform, false);
                _notAvailableText.SetActive(false);
            }
        }
    }
}
