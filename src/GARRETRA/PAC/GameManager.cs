using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// Scene singleton of an episode: the camera and depth-scaling settings of the scene and the
    /// equipment sprites its characters can hold.
    /// </summary>
    public class GameManager : Singleton<GameManager>
    {
        [SerializeField]
        private CameraSetting _cameraSetting = new CameraSetting();
        [SerializeField]
        private ZoomSetting _zoomSetting = new ZoomSetting();
        [SerializeField]
        private Sprite[] _equips = new Sprite[0];

        public CameraSetting CameraSetting
        {
            get { return _cameraSetting; }
        }

        public ZoomSetting ZoomSetting
        {
            get { return _zoomSetting; }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _equips = null;
        }

        /// <summary>
        /// The equipment sprite whose name is the id, or null when the scene has none by that name.
        /// </summary>
        public Sprite GetEquip(string equipId)
        {
            for (int i = 0; i < _equips.Length; i++)
            {
                if (_equips[i].name == equipId)
                {
                    return _equips[i];
                }
            }
            return null;
        }
    }
}
