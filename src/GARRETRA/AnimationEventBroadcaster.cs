/*
 * Relays animation events: PublishEvent, when called with a string key, forwards it to
 * OnEventRaises subscribers, or does nothing without any.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    public class AnimationEventBroadcaster : MonoBehaviour
    {
        public UnityAction<string> OnEventRaises;

        #region animation.usable

        public void PublishEvent(string key)
        {
            if (OnEventRaises != null)
                OnEventRaises(key);
        }
        #endregion
    }
}
