using GARRETRA.Utility;
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// The area the camera of an episode scene may show: horizontal move bound and height bound.
    /// </summary>
    [System.Serializable]
    public class CameraSetting
    {
        [SerializeField] private RangeValueFloat _cameraMoveBound = new RangeValueFloat(0f, 0f);
        [SerializeField] private RangeValueFloat _cameraHeightBound = new RangeValueFloat(0f, 0f);

        public RangeValueFloat CameraMoveBound { get { return _cameraMoveBound; } }
        public RangeValueFloat CameraHeightBound { get { return _cameraHeightBound; } }
    }
}
