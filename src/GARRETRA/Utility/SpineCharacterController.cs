using Spine.Unity;
using UnityEngine;

namespace GARRETRA.Utility
{
    /// <summary>
    /// Root of a Spine character in a scene: holds its skeleton and turns it to face left or right
    /// by the sign of the skeleton's x scale (the root's scale is left to depth scaling).
    /// </summary>
    public class SpineCharacterController : MonoBehaviour
    {
        [SerializeField]
        private SkeletonAnimation _skeletonAnimation;

        public SkeletonAnimation SkeletonAnimation
        {
            get { return _skeletonAnimation; }
        }

        public bool FaceRight
        {
            get { return _skeletonAnimation.transform.localScale.x >= 0; }
            set
            {
                Transform skeleton = _skeletonAnimation.transform;
                Vector3 scale = skeleton.localScale;
                scale.x = value ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x);
                skeleton.localScale = scale;
            }
        }

        private void OnDestroy()
        {
            _skeletonAnimation = null;
        }
    }
}
