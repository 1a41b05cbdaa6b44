/*
 * Lays out a dialog box every frame, in the editor as well as in play mode, from a few inspector
 * values. Update places the panel on a 3×3 grid of fixed anchored offsets. When Flip is set, it
 * mirrors the dialog panel, text and name horizontally. It also places the curug graphic at one of
 * four corners and orients it, with an optional horizontal mirror. Each pass rebuilds scale signs
 * from absolute values, so running it every frame gives the same result, and setting GridPos,
 * CurugPosition, Flip or FlipCurug from code takes effect on the next frame.
 */
using Spine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC {
    [ExecuteInEditMode]
    public class UIGridDialog : Singleton<UIGridDialog> {
        public enum Grid {
            TopLeft,
            TopCenter,
            TopRight,
            MidLeft,
            MidCenter,
            MidRight,
            BottomLeft,
            BottomCenter,
            BottomRight,
        }

        public enum CurugPos {
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight
        }

        [SerializeField] private RectTransform _panel;
        [SerializeField] private RectTransform _dialogPanel;
        [SerializeField] private RectTransform _dialogText;
        [SerializeField] private RectTransform _nameText;
        [SerializeField] private RectTransform _curug;
        [SerializeField] private Grid _gridPos;
        [SerializeField] private bool _flip;
        [SerializeField, Header("Curug")] private CurugPos _curugPos;
        [SerializeField] private bool _flipCurug;
        [SerializeField, Header("Gizmos")] private GameObject _gridGizmos;

        public Grid GridPos {
            get { return _gridPos; }
            set { _gridPos = value; }
        }

        public CurugPos CurugPosition {
            get { return _curugPos; }
            set { _curugPos = value; }
        }

        public bool Flip {
            get { return _flip; }
            set { _flip = value; }
        }

        public bool FlipCurug {
            get { return _flipCurug; }
            set { _flipCurug = value; }
        }

        /// <summary>
        /// Open means the panel GameObject is active in the hierarchy, which also requires all its
        /// parents to be active.
        /// </summary>
        public bool IsOpen => _panel.gameObject.activeInHierarchy;

        void Start() {
        }

        // Update is called once per frame
        void Update() {
            UpdateGridPosition();
            UpdateFlip();
            UpdateCurug();
            // The grid gizmo object is visible only in the editor; in play mode it is switched off
            // every frame.
            if (Application.isPlaying)
                _gridGizmos.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _panel = null;
            _dialogPanel = null;
            _dialogText = null;
            _nameText = null;
            _curug = null;

            _gridGizmos = null;
        }

        /// <summary>
        /// Columns sit at x −226, 0 and 226, and rows at y 135, 0 and −155. MidCenter has no case
        /// of its own and falls to the default (0, 0), the grid centre.
        /// </summary>
        void UpdateGridPosition() {
            if (_panel == null || _dialogText == null || _nameText == null) return;
            switch (_gridPos) {
                case Grid.TopLeft:
                    _panel.anchoredPosition = new Vector2(-226, 135);
                    break;
                case Grid.TopCenter:
                    _panel.anchoredPosition = new Vector2(0, 135);
                    break;
                case Grid.TopRight:
                    _panel.anchoredPosition = new Vector2(226, 135);
                    break;
                case Grid.MidLeft:
                    _panel.anchoredPosition = new Vector2(-226, 0);
                    break;
                case Grid.MidRight:
                    _panel.anchoredPosition = new Vector2(226, 0);
                    break;
                case Grid.BottomLeft:
                    _panel.anchoredPosition = new Vector2(-226, -155);
                    break;
                case Grid.BottomCenter:
                    _panel.anchoredPosition = new Vector2(0, -155);
                    break;
                case Grid.BottomRight:
                    _panel.anchoredPosition = new Vector2(226, -155);
                    break;
                default:
                    _panel.anchoredPosition = new Vector2(0, 0);
                    break;
            }
        }

        void UpdateFlip() {
            // Forces the sign of each x scale instead of negating it, so the result depends only
            // on _flip. An x scale of 0.8 becomes −0.8 when flipped and 0.8 when not, however many
            // frames run.
            if (_dialogPanel == null || _dialogText == null || _nameText == null) return;
            if (_flip) {
                _dialogPanel.localScale = new Vector3((-1) *
                                                      (Mathf.Abs(_dialogPanel.localScale.x)),
                                                      _dialogPanel.localScale.y, _dialogPanel.localScale.z);
                _dialogText.localScale = new Vector3((-1) *
                                                     (Mathf.Abs(_dialogText.localScale.x)),
                                                     _dialogText.localScale.y, _dialogText.localScale.z);
                _nameText.localScale = new Vector3((-1) *
                                                   (Mathf.Abs(_nameText.localScale.x)),
                                                   _nameText.localScale.y, _nameText.localScale.z);
            } else {
                _dialogPanel.localScale = new Vector3((Mathf.Abs(_dialogPanel.localScale.x)),
                                                      _dialogPanel.localScale.y, _dialogPanel.localScale.z);
                _dialogText.localScale = new Vector3((Mathf.Abs(_dialogText.localScale.x)),
                                                     _dialogText.localScale.y, _dialogText.localScale.z);
                _nameText.localScale = new Vector3((Mathf.Abs(_nameText.localScale.x)),
                                                   _nameText.localScale.y, _nameText.localScale.z);
            }
        }

        void UpdateCurug() {
            if (_curug == null) return;
            // At the two top corners, y scale is set to minus the x magnitude, which mirrors the
            // curug vertically; at the bottom corners it is set to plus. The y magnitude is copied
            // from x, so an x scale of 1.5 gives a y of −1.5 at TopLeft whatever y was before.
            // BottomRight has no case and uses the default.
            switch (_curugPos) {
                case CurugPos.TopLeft:
                    _curug.anchoredPosition = new Vector2(-91, 59);
                    _curug.localScale = new Vector3((Mathf.Abs(_curug.localScale.x)),
                                                    ((-1) * Mathf.Abs(_curug.localScale.x)), _curug.localScale.z);
                    break;
                case CurugPos.TopRight:
                    _curug.anchoredPosition = new Vector2(91, 59);
                    _curug.localScale = new Vector3((Mathf.Abs(_curug.localScale.x)),
                                                    ((-1) * Mathf.Abs(_curug.localScale.x)), _curug.localScale.z);
                    break;
                case CurugPos.BottomLeft:
                    _curug.anchoredPosition = new Vector2(-91, -57);
                    _curug.localScale = new Vector3((Mathf.Abs(_curug.localScale.x)),
                                                    (Mathf.Abs(_curug.localScale.x)), _curug.localScale.z);
                    break;
                default:
                    _curug.anchoredPosition = new Vector2(91, -57);
                    _curug.localScale = new Vector3((Mathf.Abs(_curug.localScale.x)),
                                                    (Mathf.Abs(_curug.localScale.x)), _curug.localScale.z);
                    break;
            }

            // The horizontal mirror is applied after the corner step, so only the x sign changes
            // and y keeps the sign just set.
            if (_flipCurug)
                _curug.localScale = new Vector3((-1) * (Mathf.Abs(_curug.localScale.x)), _curug.localScale.y,
                                                _curug.localScale.z);
            else
                _curug.localScale = new Vector3((Mathf.Abs(_curug.localScale.x)), _curug.localScale.y,
                                                _curug.localScale.z);
        }
    }
}
