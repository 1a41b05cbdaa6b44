/*
 * Shows one button per player entry and asks for confirmation before reporting a choice. Open
 * clears the old buttons, builds new ones from the array and stores the callback. Clicking a
 * button fills in the confirmation text, remembers the index, opens the confirmation panel and
 * pushes a back-button handler. Confirm closes that panel, pops the handler, and then passes the
 * stored index to the callback. Cancel and the hardware back action close the panel without a
 * choice. The whole object is destroyed when its animator reports Closed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UISelectChild : MonoBehaviour
    {

        [SerializeField]
        private Button _confirmationBtn;

        [SerializeField]
        private Button _cancelConfirmationBtn;

        [SerializeField]
        private RectTransform _content;

        [SerializeField]
        private Button _childBtnPrefab;

        [SerializeField]
        private PopupAnimator _selectChildConfirmation;

        [SerializeField]
        private Text _selectedChildName;

        private List<Button> _childBtns = new List<Button>();

        private AnimationEventBroadcaster _animatorEventBroadcaster;
        private PopupAnimator _anim;

        /// <summary>
        /// An index into the array last passed to Open. It is set on each button click and read by
        /// Confirm.
        /// </summary>
        private int _selectedIndex;
        private UnityAction<int> OnChildConfirmed;
        private UnityAction OnHardBackButtonPressed;

        private void OnDestroy()
        {
            _confirmationBtn = null;
            _cancelConfirmationBtn = null;
            _content = null;
            _childBtnPrefab = null;
            _selectChildConfirmation = null;
            _selectedChildName = null;
            _animatorEventBroadcaster = null;
            _anim = null;
            _childBtns = null;
        }

        public void Init()
        {
            _animatorEventBroadcaster = GetComponent<AnimationEventBroadcaster>();
            _animatorEventBroadcaster.OnEventRaises = OnEventRaises;

            _anim = GetComponent<PopupAnimator>();
            // Close is guarded by IsOpen, so at setup it acts only if the animator starts open.
            // The confirmation panel is closed directly.
            Close();
            _selectChildConfirmation.Close();

            UIUtility.SetButtonAction(_cancelConfirmationBtn, CloseCancelConfirmation);
            UIUtility.SetButtonAction(_confirmationBtn, Confirm);

            OnHardBackButtonPressed = delegate {
                AudioManager.Instance.PlaySFX("select");
                CloseCancelConfirmation();
            };
        }

        /// <summary>
        /// Returns at once if the screen is already open, so the existing buttons and callback stay
        /// as they were.
        /// </summary>
        public void Open(PlayerData[] childs, UnityAction<int> OnChildClicked)
        {
            if(_anim.IsOpen)
                return;

            ClearButton();
            OnChildConfirmed = OnChildClicked;
            GenerateButton(childs, OnChildClicked);            
            _selectChildConfirmation.Close();
            _anim.Open();
        }

        public void Close()
        {
            if(!_anim.IsOpen)
                return;

            _anim.Close();
        }

        private void OnEventRaises(string key)
        {
            if (key == "Closed")
            {
                Destroy(gameObject);
            }
        }

        #region Helper

        /// <summary>
        /// Destroy takes effect later in the frame, but the list is cleared immediately, so buttons
        /// created afterwards are tracked apart from the old ones.
        /// </summary>
        private void ClearButton()
        {
            for (int i = 0; i < _childBtns.Count; i++)
            {
                Destroy(_childBtns[i].gameObject);
            }

            _childBtns.Clear();
        }

        /// <summary>
        /// Buttons are created in array order, so button i stands for childs[i]. Locked entries get
        /// a button that cannot be clicked; for example, three entries with the second locked give
        /// buttons 0 and 2 enabled and button 1 disabled.
        /// </summary>
        private void GenerateButton(PlayerData[] childs, UnityAction<int> OnChildClicked)
        {
            Button btn;
            for (int i = 0; i < childs.Length; i++)
            {
                btn = Instantiate(_childBtnPrefab);
                btn.transform.SetParent(_content, false);
                btn.GetComponentInChildren<Text>().text = childs[i].Name;
                btn.interactable = !childs[i].IsLock;
                SetButtonAction(btn, i, childs[i].Name);
                _childBtns.Add(btn);
            }
        }

        /// <summary>
        /// Taking index and name as parameters gives each delegate its own copy. A delegate
        /// capturing the for-loop variable i directly would see its final value, childs.Length, on
        /// every button.
        /// </summary>
        private void SetButtonAction(Button Button,int index, string name)
        {
            UIUtility.SetButtonAction(Button, 
            delegate {
                OpenConfirmation(index,name);
            });
        }

        /// <summary>
        /// The back-button entry is pushed after the panel opens. CloseCancelConfirmation pops it,
        /// whether that is reached through cancel, the back button or Confirm.
        /// </summary>
        private void OpenConfirmation(int index, string name)
        {
            _selectedChildName.text = string.Format("Apakah benar namamu {0}?", name);
            _selectedIndex = index;
            _selectChildConfirmation.Open();

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
        }

        /// <summary>
        /// The panel is closed and the handler popped before the callback runs, so the callback
        /// sees the back-button stack without this entry.
        /// </summary>
        private void Confirm()
        {
            CloseCancelConfirmation();
            if(OnChildConfirmed != null)
                OnChildConfirmed(_selectedIndex);
        }

        private void CloseCancelConfirmation()
        {
            _selectChildConfirmation.Close();
            HardButtonManager.Instance.PopLastAction();
        }

        #endregion //Helper

    }//public class UISelectChild : MonoBehaviour

}//namespace GARRETRA
