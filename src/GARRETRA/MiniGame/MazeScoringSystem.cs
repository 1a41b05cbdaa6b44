using UnityEngine;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// Scoring of a collecting round: the goals share _goalsScore, each bonus item adds
    /// _scorePerBonus, and a completed round earns _scorePerSecond for each second left. The stars
    /// come from the share of goals collected.
    /// </summary>
    public class MazeScoringSystem : BaseScoringSystem
    {
        [SerializeField]
        private int _goalsScore = 8000;
        [SerializeField]
        private int _scorePerBonus = 100;
        [SerializeField]
        private int _scorePerSecond = 50;

        private int _score;
        private int _star;

        public void CalculateResult(int goalCount, int totalGoal, int bonusCount, bool completed, int remainingTime)
        {
            _score = goalCount * _goalsScore / totalGoal + bonusCount * _scorePerBonus;
            if (completed)
            {
                _score += remainingTime * _scorePerSecond;
            }
            _star = _starConverter.CalculateStarUseMaxValue(totalGoal, goalCount);
        }

        public override int GetResultScore()
        {
            return _score;
        }

        public override int GetStar()
        {
            return _star;
        }
    }
}
