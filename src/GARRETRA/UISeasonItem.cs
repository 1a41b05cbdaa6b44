/*
 * Sets up one season button: its title, a number badge, a lock marker, colours and sprites, and
 * the click action. Numbers of 100 and above are shown in the badge as special entries.
 */
using UnityEngine;
using UnityEngine.UI;

using GARRETRA.Utility;

namespace GARRETRA
{
    public class UISeasonItem : MonoBehaviour
    {
        [SerializeField]
        private Button _button;

        [SerializeField]
        private Image _icon;

        [SerializeField]
        private RectTransform _lock;

        [SerializeField]
        private Text _titleHolder;

        [SerializeField]
        private Text _numberHolder;

        [SerializeField]
        private Image _numberBackground;

        [SerializeField]
        private Image _titleBackground;

        private void OnDestroy()
        {
            _button = null;
            _icon = null;
            _lock = null;
            _titleHolder = null;
            _numberHolder = null;
            _numberBackground = null;
            _titleBackground = null;
        }

        public void Init(string seasonTitle, int seasonNumber, Sprite icon, Sprite titleBg, Sprite numberBg, bool isLock, Color color, Color textColor, UnityEngine.Events.UnityAction Action)
        {
            // Season 0 hides the badge, although its text is still written below as 0.
            if (seasonNumber == 0)
                _numberBackground.gameObject.SetActive(false);
            else
                _numberBackground.gameObject.SetActive(true);

            _titleHolder.text = seasonTitle;

            // Numbers below 100 are shown as they are. Numbers of 100 and above show SP plus the
            // remainder, so 103 becomes SP3 and 100 becomes SP0.
            if(seasonNumber < 100)
                _numberHolder.text = string.Empty + seasonNumber;
            else
                _numberHolder.text = "SP" + (seasonNumber - 100);

            _lock.gameObject.SetActive(isLock);

            // A null icon keeps the sprite already on the image, while the colour below is applied
            // in either case.
            if(icon != null)
                _icon.sprite = icon;

            _icon.color = color;
            _titleBackground.sprite = titleBg;
            _numberBackground.sprite = numberBg;
            _numberHolder.color = textColor;
            _titleHolder.color = textColor;

            UIUtility.SetButtonAction(_button, Action);
        }
    }    

}//namespace GARRETRA
