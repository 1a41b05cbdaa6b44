using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// The driver of an episode scene: holds the scene's camera and zoom settings that the scene's
    /// objects read when they start.
    /// </summary>
    public class GameManager : Singleton<GameManager>
    {
        [SerializeField] private CameraSetting _cameraSetting = new CameraSetting();
        [SerializeField] private ZoomSetting _zoomSetting = new ZoomSetting();

        public CameraSetting CameraSetting { get { return _cameraSetting; } }
        public ZoomSetting ZoomSetting { get { return _zoomSetting; } }
    }
}
