/*
 * Turns pointer events on one tracing dot into calls on its SetOfDotCoordinator. The press state
 * and the coordinator where the press began are static and shared by every dot, so a stroke can
 * cross dots of several sets, and a dot from another set marks its own set wrong. A dot reports
 * itself only once, and each visit flags the next drag to add a line vertex.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRETRA.MiniGame.TulisHuruf {
    public class DotHijaiyah : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler {
        /// <summary>
        /// _active is true while a press is held; _isExtend is set by a visit and used up by the
        /// next drag.
        /// </summary>
        private static bool _active = false;
        private static bool _isExtend = false;

        private int _id;
        private bool _clickable = true;

        private SetOfDotCoordinator _coordinator;
        private static SetOfDotCoordinator _currentActiveCoordinator;

        // In this class there are uses of implementation of IPointer Event Interface

        private void PointerVisit() {
            if (!_active || !_clickable) {
                return;
            }

            bool forceWrong = (_coordinator != _currentActiveCoordinator) ? true : false;
            _coordinator.UpdateVisitedDot(this, forceWrong);

            _coordinator.FixLineOnThisDot(this);

            _clickable = false;
            _isExtend = true;
        }

        public int ID {
            get {
                return _id;
            }
        }

        public void SetID(SetOfDotCoordinator coordinator, int value) {
            _coordinator = coordinator;
            _id = value;
        }

        public void OnPointerEnter(PointerEventData eventData) {
            PointerVisit();
        }

        public void OnPointerDown(PointerEventData eventData) {
            _active = true;

            if (_currentActiveCoordinator == null) {
                _currentActiveCoordinator = _coordinator;
            }

            PointerVisit();
        }

        public void OnPointerUp(PointerEventData eventData) {
            _active = false;
            _currentActiveCoordinator = null;
        }

        public void OnDrag(PointerEventData eventData) {
            if (_isExtend) {
                _coordinator.ExtendLine(transform.parent);
                _isExtend = false;
            }
            _coordinator.LineFollowPointer(eventData);
        }

        /// <summary>
        /// Clears the shared static state; each dot's own _clickable flag is not touched.
        /// </summary>
        public static void Reset() {
            _active = false;
            _isExtend = false;
            _currentActiveCoordinator = null;
        }
    }
}
