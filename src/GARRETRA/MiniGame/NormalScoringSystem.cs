using UnityEngine;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// Points added up over a round; the stars come from the score's share of MaxScore.
    /// </summary>
    public class NormalScoringSystem : BaseScoringSystem
    {
        [SerializeField]
        private int _maxScore = 10000;

        private float _score;

        public int MaxScore { get { return _maxScore; } set { _maxScore = value; } }

        public int Score { get { return (int)_score; } }

        public void AddScore(float score)
        {
            _score += score;
        }

        public override int GetResultScore()
        {
            return Score;
        }

        public override int GetStar()
        {
            return _starConverter.CalculateStarUseMaxValue(_maxScore, GetResultScore());
        }
    }
}
