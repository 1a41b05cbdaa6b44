/*
 * Serializable record linking an id and scene name to the 3D object shown for an image target,
 * plus the ImageTargetBehaviour assigned at runtime when tracking finds that target.
 */
using UnityEngine;
using Vuforia;

namespace GARRETRA
{
    [System.Serializable]
    public class TargetData
    {
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _sceneName;
        [SerializeField]
        private TrackableObject _trackbleObject;
        /// <summary>
        /// Not serialized; TrackableEventHandler sets it on tracking found, and ScanController
        /// reads its size and transform to place the capture corners.
        /// </summary>
        private ImageTargetBehaviour _imageTarget;

        public string Id
        {
            get { return _id; }
        }

        public string SceneName
        {
            get { return _sceneName; }
        }

        public TrackableObject TrackableObject
        {
            get { return _trackbleObject; }
        }

        public ImageTargetBehaviour ImageTarget
        {
            get { return _imageTarget; }
            set { _imageTarget = value; }
        }
    }
}
