/*
 * Shows a loading panel with a random quote, then loads a scene asynchronously after a minimum
 * wait. The quote list is parsed once in Awake from a text asset. LoadScene shows the panel,
 * optionally stopping all audio, then starts the waiting load coroutine. The load itself never
 * hides the panel; only CloseLoadingPanel clears it and IsLoading.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using com.kleberswf.lib.core;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class SceneLoader : MonoBehaviour
    {

        [SerializeField]
        private GameObject _loadingPanel;

        [SerializeField]
        private Text _quoteHolder;

        [SerializeField]
        private TextAsset _quotesRawData;

        [SerializeField]
        private Text _copyrightText;

        [SerializeField]
        private Timer _timer;

        [SerializeField]
        [Header("Debug")]
        private bool _isLoading;

        [SerializeField]
        private float _minDuration = 3.0f;

        private string[] _quotes;

        //Properties
        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; }
        }

        //Unity Methods
        private void Awake()
        {
            _loadingPanel.SetActive(false);
            _copyrightText.text = "Sahabat Anak Sholeh © 2017 Example Studio";
            Parse();
        }

        private void Parse()
        {
            _quotes = TextParser.ExtractContentFromPointList(_quotesRawData.text);
        }

        //Public Methods
        public void LoadScene(string sceneName, bool stopAudio = true)
        {
            ShowLoadingPanel(stopAudio);
            StartCoroutine(DoLoadScene(sceneName));
        }

        //Private Methods
        private IEnumerator DoLoadScene(string sceneName)
        {
            _timer.ResetTimer();
            _timer.StartCountUp();
            // The scene load does not begin until the timer's counter reaches _minDuration (3.0 by
            // default), however small the scene.
            while (_timer.Counter < _minDuration)
            {
                yield return null;
            }
            _timer.StopTimer();

            AsyncOperation ao = SceneManager.LoadSceneAsync(sceneName);
            while (!ao.isDone)
            {
                yield return null;
            }
        }

        private void UpdateQuote()
        {
            // Random.Range with int bounds excludes the upper bound, so indices run from 0 to
            // Length - 1. The parsed quote list must not be empty.
            _quoteHolder.text = _quotes[Random.Range(0, _quotes.Length)];
        }

        public void ShowLoadingPanel(bool stopAudio = true)
        {
            // Returns early when the panel is already shown, so a second call neither stops audio
            // again nor changes the quote.
            if(_loadingPanel.activeInHierarchy)
            {
                return;
            }
            
            if(stopAudio)
            {
                Singleton<AudioManager>.Instance.StopAll();
            }

            UpdateQuote();
            _isLoading = true;
            _loadingPanel.SetActive(true);
        }

        public void CloseLoadingPanel()
        {
            _isLoading = false;
            _loadingPanel.SetActive(false);
        }
    }
}
