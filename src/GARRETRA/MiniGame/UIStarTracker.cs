using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// Progress bar of a round with its three stars, each lit once the progress reaches its threshold.
    /// </summary>
    public class UIStarTracker : MonoBehaviour
    {
        [SerializeField]
        private Slider _slider;
        /// <summary>Lit images of the first, second and third star.</summary>
        [SerializeField]
        private GameObject[] _stars;

        private float[] _thresholds;

        private void OnDestroy()
        {
            _slider = null;
            _stars = null;
        }

        public void InitView(BaseScoringSystem scoringSystem)
        {
            ScoreToStarConverter converter = scoringSystem.StarConverter;
            _thresholds = new float[] { converter.OneStarThresholder, converter.TwoStarThresholder, converter.ThreeStarThresholder };
            UpdateSlider(0f);
        }

        /// <summary>Progress from 0 to 1.</summary>
        public void UpdateSlider(float value)
        {
            _slider.value = value;
            for (int i = 0; i < _stars.Length; i++)
            {
                _stars[i].SetActive(value >= _thresholds[i]);
            }
        }
    }
}
