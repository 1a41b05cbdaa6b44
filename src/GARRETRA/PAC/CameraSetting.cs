using GARRETRA.Utility;
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// The part of a scene the camera may show: CameraMoveBound is the left and right edge,
    /// CameraHeightBound the bottom and top.
    /// </summary>
    [System.Serializable]
    public class CameraSetting
    {
        [SerializeField]
        private RangeValueFloat _cameraMoveBound = new RangeValueFloat(0, 0);
        [SerializeField]
        private RangeValueFloat _cameraHeightBound = new RangeValueFloat(0, 0);

        public RangeValueFloat CameraMoveBound
        {
            get { return _cameraMoveBound; }
        }

        public RangeValueFloat CameraHeightBound
        {
            get { return _cameraHeightBound; }
        }
    }
}
