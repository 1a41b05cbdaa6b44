/*
 * Passes the Vuforia tracking state of the image target it sits on to ScanController. Detected,
 * tracked and extended-tracked statuses count as found, and every other status counts as lost.
 * Found looks up TargetData by this GameObject's name through ColoringARManager, attaches this
 * ImageTargetBehaviour and makes the data the controller's active target. Lost hides the target's
 * model and releases it from the controller. Both paths do nothing while the loading panel is up.
 */
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

namespace GARRETRA.ColoringAR
{
    public class TrackableEventHandler : MonoBehaviour, ITrackableEventHandler
    {
        [SerializeField]
        private SimpleCloudHandler _cloudRecoHandler;
        private TrackableBehaviour mTrackableBehaviour;
        private ScanController controller;
        public string OfflineTargetName;

        [SerializeField]
        private TargetData _foundTarget;

        void Start()
        {
            // Uses the first ScanController in the scene; the found and lost paths fail if none
            // exists.
            controller = FindObjectOfType<ScanController>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }

            // Each handler requests continuous autofocus and logs whether the camera accepted it.
            bool isSuccess = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
            Debug.LogFormat("Auto Focus Available : {0}", isSuccess);

            // The GameObject name is the lookup key into ColoringARManager and is set in Start,
            // before any tracking event.
            OfflineTargetName = gameObject.name;
        }

        private void OnDestroy()
        {
            _cloudRecoHandler = null;
            mTrackableBehaviour = null;
            controller = null;
            _foundTarget = null;
        }

        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }

        private void OnTrackingFound()
        {
            if (Singleton<UIGeneral>.Instance.Loading.IsLoading)
                return;

            Debug.LogFormat("OnTrackingFound : {0}", OfflineTargetName);

            // A failed lookup stores null, so a later lost event skips hiding and releasing.
            _foundTarget = Singleton<ColoringARManager>.Instance.GetTargetData(OfflineTargetName);
            if (_foundTarget != null)
            {
                // ScanController reads this behaviour's size and transform to project the capture
                // corners.
                _foundTarget.ImageTarget = transform.GetComponent<ImageTargetBehaviour>();
                controller.SetActiveObject(_foundTarget);
            }
        }

        private void OnTrackingLost()
        {
            if (Singleton<UIGeneral>.Instance.Loading.IsLoading)
                return;

            Debug.LogFormat("OnTrackingLost");
            if (_foundTarget != null)
            {
                if (_foundTarget.TrackableObject != null)
                {
                    _foundTarget.TrackableObject.gameObject.SetActive(false);
                }


                // The controller clears its target only if this data is still the active one.
                controller.ReleaseObject(_foundTarget);
            }
        }

    }
}
