using UnityEngine;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// Scoring of a round: the final score and the stars it earns. The star thresholds are fractions
    /// of the best result, set on the scene's scoring component.
    /// </summary>
    public abstract class BaseScoringSystem : MonoBehaviour
    {
        [SerializeField]
        protected ScoreToStarConverter _starConverter = new ScoreToStarConverter();

        public ScoreToStarConverter StarConverter { get { return _starConverter; } }

        public abstract int GetResultScore();

        public abstract int GetStar();
    }
}
