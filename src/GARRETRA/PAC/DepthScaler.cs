/*
 * Scales an object by its height, also in edit mode, using GameManager's zoom settings, and puts
 * the scale back to one when disabled.
 */
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.PAC
{
    [ExecuteInEditMode]
    public class DepthScaler : MonoBehaviour
    {
        private ZoomSetting _zoomSetting;
        private Vector3 _defaultScale;

        void Start()
        {
            _defaultScale = Vector3.one;
            GameManager GM = Singleton<GameManager>.Instance;
            if (GM == null)
            {
                GM = FindObjectOfType<GameManager>();
            }
            _zoomSetting = GM.ZoomSetting;
        }

        void Update()
        {
            // Scale = Max + ScaleSpeed × (ZoomThreshold − y), clamped to the range: with Min 0.5,
            // Max 1, speed 0.1 and threshold 0, y 2 gives 0.8 and y −3 gives 1.
            float currentRatio =
                _zoomSetting.ScaleRangeMultiplier.Max +
                (_zoomSetting.ScaleSpeed*(_zoomSetting.ZoomThreshold - transform.position.y));
            currentRatio = Mathf.Clamp(currentRatio, _zoomSetting.ScaleRangeMultiplier.Min,
                _zoomSetting.ScaleRangeMultiplier.Max);
            // The base is Vector3.one, so any scale set on the object by hand is replaced.
            transform.localScale = _defaultScale*currentRatio;
        }

        void OnDestroy()
        {
            _zoomSetting = null;
        }

        void OnDisable()
        {
            transform.localScale = _defaultScale;
        }
    }
}
