using GARRETRA.Utility;
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// How objects scale with height in a scene: at ZoomThreshold they get the largest multiplier,
    /// and each unit higher takes ScaleSpeed off it, kept inside ScaleRangeMultiplier.
    /// </summary>
    [System.Serializable]
    public class ZoomSetting
    {
        [SerializeField]
        private RangeValueFloat _scaleRangeMultiplier = new RangeValueFloat(1f, 1f);
        [SerializeField]
        private float _scaleSpeed;
        [SerializeField]
        private float _zoomThreshold;

        public RangeValueFloat ScaleRangeMultiplier
        {
            get { return _scaleRangeMultiplier; }
        }

        public float ScaleSpeed
        {
            get { return _scaleSpeed; }
        }

        public float ZoomThreshold
        {
            get { return _zoomThreshold; }
        }
    }
}
