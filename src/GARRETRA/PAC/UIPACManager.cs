/*
 * Acts as the single UI hub for this mode. It builds the quiz panel lazily under a holder, opens
 * confirm dialogs there, and wires up the setting and pause buttons. Every frame it fades the
 * right-side panel group and blocks its input while other dialogs are open, reading UIGridDialog,
 * TrophyDisplayer and UIEnsiklopedia through their Instance properties.
 */
using com.kleberswf.lib.core;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class UIPACManager : Singleton<UIPACManager>
    {
        [SerializeField]
        private Button _settingBtn;
        [SerializeField]
        private Button _pauseButton;
        [SerializeField]
        private RectTransform _quizHolder;
        [SerializeField]
        private GameObject _quizPanelPrefab;
        [SerializeField]
        private UIConfirm _UIConfirmPrefab;
        [SerializeField]
        [Header("Energi Kebaikan")]
        private CanvasGroup _toRightGroupPanel;

        [SerializeField]
        private float _normalAlpha = 1.0f;
        [SerializeField]
        private float _transparentAlpha = 0.5f;

        private UIQuiz _quiz;
        /// <summary>
        /// The first read instantiates the prefab under the quiz holder and caches its UIQuiz. Once
        /// that object is destroyed, Unity's null check fails on the cache, so the next read builds
        /// a new panel.
        /// </summary>
        public UIQuiz Quiz
        {
            get
            {
                if (_quiz == null)
                {
                    GameObject quizPanel = Instantiate(_quizPanelPrefab);
                    quizPanel.transform.SetParent(_quizHolder, false);
                    _quiz = quizPanel.GetComponent<UIQuiz>();
                }
                return _quiz;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // UIGeneral is reached in Awake, before Start wires up the setting button that also
            // uses it.
            UIGeneral.Instance.Touch();
        }

        private void Update()
        {
            UpdateSettingUI();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _settingBtn = null;
            _quizHolder = null;
            _quizPanelPrefab = null;
            _UIConfirmPrefab = null;
            _toRightGroupPanel = null;
            _quiz = null;
            _pauseButton = null;
        }

        private void UpdateSettingUI()
        {
            if (UIGridDialog.Instance.IsOpen || TrophyDisplayer.Instance.IsOpen || UIEnsiklopedia.Instance.IsOpen)
            {
                _toRightGroupPanel.alpha = _transparentAlpha;
            }
            else
            {
                _toRightGroupPanel.alpha = _normalAlpha;
            }
            // Alpha drops while any of the three dialogs is open, but raycasts are blocked only
            // for the trophy and encyclopedia dialogs, so the faded panel stays clickable while
            // only the grid dialog is open.
            _toRightGroupPanel.blocksRaycasts = !TrophyDisplayer.Instance.IsOpen && !UIEnsiklopedia.Instance.IsOpen;
        }

        void Start()
        {
            UIUtility.SetButtonAction(_settingBtn, () =>
            {
                UIGeneral.Instance.OpenSettingPanel(GameData.Instance.AutoDialog);
            });
        }
        public void ShowUIConfirm(UnityAction OnYes, UnityAction OnNo)
        {
            // Each call builds a new confirm instance under the quiz holder. Yes runs OnYes and
            // then closes the dialog, and OnNo is attached to the dialog's close callback.
            UIConfirm UIConfirm = Instantiate(_UIConfirmPrefab);
            UIConfirm.Init();
            UIConfirm.SetYesButtonAction(() =>
            {
                OnYes.Invoke();
                UIConfirm.Close();
            });

            UIConfirm.OnClosed = () =>
            {
                OnNo.Invoke();
            };
            UIConfirm.transform.SetParent(_quizHolder, false);
            UIConfirm.Open("Ingin melewati tutorial");
        }

        public void SetPuaseButton(UnityAction Action)
        {
            UIUtility.SetButtonAction(_pauseButton, Action);
        }

    }
}
