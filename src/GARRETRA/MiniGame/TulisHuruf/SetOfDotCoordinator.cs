/*
 * Checks and draws the tracing of one set of ordered dots. SetUp must run first, because it gives
 * each dot its list index as ID and creates the visited list. Dots report visits through
 * UpdateVisitedDot, which tracks whether the stroke moved only between neighbouring IDs and starts
 * the manager's correctness check once every dot is visited. ExtendLine, LineFollowPointer and
 * FixLineOnThisDot grow one LineRenderer by a vertex per visited dot, and the last vertex trails
 * the pointer until it is pinned on the next dot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TulisHuruf {
    public class SetOfDotCoordinator : MonoBehaviour {
        [SerializeField]
        [Header("Dot Coordinator")]
        private LineRenderer _linePrefab;

        [SerializeField]
        private List<DotHijaiyah> _dotCollections;
        private List<DotHijaiyah> _visitedDot;

        private bool _isComplete = false;
        public bool IsValid {
            get {
                return _isValid;
            }
        }

        private bool _isStarted = false;

        public bool IsComplete {
            get {
                return _isComplete;
            }
        }

        public bool IsStarted {
            get {
                return _isStarted;
            }
        }

        private bool _dontCheck = false;
        private bool _isValid = true;

        private LineRenderer _currentLine;
        private int _currentLineSegment = 0;

        public void SetUp() {
            _visitedDot = new List<DotHijaiyah>();

            for (int i = 0, iend = _dotCollections.Count; i < iend; i++) {
                _dotCollections[i].SetID(this, i);
                _dotCollections[i].GetComponent<Image>().color = new Color(0, 0, 0, 1.0f);
            }
        }

        public void UpdateVisitedDot(DotHijaiyah dot, bool forceWrong = false) {
            _visitedDot.Add(dot);

            int count = _visitedDot.Count;
            print("dotCount : " + count);
            if (forceWrong) {
                _isValid = false;
                _dontCheck = true;
            }

            // A step is valid only when the ID changes by exactly 1 in either direction: 2 then 3
            // or 3 then 2 passes, while 2 then 4 gives a deviation of 2 and marks the set invalid.
            // _dontCheck then skips later checks, so one bad step or a dot from another set keeps
            // IsValid false.
            if (count == 1) {
                _isStarted = true;
            }
            else if (count > 1 && !_dontCheck) {
                DotHijaiyah previous = _visitedDot[_visitedDot.Count - 2];
                int deviation = Mathf.Abs(dot.ID - previous.ID);

                if (deviation != 1) {
                    _isValid = false;
                    _dontCheck = true;
                }
            }

            // Completion counts visits rather than distinct dots; each dot reports itself only
            // once.
            if (count == _dotCollections.Count) {
				print ("Complete!");
                _isComplete = true;
                StartCoroutine(TulisHurufManager.Instance.CheckCorrectness());
            }
        }

        public void ExtendLine(DotHijaiyah destination) {
            ExtendLine(destination.transform.parent);
            FixLineOnThisDot(destination);
        }

        public void ExtendLine(Transform toParent) {
            if (_currentLine == null) {
                _currentLine = Instantiate(_linePrefab);
                _currentLine.transform.SetParent(toParent);
            }

            // The last vertex index is always _currentLineSegment - 1; the parent is used only
            // when the line is first created.
            _currentLineSegment++;
            _currentLine.SetVertexCount(_currentLineSegment);
        }

        public void LineFollowPointer(PointerEventData eventData) {
            Vector3 position = Camera.main.ScreenToWorldPoint(eventData.position);
            position.z = 0;
            _currentLine.SetPosition(_currentLineSegment - 1, position);
        }

        public void FixLineOnThisDot(DotHijaiyah destination) {
            if (_currentLine == null) {
                ExtendLine(destination.transform.parent);
            }

            RectTransform rect = destination.GetComponent<RectTransform>();
            var x = (rect.anchoredPosition.x - rect.anchorMin.x / 2f);
            var y = (rect.anchoredPosition.y + 0 + rect.anchorMin.y + 0.2f);
            var fixPos = new Vector3(x, y);

            _currentLine.SetPosition(_currentLineSegment - 1, fixPos);
        }
    }
}
