/*
 * Presents an encyclopedia menu popup with buttons that lead to a general and an Islamic
 * encyclopedia sub-menu. Init wires the back button and the hardware back handler, and initialises
 * both sub-menus, which callers reach through the two properties. Callers supply the actions for
 * the buttons that open those sub-menus through the two setters. Open and Close check the
 * PopupAnimator's IsOpen, so each push onto HardButtonManager is matched by one pop. Animation
 * events finish the cycle: 'Opened' raises OnOpened and 'Closed' destroys the GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIEnsiklopedia : MonoBehaviour
    {
        [SerializeField]
        private Button _backBtn;
        [SerializeField]
        private Button _openGeneralEncyclopedia;
        [SerializeField]
        private Button _openIslamicEncyclopediaBtn;
        [SerializeField]
        private UIIslamicEncyclopediaMenu _UIIslamicEncyclopediaMenu;
        [SerializeField]
        private UIGeneralEncyclopediaMenu _UIGeneralEncyclopediaMenu;
        private PopupAnimator _anim;
        private UnityAction OnHardBackButtonPressed;
        private AnimationEventBroadcaster _animatorEventBroadcaster;
        public UnityAction OnClosed;
        public UnityAction OnOpened;
        public UIIslamicEncyclopediaMenu UIIslamicEncyclopediaMenu { get { return _UIIslamicEncyclopediaMenu; } }
        public UIGeneralEncyclopediaMenu UIGeneralEncyclopediaMenu { get { return _UIGeneralEncyclopediaMenu; } }

        private void OnDestroy()
        {
            _backBtn = null;
            _openGeneralEncyclopedia = null;
            _openIslamicEncyclopediaBtn = null;
            _UIIslamicEncyclopediaMenu = null;
            _UIGeneralEncyclopediaMenu = null;
            _anim = null;
            _animatorEventBroadcaster = null;
        }

        public void Init()
        {
            _animatorEventBroadcaster = GetComponent<AnimationEventBroadcaster>();
            _animatorEventBroadcaster.OnEventRaises = OnEventRaises;

            _anim = GetComponent<PopupAnimator>();
            // Close acts only if the animator already reports open; otherwise it returns, so the
            // popup starts out closed.
            Close();

            // The on-screen back button closes without a sound, while the hardware back handler
            // below plays 'select' first.
            UIUtility.SetButtonAction(_backBtn, () => Close());
            OnHardBackButtonPressed = () =>
            {
                AudioManager.Instance.PlaySFX("select");
                Close();
            };

            _UIIslamicEncyclopediaMenu.Init();
            _UIGeneralEncyclopediaMenu.Init();
        }

        /// <summary>
        /// Needs Init to have run, because _anim is only assigned there; a second Open while the
        /// popup is open does nothing.
        /// </summary>
        public void Open()
        {
            if (_anim.IsOpen)
                return;

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _anim.Open();
        }

        public void Close()
        {
            if (!_anim.IsOpen)
                return;

            HardButtonManager.Instance.PopLastAction();
            _anim.Close();

            // OnClosed fires as the close animation starts, while OnOpened waits for the 'Opened'
            // animation event.
            if (OnClosed != null)
                OnClosed();
        }

        void OnEventRaises(string key)
        {
            switch (key)
            {
                case "Closed":
                    Destroy(this.gameObject);
                    break;
                case "Opened":
                    if (OnOpened != null)
                        OnOpened();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only assigns the caller's action to the button; this class does not open the sub-menu
        /// itself.
        /// </summary>
        public void SetOpenGeneralEncyclopedia(UnityAction Action)
        {
            UIUtility.SetButtonAction(_openGeneralEncyclopedia, Action);
        }

        public void SetOpenIslamicEncyclopediaBtn(UnityAction Action)
        {
            UIUtility.SetButtonAction(_openIslamicEncyclopediaBtn, Action);
        }
    }
}
