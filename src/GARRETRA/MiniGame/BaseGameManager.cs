using System.Collections;
using UnityEngine;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// Frame of every mini-game scene: the how-to-play panel, the count-down before play, pause and
    /// resume, and the result panel with the round's score and stars. A game's manager sets itself up
    /// in Awake and OnStart and begins playing in OnCountDownCompleted.
    /// </summary>
    public abstract class BaseGameManager : MonoBehaviour
    {
        [Header("Base Game Manager")]
        /// <summary>How-to-play panel; while it is open the count-down waits and the game takes no input.</summary>
        [SerializeField]
        protected UITutorial _tutorial;
        /// <summary>The game's UI canvas; the count-down and the result panel are shown on it.</summary>
        [SerializeField]
        private Canvas _UICanvas;

        protected bool _isGamePaused;
        /// <summary>Set once the result panel is shown; a round shows one result.</summary>
        protected bool _result;

        protected Canvas UICanvas { get { return _UICanvas; } }

        protected virtual void Awake()
        {
            _isGamePaused = false;
            _result = false;
        }

        private void Start()
        {
            OnStart();

            if (_tutorial.Panel.activeSelf)
            {
                _tutorial.OnClosed = StartCountDown;
            }
            else
            {
                StartCountDown();
            }
        }

        /// <summary>
        /// The back button pauses the game and resumes it when pressed again.
        /// </summary>
        protected virtual void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !_result)
            {
                if (_isGamePaused)
                    OnResumed();
                else
                    OnPaused();
            }
        }

        protected virtual void OnDestroy()
        {
            _tutorial = null;
            _UICanvas = null;
        }

        /// <summary>Runs after every Awake, before the how-to-play panel and the count-down.</summary>
        protected virtual void OnStart()
        {
        }

        /// <summary>The count-down has ended: the round begins.</summary>
        protected virtual void OnCountDownCompleted()
        {
        }

        /// <summary>
        /// Stops game time, so timers, waits and tweens stand still until OnResumed.
        /// </summary>
        protected virtual void OnPaused()
        {
            _isGamePaused = true;
            Time.timeScale = 0f;
        }

        protected virtual void OnResumed()
        {
            _isGamePaused = false;
            Time.timeScale = 1f;
        }

        /// <summary>
        /// Opens the result panel with the round's score and stars (0 to 3).
        /// </summary>
        protected void ShowResultPanel(int score, int star)
        {
            _result = true;
            UIStarScoreResult resultPanel = Instantiate(Resources.Load<UIStarScoreResult>(ResourcePaths.UIResultPath), _UICanvas.transform);
            resultPanel.Open(score, star);
        }

        private void StartCountDown()
        {
            StartCoroutine(CountDown());
        }

        private IEnumerator CountDown()
        {
            UICountDown countDown = Instantiate(Resources.Load<UICountDown>(ResourcePaths.UICountDownPath), _UICanvas.transform);
            yield return StartCoroutine(countDown.Play());
            OnCountDownCompleted();
        }
    }
}
