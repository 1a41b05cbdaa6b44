/*
 * A singleton that shows a marker where the player tapped. ShowMark turns the marker off and on
 * again so its OnEnable runs anew, and sets its depth from the tap height.
 */
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.PAC
{
    [Prefab("P&C/Click Mark")]
    public class ClickMark : Singleton<ClickMark>
    {
        [SerializeField]
        private GameObject _renderer;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _renderer = null;
        }

        public void ShowMark(Vector3 tapPosition)
        {
            _renderer.SetActive(false);
            // z is tap y minus the top height bound, capped at 0: with top 10, a tap at y 4 gets z
            // -6 and one at y 12 gets 0.
            tapPosition.z = Mathf.Clamp(tapPosition.y - GameManager.Instance.CameraSetting.CameraHeightBound.Max, float.NegativeInfinity, 0);
            _renderer.transform.position = tapPosition;
            _renderer.SetActive(true);
        }

        public void HiddenMark()
        {
            _renderer.SetActive(false);
        }
    }
}
