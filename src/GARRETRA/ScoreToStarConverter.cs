/*
 * Turns a score into 0 to 3 stars by comparing a ratio against three inspector-set thresholds.
 */
using System;
using UnityEngine;

namespace GARRETRA
{
    [Serializable]
    public class ScoreToStarConverter
    {

        [SerializeField]
        [Header("Value In Decimal of Percentage")]
        private float _oneStarThresholder;

        [SerializeField]
        private float _twoStarThresholder;

        [SerializeField]
        private float _threeStarThresholder;

        public float OneStarThresholder { get { return _oneStarThresholder; } set { _oneStarThresholder = value; } }
        public float TwoStarThresholder { get { return _twoStarThresholder; } set { _twoStarThresholder = value; } }
        public float ThreeStarThresholder { get { return _threeStarThresholder; } set { _threeStarThresholder = value; } }

        /// <summary>
        /// Lower ratios earn more stars, and the checks run from three stars down. With thresholds
        /// 1.0, 1.5 and 2.0, a value of 12 against minValue 10 gives 1.2, which earns 2 stars. A
        /// minValue of 0 gives infinity or NaN, and both end at 0 stars.
        /// </summary>
        public int CalculateStarUseMinValue(int minValue, int value)
        {
            float ratio = value / (float)minValue;
            if (ratio <= _threeStarThresholder)
            {
                return 3;
            }
            else if (ratio <= _twoStarThresholder)
            {
                return 2;
            }
            else if (ratio <= _oneStarThresholder)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Higher ratios earn more stars. With thresholds 0.3, 0.6 and 0.9, a value of 15 against
        /// maxValue 20 gives 0.75, which earns 2 stars. A maxValue of 0 gives infinity for a
        /// positive value, which earns 3 stars, and NaN for 0, which earns 0.
        /// </summary>
        public int CalculateStarUseMaxValue(int maxValue, int value)
        {
            float ratio = value / (float)maxValue;
            if (ratio >= _threeStarThresholder)
            {
                return 3;
            }
            else if (ratio >= _twoStarThresholder)
            {
                return 2;
            }
            else if (ratio >= _oneStarThresholder)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
