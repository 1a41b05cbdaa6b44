/*
 * Gives every button click the select sound before its own action, and resets scroll views to
 * their top. It also builds the UIInfo, UIConfirm and UISelamatMeriah popups: each is made by
 * loading its prefab, parenting it under a holder, initialising it, hooking its callbacks and
 * opening it with a message.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA.Utility
{
    /// <summary>
    /// Shared UI helpers: button actions with the select sound, and the general popups made from their
    /// prefabs under Resources/UI.
    /// </summary>
    public static class UIUtility
    {
        /// <summary>
        /// Paths are relative to a Resources folder and leave out the file extension, as
        /// Resources.Load requires.
        /// </summary>
        private const string UIInfoPath = "UI/UI Info";
        private const string UIConfirmPath = "UI/UI Confirm";
        private const string UISelamatMeriahPath = "UI/UI Selamat Meriah";

        /// <summary>The action with the select sound before it.</summary>
        public static UnityAction GenerateButtonAction(UnityAction action)
        {
            // The returned delegate captures action, so a null action only shows up when the
            // button is clicked.
            return () =>
            {
                AudioManager.Instance.PlaySFX("select");
                action();
            };
        }

        /// <summary>Replaces what the button does.</summary>
        public static void SetButtonAction(this Button button, UnityAction action)
        {
            // Clearing first makes repeated calls replace the action instead of stacking it;
            // RemoveAllListeners leaves listeners assigned in the inspector in place.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(GenerateButtonAction(action));
        }

        public static void ResetScroll(ScrollRect scrollRect)
        {
            scrollRect.StopMovement();
            // (0, 1) is the top-left of the content; StopMovement first cancels any inertia that
            // would move it on.
            scrollRect.normalizedPosition = new Vector2(0f, 1f);
        }

        public static UIInfo ShowInfoPopup(Transform holder, string message, UnityAction onClosed = null)
        {
            UIInfo popup = Object.Instantiate(Resources.Load<UIInfo>(UIInfoPath));
            // Passing false keeps the prefab's local layout under the holder instead of its world
            // position.
            popup.transform.SetParent(holder, false);
            popup.Init();
            popup.OnClosed = onClosed;
            popup.Open(message);
            return popup;
        }

        public static UISelamatMeriah ShowSelamatMeriahPopup(Transform holder, string message, UnityAction onClosed = null)
        {
            UISelamatMeriah popup = Object.Instantiate(Resources.Load<UISelamatMeriah>(UISelamatMeriahPath));
            popup.transform.SetParent(holder, false);
            popup.Init();
            popup.OnClosed = onClosed;
            popup.Open(message);
            return popup;
        }

        public static UIConfirm ShowUIConfirmPopup(Transform holder, string message, UnityAction onYes, UnityAction onClosed = null)
        {
            UIConfirm popup = Object.Instantiate(Resources.Load<UIConfirm>(UIConfirmPath));
            popup.transform.SetParent(holder, false);
            popup.Init();
            popup.SetYesButtonAction(onYes);
            popup.OnClosed = onClosed;
            popup.Open(message);
            return popup;
        }
    }
}
