using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// A mini-game in the menu: its title, icon, border colour, stars and star badge. While it is not
    /// accessible, a lock covers it and its info button tells how to unlock it.
    /// </summary>
    public class UIMiniGameItem : MonoBehaviour
    {
        [SerializeField]
        private Button _episodeButton;
        [SerializeField]
        private Button _infoButton;
        [SerializeField]
        private GameObject _lock;
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Image _border;
        [SerializeField]
        private Image _starBadge;
        [SerializeField]
        private GameObject[] _stars;

        public void SetEpisodeButtonAction(UnityAction Action) { _episodeButton.SetButtonAction(Action); }

        /// <summary>A null action leaves the info button doing nothing.</summary>
        public void SetInfoButtonAction(UnityAction Action)
        {
            if (Action == null)
                _infoButton.onClick.RemoveAllListeners();
            else
                _infoButton.SetButtonAction(Action);
        }

        public void SetAccessibleState(bool accessible)
        {
            _episodeButton.interactable = accessible;
            _lock.SetActive(!accessible);
        }

        /// <summary>Shows the first count stars (the menu sets them without animation).</summary>
        public void SetStar(int count, bool animate)
        {
            for (int i = 0; i < _stars.Length; i++)
                _stars[i].SetActive(i < count);
        }

        public void SetStarSprite(Sprite sprite) { _starBadge.sprite = sprite; }

        public void SetTitle(string title) { _title.text = title; }

        public void SetColor(Color color) { _border.color = color; }

        public void SetEpisodeIcon(Sprite icon) { _icon.sprite = icon; }
    }
}
