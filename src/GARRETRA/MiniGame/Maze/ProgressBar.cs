using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// Bar filled by the share of goals reached.
    /// </summary>
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField]
        private Image _fill;

        private void OnDestroy()
        {
            _fill = null;
        }

        /// <summary>Progress from 0 to 1.</summary>
        public void UpdateProgress(float progress)
        {
            _fill.fillAmount = progress;
        }
    }
}
