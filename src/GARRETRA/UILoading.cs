/*
 * Shows loading progress from 0 to 1 on an optional fill bar and a rounded percentage label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>The loading screen's progress bar and percentage.</summary>
    public class UILoading : MonoBehaviour
    {
        [SerializeField]
        private Image _progressBar;

        [SerializeField]
        private Text _progressText;

        public void UpdateView(float progress)
        {
            // Clamped first, so 1.2 shows a full bar and 100%, and 0.456 shows 46%.
            progress = Mathf.Clamp01(progress);
            if (_progressBar != null)
                _progressBar.fillAmount = progress;
            if (_progressText != null)
                _progressText.text = Mathf.RoundToInt(progress * 100f) + "%";
        }
    }
}
