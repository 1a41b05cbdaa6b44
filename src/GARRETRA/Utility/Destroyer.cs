using UnityEngine;

namespace GARRETRA.Utility
{
    /// <summary>
    /// Destroys its object once it has been enabled for Duration seconds.
    /// </summary>
    public class Destroyer : MonoBehaviour
    {
        [SerializeField]
        private float _duration;

        private float _elapsed;

        public float Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        private void OnEnable()
        {
            _elapsed = 0;
        }

        private void Update()
        {
            _elapsed += Time.deltaTime;
            if (_elapsed >= _duration)
            {
                Destroy(gameObject);
            }
        }
    }
}
