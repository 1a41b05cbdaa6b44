/*
 * Sets up and drives the Coloring AR scene. Awake hides every tracked object, indexes the target
 * data by Id, and wires the exit confirmation popup to both the on-screen back button and the
 * hardware back key. The hard-button stack holds a single entry that alternates between the
 * open-popup and close-popup actions, so each back press toggles the popup. In OnGUI it draws
 * small markers at the scan controller's screen positions while a target is active and the
 * capturer is not taking a shot. Links are opened only after the user passes a parental gate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using com.kleberswf.lib.core;
using System.Collections.Generic;
using GARRETRA.Utility;
using GARRETRA.Experimental;
using Newtonsoft.Json;

namespace GARRETRA.ColoringAR
{
    public class ColoringARManager : Singleton<ColoringARManager>
    {
        [SerializeField]
        Button _backButton;
        [SerializeField]
        bool _showGUI;
        [Header("Data")]
        [SerializeField]
        TargetData[] _targetDataList;
        [Header("Parental Guide")]
        public Transform parentalGuideParent;

        private Capturer capturer;
        private ScanController controller;
        public Color frameActiveColor = new Color(255, 107, 98);
        float colorLerpTime;
        float frameColorChangingDuration = 0.4f;

        Dictionary<string, TargetData> _targetDataDict = new Dictionary<string, TargetData>();

        UnityAction OpenExitPopupAction;
        UnityAction CloseExitPopupAction;

        bool EnableAction { get; set; }

        protected override void Awake()
        {
            base.Awake();
            for (int i = 0; i < _targetDataList.Length; i++)
            {
                if (_targetDataList[i].TrackableObject != null)
                    _targetDataList[i].TrackableObject.gameObject.SetActive(false);
                // Dictionary.Add throws on a duplicate Id, so each entry in the list needs a
                // unique Id.
                _targetDataDict.Add(_targetDataList[i].Id, _targetDataList[i]);
            }

            UIGeneral.Instance.Touch();
            UIGeneral.Instance.Exit.InitView("Kamu yakin ingin keluar dari menu Coloring AR?", string.Empty);
            // Confirming first restores the stack entry and closes the popup, then loads the main
            // menu scene.
            UIGeneral.Instance.Exit.SetConfirmExitBtnAction(() => { CloseExitPopup(); UIGeneral.Instance.Loading.LoadScene("MainMenuARStandalone", true); });
            UIGeneral.Instance.Exit.SetCancelExitBtnAction(() => CloseExitPopup());

            OpenExitPopupAction = HardButtonManager.CreateAction(UIGeneral.Instance.Exit.Open);
            CloseExitPopupAction = HardButtonManager.CreateAction(UIGeneral.Instance.Exit.Close);
            // This open-popup action becomes the stack's single entry, and later code swaps it
            // rather than stacking more.
            HardButtonManager.Instance.PushAction(OpenExitPopupAction);

            UIUtility.SetButtonAction(_backButton, OpenExitPopup);

            GameData.Instance.LastSceneType = SceneType.ColoringAR;

            AudioManager.Instance.Touch();
            ContentDataManager.Instance.UnloadUnusedResources();
        }

        private void Start()
        {
            capturer = FindObjectOfType<Capturer>();
            controller = FindObjectOfType<ScanController>();
            EnableAction = true;

            UIGeneral.Instance.Loading.CloseLoadingPanel();
        }

        void Update()
        {
            // EnableAction stays false until Start runs, so back presses during setup or while a
            // load is in progress are ignored.
            if (UIGeneral.Instance.Loading.IsLoading || !EnableAction) return;
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                UnityAction action = HardButtonManager.Instance.PeekLastAction();
                if (action == null) return;
                // The entry is replaced with its opposite before it is invoked, so the next Escape
                // undoes this one. For example, open leaves close on the stack.
                if (action == OpenExitPopupAction)
                {
                    HardButtonManager.Instance.PopLastAction();
                    HardButtonManager.Instance.PushAction(CloseExitPopupAction);
                }
                else if (action == CloseExitPopupAction)
                {
                    HardButtonManager.Instance.PopLastAction();
                    HardButtonManager.Instance.PushAction(OpenExitPopupAction);
                }
                action.Invoke();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _backButton = null;
            _targetDataList = null;
            capturer = null;
            controller = null;
            _targetDataDict = null;
        }

        void OnGUI()
        {
            // IsShowGui is false during a capture, which keeps these markers out of the saved
            // image.
            if (capturer != null && capturer.IsShowGui && _showGUI)
            {
                if (controller != null)
                {
                    if (controller.ActiveTargetData != null)
                    {
                        // Rises by deltaTime / 0.4 per call while a target is tracked and falls
                        // back otherwise, so it ramps over about 0.4 seconds. It can overshoot 1
                        // or dip below 0 by one step.
                        if (colorLerpTime <= 1)
                            colorLerpTime += Time.deltaTime / frameColorChangingDuration;
                        for (int i = 0; i < controller.ScreenPositions.Length; i++)
                        {
                            Vector3 v = controller.ScreenPositions[i];
                            
                            // GUI coordinates start at the top-left while screen positions start
                            // at the bottom-left, so y is flipped. A point at y = 100 on a
                            // 1920-pixel-high screen gives a 10x10 box with its top at 1815,
                            // centred on the point.
                            GUI.Box(new Rect(v.x - 5, Screen.height - v.y - 5, 10, 10), GUIContent.none);
                        }
                    }
                    else if (colorLerpTime > 0f)
                        colorLerpTime -= Time.deltaTime / frameColorChangingDuration;
                }
            }
        }

        public void OnCapture()
        {
            controller.HandleCaptureClick();
        }

        public TargetData GetTargetData(string id)
        {
            // Returns null for an unknown id. A null id makes ContainsKey throw.
            if (!_targetDataDict.ContainsKey(id)) return null;
            return _targetDataDict[id];
        }

        public void OpenExitPopup()
        {
            // Assumes the stack's top is the open-popup action and swaps it for close, matching
            // the Escape path.
            HardButtonManager.Instance.PopLastAction();
            HardButtonManager.Instance.PushAction(CloseExitPopupAction);
            UIGeneral.Instance.Exit.Open();
        }

        public void CloseExitPopup()
        {
            HardButtonManager.Instance.PopLastAction();
            HardButtonManager.Instance.PushAction(OpenExitPopupAction);
            UIGeneral.Instance.Exit.Close();
        }

        public void GoToLink(string link)
        {
            UIParentalGate gate = MainMenuManager.ShowParentalGate(parentalGuideParent);
            // The URL opens only from the gate's correct-answer callback.
            gate.OnCorrectAnswer += () =>
            {
                Application.OpenURL(link);
            };
        }
    }
}
