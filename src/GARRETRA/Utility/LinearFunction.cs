/*
 * Evaluates a straight line whose slope and offset are serialized, so they are tuned in the
 * inspector and read only through GetY.
 */
using UnityEngine;

namespace GARRETRA.Utility
{
    /// <summary>
    /// y = gradient * x + constant, set in the inspector.
    /// </summary>
    [System.Serializable]
    public class LinearFunction
    {
        [SerializeField]
        private float _gradient;
        [SerializeField]
        private float _constant;

        public LinearFunction() { }

        public LinearFunction(float gradient, float constant)
        {
            _gradient = gradient;
            _constant = constant;
        }

        /// <summary>
        /// With gradient 2 and constant 1, GetY(3) = 2 * 3 + 1 = 7.
        /// </summary>
        public float GetY(float x)
        {
            return _gradient * x + _constant;
        }
    }
}
