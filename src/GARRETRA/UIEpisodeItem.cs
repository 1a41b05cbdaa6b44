/*
 * Drives one episode button on an episode map: its number, an optional icon, its enabled look and
 * a trophy badge for collected achievements. Callers set the click action and the view through the
 * setters. The trophy holds an Image and a Text that SetStar fills, and ShowStarAnimation reveals
 * them with a DOTween scale pulse. Items with no icon assigned skip icon updates.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIEpisodeItem : MonoBehaviour
    {
        [SerializeField]
        private Text _numberText;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private RectTransform _trophy;
        [SerializeField]
        private Button _openAchievementButton;
        [SerializeField]
        private RectTransform _malikPosition;
        [SerializeField]
        private ButtonType _buttonType;

        /// <summary>
        /// True only when an icon Image is assigned in the inspector.
        /// </summary>
        public bool IsPesawat { get { return _icon != null; } }
        public ButtonType Type { get { return _buttonType; } }
        public RectTransform MalikPosition { get { return _malikPosition; } }
        /// <summary>
        /// Reads the first Image under the trophy, including inactive ones. Because it checks
        /// activeInHierarchy, this is false whenever the trophy itself is inactive, even if the
        /// image is set active.
        /// </summary>
        public bool IsTrophyActive { get { return _trophy.GetComponentInChildren<Image>(true).gameObject.activeInHierarchy; } }

        private void OnDestroy()
        {
            _numberText = null;
            _icon = null;
            _trophy = null;
            _openAchievementButton = null;
            _malikPosition = null;
        }

        public void SetOpenAchievementAction(UnityAction Action)
        {
            UIUtility.SetButtonAction(_openAchievementButton, Action);
        }

        public void SetNumber(int number)
        {
            _numberText.text = number.ToString();
        }

        public void SetIcon(Sprite icon)
        {
            if (_icon != null)
                _icon.sprite = icon;
        }

        public void SetButtonView(bool enabled, Sprite sprite, Color textColor, bool activeOutline)
        {
            _openAchievementButton.interactable = enabled;
            InitOpenAchievementButtonView(sprite);

            _numberText.color = textColor;
            // Expects an Outline component on the number text.
            _numberText.GetComponent<Outline>().enabled = activeOutline;
        }

        public void SetStar(bool enabled, int totalCollectedAchievement, Sprite sprite)
        {
            _trophy.gameObject.SetActive(enabled);

            Image trophyImage = _trophy.GetComponentInChildren<Image>(true);
            trophyImage.sprite = sprite;
            // A null sprite hides the trophy image instead of showing it empty.
            trophyImage.gameObject.SetActive(sprite != null);

            Text starText = _trophy.GetComponentInChildren<Text>(true);
            // Example: 3 collected gives '3/7' and the text is shown; from 6 upward the text is
            // hidden.
            starText.text = string.Format("{0}/{1}", totalCollectedAchievement, 7);
            starText.gameObject.SetActive(totalCollectedAchievement < 6);
        }

        public void ShowStarAnimation()
        {
            // Captured before the tween so the pulse returns here: starting at scale 1, it grows
            // to 1.2 over 0.5 seconds, then shrinks back to 1 over another 0.5.
            Vector3 oldScale = _trophy.localScale;

            _trophy.DOScale(oldScale * 1.2f, 0.5f).OnComplete(() => {
                // Shows the trophy's first child at the peak of the pulse.
                _trophy.GetChild(0).gameObject.SetActive(true);
                _trophy.DOScale(oldScale, 0.5f);
            });
        }

        void InitOpenAchievementButtonView(Sprite sprite)
        {
            // Only a direct child named 'Image' is updated; without one, the sprite is ignored.
            Transform imageBtn = _openAchievementButton.transform.Find("Image");
            if (imageBtn != null)
                imageBtn.GetComponent<Image>().sprite = sprite;
        }

        public enum ButtonType
        {
            FirstEpisode,
            OtherEpisode
        }
    }
}
