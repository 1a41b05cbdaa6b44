/*
 * Sets up one tile in the general encyclopedia list from values the caller passes in. Init shows a
 * lock icon when the entry is disabled and fills in the title, colours, sprites and click action.
 * The tile's icon lives in the button's own image.
 */
using GARRETRA.Data;
using GARRETRA.Utility;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    public class UIGeneralEncyclopediaItem : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _lockIcon;
        [SerializeField]
        private Image _magniferIcon;
        [SerializeField]
        private Image _titleBackground;
        [SerializeField]
        private Text _titleHolder;

        private void OnDestroy()
        {
            _button = null;
            _lockIcon = null;
            _magniferIcon = null;
            _titleBackground = null;
            _titleHolder = null;
        }

        public void Init(bool enabled, string name, Sprite magniferIcon, Sprite titleBackground, Color buttonColor, Color textColor, UnityAction Action)
        {
            // The click action is assigned whether or not the entry is enabled; enabled only
            // decides whether the lock icon shows.
            _lockIcon.gameObject.SetActive(!enabled);
            UIUtility.SetButtonAction(_button, Action);
            _magniferIcon.sprite = magniferIcon;
            _titleHolder.text = name;
            _titleHolder.color = textColor;
            _titleBackground.sprite = titleBackground;
            // Tints the button image, which also carries the icon set by SetIcon.
            _button.image.color = buttonColor;
        }

        public void SetIcon(Sprite icon)
        {
            _button.image.sprite = icon;
        }

        public Sprite GetIcon()
        {
            return _button.image.sprite;
        }
    }
}
