using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    /// <summary>
    /// Counts game time up from zero, or down from its duration to zero, and reports the end of a count-down.
    /// </summary>
    public class Timer : MonoBehaviour
    {
        [SerializeField]
        private float _duration;

        /// <summary>Whether StartTimer counts down from the duration (set on the scene's timer).</summary>
        public bool IsCountDown;

        public UnityAction OnCountDownComplete;

        private float _counter;
        private bool _isActive;

        public bool IsActive { get { return _isActive; } }

        /// <summary>Seconds counted up, or seconds left when counting down.</summary>
        public float Counter { get { return _counter; } }

        public void SetDuration(float duration)
        {
            _duration = duration;
        }

        public float GetCurrentTimer()
        {
            return _counter;
        }

        public void StartTimer()
        {
            if (IsCountDown)
                StartCountDown(_duration);
            else
            {
                _counter = 0f;
                StartCountUp();
            }
        }

        public void StartCountDown(float duration)
        {
            IsCountDown = true;
            _duration = duration;
            _counter = duration;
            _isActive = true;
        }

        /// <summary>Counts up from where the counter is; ResetTimer first to count from zero.</summary>
        public void StartCountUp()
        {
            IsCountDown = false;
            _isActive = true;
        }

        public void StopTimer()
        {
            _isActive = false;
        }

        public void ResumeTimer()
        {
            _isActive = true;
        }

        public void ResetTimer()
        {
            _counter = IsCountDown ? _duration : 0f;
        }

        private void Update()
        {
            if (!_isActive)
                return;

            if (!IsCountDown)
            {
                _counter += Time.deltaTime;
                return;
            }

            _counter -= Time.deltaTime;
            if (_counter <= 0f)
            {
                _counter = 0f;
                _isActive = false;
                if (OnCountDownComplete != null)
                    OnCountDownComplete();
            }
        }
    }
}
