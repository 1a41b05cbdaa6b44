/*
 * Receives Vuforia cloud recognition events and turns a recognition result into a tracked image
 * target. Start registers this handler with a CloudRecoBehaviour taken from the inspector or from
 * this GameObject. On a new result, scanning is switched off and tracking is enabled using
 * _imageTargetTemplate's GameObject; the result's name and the returned behaviour are kept in
 * TargetName and ImageTarget. RestartTargetFinder turns scanning back on, and when scanning
 * restarts, known trackables are cleared.
 */
using com.kleberswf.lib.core;
using UnityEngine;
using Vuforia;

namespace GARRETRA.ColoringAR
{
    public class SimpleCloudHandler : MonoBehaviour, ICloudRecoEventHandler
    {

        [SerializeField]
        private ImageTargetBehaviour _imageTargetTemplate;
        [SerializeField]
        private CloudRecoBehaviour _mCloudRecoBehaviour;
        public string TargetName { get; set; }
        public ImageTargetBehaviour ImageTarget { get; set; }
        void Start()
        {
            // register this event handler at the cloud reco behaviour
            if (_mCloudRecoBehaviour == null)
            {
                _mCloudRecoBehaviour = GetComponent<CloudRecoBehaviour>();
            }
            // A Unity object tests false when it is missing or destroyed, so registration is
            // skipped if no behaviour was found.
            if (_mCloudRecoBehaviour)
            {
                _mCloudRecoBehaviour.RegisterEventHandler(this);
            }
        }
        private void OnDestroy()
        {
            _imageTargetTemplate = null;
            _mCloudRecoBehaviour = null;
        }

        public void OnInitialized()
        {
            Debug.Log("Cloud Reco initialized");
        }

        public void OnInitError(TargetFinder.InitState initError)
        {
            Debug.Log("Cloud Reco init error " + initError.ToString());
        }

        public void OnUpdateError(TargetFinder.UpdateState updateError)
        {
            Debug.Log("Cloud Reco update error " + updateError.ToString());
        }

        public void OnStateChanged(bool scanning)
        {
            // State changes are ignored while the loading panel is up.
            if (Singleton<UIGeneral>.Instance.Loading.IsLoading)
                return;
            Debug.Log("OnStateChanged " + scanning);
            if (scanning)
            {
                // clear all known trackables
                ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
                tracker.TargetFinder.ClearTrackables(false);
            }
        }

        // Here we handle a cloud target recognition event
        public void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult)
        {
            Debug.LogFormat("OnNewSearchResult : {0}", targetSearchResult.TargetName);
            // The name is stored before tracking is enabled, so it is available even if no
            // template is assigned.
            TargetName = targetSearchResult.TargetName;
            // stopping the scanner, so we don't get new results while
            // we are augmenting one we found already:
            _mCloudRecoBehaviour.CloudRecoEnabled = false;

            // Build augmentation based on target 
            if (_imageTargetTemplate)
            {
                // enable the new result with the same ImageTargetBehaviour:
                ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
                // The cast assumes EnableTracking returns an ImageTargetBehaviour for the
                // template's GameObject; a different type would throw here.
                ImageTarget = (ImageTargetBehaviour)tracker.TargetFinder.EnableTracking(targetSearchResult, _imageTargetTemplate.gameObject);

            }
        }

        public void RestartTargetFinder()
        {
            // Restart TargetFinder
            if (_mCloudRecoBehaviour != null)
            {
                // Re-enabling scanning triggers OnStateChanged(true), which clears previously
                // found trackables.
                _mCloudRecoBehaviour.CloudRecoEnabled = true;
            }

        }
    }
}
