using UnityEngine;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// Scoring of the cooking and feeding games: every finished food goal earns FoodItemSuccessScore,
    /// and the manager may add BonusTimeScore for each second left. The stars come from the score's
    /// share of MaxScore.
    /// </summary>
    public class MasakScoringSystem : BaseScoringSystem
    {
        [SerializeField]
        private float _maxScore = 10000f;
        [SerializeField]
        private float _foodItemSuccessScore = 500f;
        [SerializeField]
        private float _bonusTimeScore = 50f;

        private float _score;

        public float MaxScore { get { return _maxScore; } set { _maxScore = value; } }
        public float FoodItemSuccessScore { get { return _foodItemSuccessScore; } set { _foodItemSuccessScore = value; } }
        public float BonusTimeScore { get { return _bonusTimeScore; } set { _bonusTimeScore = value; } }
        public float Score { get { return _score; } }

        public void AddScore(float score)
        {
            _score += score;
        }

        public override int GetResultScore()
        {
            return Mathf.RoundToInt(_score);
        }

        public override int GetStar()
        {
            return _starConverter.CalculateStarUseMaxValue((int)_maxScore, GetResultScore());
        }
    }
}
