/*
 * Turns single-finger movement into normalized drag directions for OnRotate subscribers such as
 * ScanController.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    public class SlideInputHandler : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera;
        private Vector3 _lastPosition;

        public UnityAction<Vector3> OnRotate;

        public void Update()
        {
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);
                Vector3 currentPosition = touch.position;
                // Direction is the last position minus the current one, so it points against the
                // finger's motion. For example, moving from (100, 50) to (110, 50) gives (-10, 0),
                // which normalizes to (-1, 0).
                Vector3 direction = _lastPosition - currentPosition;
                // Frames with no movement are skipped, which also avoids normalizing a zero
                // vector.
                bool isDrag = direction.sqrMagnitude > 0;
                if (isDrag && OnRotate != null)
                {
                    OnRotate(direction.normalized);
                }
                _lastPosition = currentPosition;
            }
        }
    }
}
