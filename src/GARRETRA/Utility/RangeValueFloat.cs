using System;

namespace GARRETRA.Utility
{
    /// <summary>A range of values set in the inspector.</summary>
    [Serializable]
    public class RangeValueFloat
    {
        public float Min;
        public float Max;

        public RangeValueFloat() { }

        public RangeValueFloat(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }
}
