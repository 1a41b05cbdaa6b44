/*
 * Fills one entry of an encyclopedia list in one of two looks. The unlocked look shows type,
 * title, episode and explanation text. The locked look hides that text and shows a lock and a
 * stroke line instead. Both Init overloads set every child they toggle, so an item can be switched
 * to the other look by calling the other overload. SetExplanation is separate and is meant to
 * follow the unlocked Init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GARRETRA.Utility;
using GARRETRA.Data;

namespace GARRETRA
{
    public class UIIslamicEncyclopediaItem : MonoBehaviour
    {
        [SerializeField]
        private Button _button;

        [SerializeField]
        private Image _background;

        [SerializeField]
        private Image _iconType;

        [SerializeField]
        private RectTransform _lock;

        [SerializeField]
        private Text _typeHolder;

        [SerializeField]
        private Text _titleHolder;

        [SerializeField]
        private Text _episodeNumberHolder;

        [SerializeField]
        private Text _explanation;

        [SerializeField]
        private RectTransform _strokeLine;

        private void OnDestroy()
        {
            _button = null;
            _background = null;
            _iconType = null;
            _lock = null;
            _typeHolder = null;
            _titleHolder = null;
            _episodeNumberHolder = null;
            _explanation = null;
            _strokeLine = null;
        }

        /// <summary>
        /// The delegate captures index, so Action receives this entry's index when the button is
        /// clicked.
        /// </summary>
        public void Init(int index, IslamicEncyclopediaData.ExplanationType type, string title, string seasonTitle, int episodeNumber, Sprite background, Sprite icon, UnityAction<int> Action)
        {
            _typeHolder.gameObject.SetActive(true);
            _titleHolder.gameObject.SetActive(true);
            _episodeNumberHolder.gameObject.SetActive(true);
            _explanation.gameObject.SetActive(true);
            _lock.gameObject.SetActive(false);
            _strokeLine.gameObject.SetActive(false);

            _background.sprite = background;
            _iconType.sprite = icon;

            SetTypeText(type);

            _titleHolder.text = title;
            SetEpisodeNumber(seasonTitle, episodeNumber);

            UIUtility.SetButtonAction(_button, delegate { Action(index); });
        }

        /// <summary>
        /// Only the sprites and the click action change here; the hidden texts keep whatever they
        /// held before.
        /// </summary>
        public void Init(Sprite background, Sprite icon, UnityAction Action)
        {
            _typeHolder.gameObject.SetActive(false);
            _titleHolder.gameObject.SetActive(false);
            _episodeNumberHolder.gameObject.SetActive(false);
            _explanation.gameObject.SetActive(false);

            _lock.gameObject.SetActive(true);
            _strokeLine.gameObject.SetActive(true);

            _background.sprite = background;
            _iconType.sprite = icon;

            UIUtility.SetButtonAction(_button, Action);
        }

        /// <summary>
        /// Any value other than Ayat or Hadits shows Penjelasan.
        /// </summary>
        private void SetTypeText(IslamicEncyclopediaData.ExplanationType type)
        {
            _typeHolder.text = 
                type == IslamicEncyclopediaData.ExplanationType.Ayat ? "Ayat" :
                type == IslamicEncyclopediaData.ExplanationType.Hadits ? "Hadits" : "Penjelasan";
        }

        /// <summary>
        /// An episode number of -1 clears the text. Otherwise, for example, season title S1 and
        /// episode 4 give S1 episode 4.
        /// </summary>
        private void SetEpisodeNumber(string seasonTitle, int episodeNumber)
        {
            _episodeNumberHolder.text = episodeNumber != -1 ? string.Format("{0} episode {1}", seasonTitle, episodeNumber) : string.Empty;
        }

        public void SetExplanation(string explanation)
        {
            // Longer text is cut to this many characters and then given three dots.
            int maxCharacterCount = 40;
            // Text of exactly 40 characters is left untouched. The PadRight call pads to the
            // current length plus three, so exactly three dots are appended whatever length the
            // shortened text has.
            if(explanation.Length > maxCharacterCount)
            {
                explanation = StringExtend.ShortenSentence(explanation, maxCharacterCount);
                explanation = explanation.PadRight(explanation.Length + 3, '.');
            }

            _explanation.text = explanation;
        }
    }
}
