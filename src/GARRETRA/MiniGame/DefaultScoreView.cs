/*
 * Holds a public Score and writes it into a UI Text only when UpdateView is called, so setting
 * Score alone shows nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame
{
    /// <summary>Shows a score as a number.</summary>
    public class DefaultScoreView : MonoBehaviour
    {
        [SerializeField]
        private Text _scoreText;

        public int Score;

        public void UpdateView()
        {
            _scoreText.text = Score.ToString();
        }
    }
}
