using UnityEngine;
using Vuforia;

namespace GARRETRA.AR
{
    /// <summary>
    /// Sits on each card's image target, whose object is named after the card's MetaData. A card coming
    /// into view goes to ObjectAppearanceHandler.AppearTarget, and a card that goes out of view to
    /// HideObjects.
    /// </summary>
    public class CardTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
    {
        private ObjectAppearanceHandler handler;

        void Start()
        {
            handler = FindObjectOfType<ObjectAppearanceHandler>();
            TrackableBehaviour trackable = GetComponent<TrackableBehaviour>();
            if (trackable)
            {
                trackable.RegisterTrackableEventHandler(this);
            }
        }

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            // A change between found states (tracked to extended) is not a new scan.
            if (IsFound(newStatus))
            {
                if (!IsFound(previousStatus))
                {
                    handler.AppearTarget(gameObject);
                }
            }
            else if (IsFound(previousStatus))
            {
                handler.HideObjects();
            }
        }

        private static bool IsFound(TrackableBehaviour.Status status)
        {
            return status == TrackableBehaviour.Status.DETECTED ||
                status == TrackableBehaviour.Status.TRACKED ||
                status == TrackableBehaviour.Status.EXTENDED_TRACKED;
        }
    }
}
