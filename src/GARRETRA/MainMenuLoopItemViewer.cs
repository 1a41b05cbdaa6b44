/*
 * Styles the LoopItemSlider slots every frame by their distance from its center, and plays a
 * select sound on item changes not made by the next/prev buttons. Awake replaces both slider
 * callbacks with this viewer's handlers.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;

namespace GARRETRA
{
    public class MainMenuLoopItemViewer : MonoBehaviour
    {
        [SerializeField]
        private LoopItemSlider _loopSlider = null;
        [SerializeField]
        private RangeValueFloat _scale = null;

        private void Awake()
        {
            _loopSlider.OnViewUpdate = UpdateView;
            _loopSlider.OnItemChanged = OnItemChanged;
        }

        private void OnDestroy()
        {
            _loopSlider = null;
            _scale = null;
        }

        private void UpdateView()
        {
            for (int a = 0; a < _loopSlider.ViewSlots.Length; a++)
            {
                float distanceToCenter = Mathf.Abs(this._loopSlider.CenterPositionX - _loopSlider.ViewSlots[a].transform.position.x);
                // t is the distance in slot spacings, clamped: the centered slot (t 0) gets
                // _scale.Max, and a slot one spacing away or more gets _scale.Min. Only a slot
                // within a tenth of a spacing is clickable and shows its Splash child.
                float t = Mathf.Clamp01(distanceToCenter / _loopSlider.WidthInWorldPosition);

                _loopSlider.ViewSlots[a].localScale = Vector3.one * Mathf.Lerp(_scale.Max, _scale.Min, t);

                _loopSlider.ViewSlots[a].GetComponent<Button>().interactable = (t < 0.1f);

                var splash = _loopSlider.ViewSlots[a].Find("Splash");
                if (splash != null)
                    splash.gameObject.SetActive(t < 0.1f);
            }
        }

        private void OnItemChanged(bool isActionFromButton)
        {
            if(!isActionFromButton)
                Singleton<AudioManager>.Instance.PlaySFX("select", false);
        }
    }
}
