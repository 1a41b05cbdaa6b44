using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA.StoryBook
{
    /// <summary>
    /// The announcement popup: a row of tab buttons, an image per tab, a scrolled announcement image and
    /// the "don't show again today" toggle. What the tabs and the toggle do is set by the caller.
    /// </summary>
    public class UIAnnouncementCenterPopup : UIPopup
    {
        [SerializeField]
        private Button[] _tabButtons;
        [SerializeField]
        private Image[] _announcementImages;
        [SerializeField]
        private RawImage _pengumumanImage;
        [SerializeField]
        private RectTransform _pengumumanLoadingHolder;
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private Toggle _tampilkanPopupAgainToggle;

        public Button[] TabButtons { get { return _tabButtons; } }
        public Image[] AnnouncementImages { get { return _announcementImages; } }
        public RectTransform PengumumanLoadingHolder { get { return _pengumumanLoadingHolder; } }

        /// <summary>
        /// Set before the toggle's action, so showing the saved value reports nothing.
        /// </summary>
        public void SetInitialToggleValue(bool isOn)
        {
            _tampilkanPopupAgainToggle.isOn = isOn;
        }

        public void SetTampilkanPopupAgainToggleAction(UnityAction<bool> action)
        {
            _tampilkanPopupAgainToggle.onValueChanged.RemoveAllListeners();
            _tampilkanPopupAgainToggle.onValueChanged.AddListener(action);
        }

        /// <summary>
        /// Each tab button hands its own index to the action.
        /// </summary>
        public void SetTabButtonActions(UnityAction<int> action)
        {
            for (int i = 0; i < _tabButtons.Length; i++)
            {
                int index = i;
                UIUtility.SetButtonAction(_tabButtons[i], () =>
                {
                    action(index);
                });
            }
        }

        /// <summary>
        /// The selected tab's button stops taking taps; the others take them again.
        /// </summary>
        public void SwitchAnnouncementButton(int index)
        {
            for (int i = 0; i < _tabButtons.Length; i++)
            {
                _tabButtons[i].interactable = i != index;
            }
        }

        public void SetPengumumanImageTexture(Texture2D texture)
        {
            _pengumumanImage.texture = texture;
        }

        public void ResetScroll()
        {
            UIUtility.ResetScroll(_scrollRect);
        }
    }
}
