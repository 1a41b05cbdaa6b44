namespace GARRETRA.MiniGame
{
    /// <summary>
    /// Quiz scoring: a question answered at the first try earns one point per wrong option, and each
    /// wrong try before the right answer costs one of them. Example: 4 options give 3, 2, 1 or 0.
    /// </summary>
    public class TebakGambarScoringSystem : BaseScoringSystem
    {
        private int _pointPerQuestion;

        public int Score { get; private set; }

        public int MaxScore { get; private set; }

        public void SetMaxScore(int questionCount, int answerCount)
        {
            _pointPerQuestion = answerCount - 1;
            MaxScore = questionCount * _pointPerQuestion;
        }

        public void CorrectMove(int wrongChoiceCount)
        {
            Score += _pointPerQuestion - wrongChoiceCount;
        }

        public override int GetResultScore()
        {
            return Score;
        }

        public override int GetStar()
        {
            return _starConverter.CalculateStarUseMaxValue(MaxScore, Score);
        }
    }
}
