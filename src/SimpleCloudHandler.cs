using UnityEngine;
using Vuforia;

public class SimpleCloudHandler : MonoBehaviour, ICloudRecoEventHandler
{
    /// <summary>
    /// can be set in the Unity inspector to reference a ImageTargetBehaviour that is used for augmentations of new cloud reco results.
    /// </summary>
    public ImageTargetBehaviour ImageTargetTemplate;

    /// <summary>
    /// the cloud recognition behaviour this handler registers with
    /// </summary>
    public CloudRecoBehaviour mCloudRecoBehaviour;

    /// <summary>
    /// describes if Cloud reco is searching for a target at the moment or not
    /// </summary>
    private bool mIsScanning;

    /// <summary>
    /// stores the latest target metadata
    /// </summary>
    public string TargetMetadata = string.Empty;

    // Use this for initialization
    void Start()
    {
        // Falls back to a CloudRecoBehaviour on the same GameObject. If none is found, no events
        // are registered and this handler stays silent.
        if (this.mCloudRecoBehaviour == null)
        {
            this.mCloudRecoBehaviour = GetComponent<CloudRecoBehaviour>();
        }

        if (this.mCloudRecoBehaviour)
        {
            this.mCloudRecoBehaviour.RegisterEventHandler(this);
        }
    }

    private void OnDestroy()
    {
        this.ImageTargetTemplate = null;
        this.mCloudRecoBehaviour = null;
    }

    #region ICloudRecoEventHandler implementation
    /// <summary>
    /// called when TargetFinder has been initialized successfully
    /// </summary>
    public void OnInitialized()
    {
        Debug.Log("Cloud Reco initialized");
    }

    /// <summary>
    /// called when TargetFinder has failed to to initialize
    /// </summary>
    public void OnInitError(TargetFinder.InitState initError)
    {
        Debug.Log("Cloud Reco init error " + initError.ToString());
    }

    /// <summary>
    /// called when TargetFinder has encountered an error
    /// while searching for new targets
    /// </summary>
    public void OnUpdateError(TargetFinder.UpdateState updateError)
    {
        Debug.Log("Cloud Reco update error " + updateError.ToString());

        // Any update error is treated as a long idle period. The camera stops first, then the
        // popup appears, and confirming it leaves for the main menu.
        CameraDevice.Instance.Stop();

        // Uses whichever Canvas is found first in the scene as the popup's parent.
        Transform canvas = FindObjectOfType<Canvas>().transform;
        GARRETRA.Utility.UIUtility.ShowInfoPopup(canvas, "Kamera sudah tidak digunakan dalam waktu yang cukup lama. Untuk menghemat energi, kamera dinonaktifkan dan mode AR diakhiri.", delegate()
        {
            GARRETRA.UIGeneral.Instance.Loading.LoadScene("MainMenu", true);
        });
    }

    /// <summary>
    /// when state changed
    /// </summary>
    public void OnStateChanged(bool scanning)
    {
        this.mIsScanning = scanning;
        if (scanning)
        {
            // clear all known trackables
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            // Each new scan drops previously tracked targets, so only the latest cloud result is
            // augmented.
            tracker.TargetFinder.ClearTrackables(false);
        }
    }

    /// <summary>
    /// new search result
    /// </summary>
    public void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult)
    {
        // The metadata is kept as the tag that other code can match against ObjectMetadata.
        this.TargetMetadata = targetSearchResult.MetaData;
        // Disable cloud reco until reset
        this.mCloudRecoBehaviour.CloudRecoEnabled = false;

        // This code demonstrates how to reuse image target templates, to augment new targets found
        // with cloud reco
        // The template can be set up in the editor with Behaviours and GameObjects that should be reused
        // Create the new Image Target
        if (this.ImageTargetTemplate)
        {
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            // Tracking starts on a copy of the template GameObject, so the template itself stays
            // reusable for later results.
            ImageTargetBehaviour imageTargetCopy = (ImageTargetBehaviour)tracker.TargetFinder.EnableTracking(targetSearchResult, this.ImageTargetTemplate.gameObject);
        }
    }
    #endregion

    /// <summary>
    /// reset the cloud reco
    /// </summary>
    public void RestartTargetFinder()
    {
        //re-enable cloud reco after reset
        if (this.mCloudRecoBehaviour != null)
        {
            this.mCloudRecoBehaviour.CloudRecoEnabled = true;
        }
    }
}
