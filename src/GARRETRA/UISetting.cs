/*
 * Shows the saved auto-dialog setting and reports only the child's own toggle changes through
 * OnAutoDialogChanged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>The settings popup: the auto-dialog switch.</summary>
    public class UISetting : UIPopup
    {
        [SerializeField]
        private Toggle _autoDialogToggle;

        public UnityAction<bool> OnAutoDialogChanged;

        private void Awake()
        {
            // The listener reads the field each time the toggle changes, so clearing it silences a
            // set made from code.
            _autoDialogToggle.onValueChanged.AddListener((isOn) =>
            {
                if (OnAutoDialogChanged != null)
                    OnAutoDialogChanged(isOn);
            });
        }

        public void OpenSettingPanel(bool isAutoDialogOn)
        {
            // Shows the saved value without reporting it as a change.
            UnityAction<bool> onChanged = OnAutoDialogChanged;
            OnAutoDialogChanged = null;
            _autoDialogToggle.isOn = isAutoDialogOn;
            // Restored right after, so a handler set before opening still hears later taps.
            OnAutoDialogChanged = onChanged;

            Open();
        }
    }
}
