using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// Opens and closes a popup through its Animator's "Open" bool. When the open or close animation has
    /// played, it raises the animation event ("Opened" / "Closed") on the popup's AnimationEventBroadcaster.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class PopupAnimator : MonoBehaviour
    {
        private const string OpenKey = "Open";

        [SerializeField]
        private float _animationDuration = 0.25f;

        private Animator _animator;
        private bool _isOpen;
        private string _pendingEvent;
        private float _eventTime;

        public bool IsOpen { get { return _isOpen; } }

        private Animator Animator { get { return _animator != null ? _animator : (_animator = GetComponent<Animator>()); } }

        public void Open()
        {
            bool wasOpen = _isOpen;
            _isOpen = true;
            Animator.SetBool(OpenKey, true);
            if (!wasOpen)
                Raise("Opened");
        }

        public void Close()
        {
            bool wasOpen = _isOpen;
            _isOpen = false;
            Animator.SetBool(OpenKey, false);
            // Closing a closed popup plays no animation, so no event follows.
            if (wasOpen)
                Raise("Closed");
        }

        private void Raise(string eventKey)
        {
            _pendingEvent = eventKey;
            _eventTime = Time.time + _animationDuration;
        }

        private void Update()
        {
            if (_pendingEvent == null || Time.time < _eventTime)
                return;

            string eventKey = _pendingEvent;
            _pendingEvent = null;
            AnimationEventBroadcaster broadcaster = GetComponent<AnimationEventBroadcaster>();
            if (broadcaster != null)
                broadcaster.PublishEvent(eventKey);
        }
    }
}
