/*
 * Drives a list screen that opens and closes through a PopupAnimator, holds the items put into its
 * scroll view, and counts them for IsEmpty. Open pushes a back-button handler on HardButtonManager
 * and Close pops it. Both are guarded by the animator's open state, so pushes and pops stay
 * paired.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using GARRETRA.Utility;
using com.kleberswf.lib.core;

namespace GARRETRA
{
    public class UIGeneralEncyclopediaMenu : MonoBehaviour
    {
        [SerializeField]
        private Button _backBtn;

        [SerializeField]
        private ScrollRect _itemListScrollRect;

        private List<Button> _pageNumberButtons =  new List<Button>();

        private PopupAnimator _anim;

        private UnityAction OnHardBackButtonPressed;

        public UnityAction OnClosed;

        private int _itemCount;
        /// <summary>
        /// Stays true until AddItem has been called once, because the count is only ever
        /// incremented in this class.
        /// </summary>
        public bool IsEmpty { get { return _itemCount <= 0; } }
        private void OnDestroy()
        {
            _backBtn = null;
            _itemListScrollRect = null;
            _pageNumberButtons =  null;
            _anim = null;
        }

        /// <summary>
        /// Must run before Open or Close, since both read _anim. The Close call here acts only if
        /// the animator already reports open. The back button and the hardware back action both end
        /// in Close, and the hardware path plays a select sound first.
        /// </summary>
        public void Init()
        {
            _anim = GetComponent<PopupAnimator>();
            Close();
            UIUtility.SetButtonAction(_backBtn, Close);

            OnHardBackButtonPressed = delegate {
                AudioManager.Instance.PlaySFX("select");
                Close();
            };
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

        public void AddItem(Transform item)
        {
            _itemCount++;
            item.SetParent(_itemListScrollRect.content.transform, false);
        }

        /// <summary>
        /// Stops scrolling momentum first, so leftover velocity does not move the list away from
        /// the reset position.
        /// </summary>
        public void ResetItemListScrollRect()
        {
            _itemListScrollRect.StopMovement();
            _itemListScrollRect.content.anchoredPosition = Vector2.zero;
        }

    }
}
