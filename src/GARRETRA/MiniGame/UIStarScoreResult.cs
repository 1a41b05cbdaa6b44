using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// Result panel of a round: the score and the stars earned.
    /// </summary>
    public class UIStarScoreResult : MonoBehaviour
    {
        [SerializeField]
        private Text _scoreText;
        /// <summary>One lit star per star earned, in order.</summary>
        [SerializeField]
        private GameObject[] _stars;
        [SerializeField]
        private Button _continueBtn;

        public int Score { get; private set; }
        public int Star { get; private set; }

        private void OnDestroy()
        {
            _scoreText = null;
            _stars = null;
            _continueBtn = null;
        }

        public void Open(int score, int star)
        {
            Score = score;
            Star = star;
            _scoreText.text = score.ToString();
            for (int i = 0; i < _stars.Length; i++)
            {
                _stars[i].SetActive(i < star);
            }
        }
    }
}
