/*
 * Hides the panel when its play button is pressed, then calls OnClosed so whoever opened it can
 * continue the mini-game.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// How-to-play panel shown when a mini-game opens; its play button closes it.
    /// </summary>
    public class UITutorial : MonoBehaviour
    {
        [SerializeField]
        private GameObject _panel;
        [SerializeField]
        private Button _playBtn;

        public UnityAction OnClosed;

        public GameObject Panel { get { return _panel; } }

        private void Awake()
        {
            _playBtn.onClick.AddListener(Close);
        }

        private void OnDestroy()
        {
            _panel = null;
            _playBtn = null;
            OnClosed = null;
        }

        public void Close()
        {
            _panel.SetActive(false);
            // The panel is hidden before OnClosed runs, so a listener already sees it closed. With
            // no listener set, nothing else happens.
            if (OnClosed != null)
                OnClosed();
        }
    }
}
