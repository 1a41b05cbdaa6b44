using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// Turns a tap on the scene into play: a tap on an interaction object interacts with it, a tap
    /// on a decoration plays it, and a tap elsewhere marks the spot and walks the player there.
    /// Disabled while a dialog or popup holds the player.
    /// </summary>
    public class PlayerInteractionHandler : Singleton<PlayerInteractionHandler>
    {
        [SerializeField]
        private Camera _camera;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _camera = null;
        }

        private void Update()
        {
            if (!Input.GetMouseButtonDown(0))
                return;

            Camera cam = _camera != null ? _camera : Camera.main;
            Vector3 tapPosition = cam.ScreenToWorldPoint(Input.mousePosition);
            tapPosition.z = 0;

            Collider2D hit = Physics2D.OverlapPoint(tapPosition);
            if (hit != null)
            {
                TwoWayInteractionObject interactionObject = hit.GetComponentInParent<TwoWayInteractionObject>();
                if (interactionObject != null)
                {
                    interactionObject.Interact();
                    return;
                }

                DecorationObjectHandler decoration = hit.GetComponentInParent<DecorationObjectHandler>();
                if (decoration != null)
                {
                    decoration.Play();
                    return;
                }
            }

            ClickMark.Instance.ShowMark(tapPosition);
            PlayerController.Instance.SetClickedTarget(null);
            PlayerController.Instance.FindingPath(tapPosition);
        }
    }
}
