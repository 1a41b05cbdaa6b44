/*
 * Shows an episode title card. Show starts a fade, sets the background and the quoted episode
 * title, and opens the panel. A coroutine then waits for that fade, runs a second fade, holds for
 * four seconds and hides the panel. IsOpen stays true for the whole span.
 */
using com.kleberswf.lib.core;
using DG.Tweening;
using GARRETRA.Data;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class UITitleScreenEpisode : Singleton<UITitleScreenEpisode>
    {
        [SerializeField]
        private GameObject _panel;
        [SerializeField]
        private FadeScreenCanvas _fadeScreen;

        [SerializeField]
        private Image _backgroundHolder;
        [SerializeField]
        private Text _episodeTitleText;
        
        [Header("Debug")]
        [SerializeField]
        private bool _isOpen;

        public bool IsOpen { get { return _isOpen; } }

        protected override void Awake()
        {
            base.Awake();
            // The panel starts hidden and the fade screen is set to its zero state at startup.
            _panel.gameObject.SetActive(false);
            _fadeScreen.Fade(0,0,null);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _panel = null;
            _fadeScreen = null;
            _backgroundHolder = null;
            _episodeTitleText = null;
        }
        public void Show(Sprite arcTitleScreen, EpisodeData episode)
        {
            _fadeScreen.Fade(1, 0, null);
            _isOpen = true;
            // A null sprite keeps the background from the previous showing.
            if (arcTitleScreen != null)
            {
                _backgroundHolder.sprite = arcTitleScreen;
            }
            // For example, a title of Home is shown as "Home", with the quote marks.
            _episodeTitleText.text = string.Format("\"{0}\"", episode.Title);
            _panel.SetActive(true);

            StartCoroutine(DoShow());
        }

        IEnumerator DoShow()
        {
            // Waits for each fade to finish before the next step, so the two fades run one after
            // the other.
            while (_fadeScreen.IsFading)
                yield return null;

            _fadeScreen.Fade(0, 1, null);

            while (_fadeScreen.IsFading)
                yield return null;

            yield return new WaitForSeconds(4);

            _panel.SetActive(false);
            _isOpen = false;
        }
    }
}
