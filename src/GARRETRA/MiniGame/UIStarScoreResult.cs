using System;
using GARRETRA.Data.PlayerProgress;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// Result panel of a round: the score and the stars earned. Continue saves the stars, to the
    /// episode's mini-game trophy when the game is played in an episode, else to the game's grinding
    /// stars, and goes back to the scene the game was opened from.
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

        private void Awake()
        {
            _continueBtn.onClick.AddListener(Continue);
        }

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

        /// <summary>
        /// The episode keeps the stars of its mini-game at the game's place in the episode's list;
        /// grinding stars add up over every play (for example 10 and 3 make 13).
        /// </summary>
        private void SaveStar(int star)
        {
            GameData gameData = GameData.Instance;
            MiniGameData miniGame = gameData.CurrentMiniGame;
            gameData.LastMiniGameStar = star;

            if (gameData.IsMiniGamePAC)
            {
                int index = Array.IndexOf(gameData.TempProgress.EpisodeData.MiniGames, miniGame.MongoId);
                PlayerDataManager.Instance.SaveMiniGameTrophy(miniGame.ArcId, miniGame.EpisodeId, index, star);
            }
            else
            {
                MiniGameGrindingProgress progress = gameData.CurrentMiniGameGrindingProgress;
                progress.GrindingStar += star;
                PlayerDataManager.Instance.SaveGrindingMiniGameStar(miniGame.MongoId, progress.GrindingStar);
            }
        }

        private void Continue()
        {
            _continueBtn.interactable = false;
            SaveStar(Star);
            if (GameData.Instance.IsMiniGamePAC)
            {
                SceneManagerExtensionMethods.GoToStory();
            }
            else
            {
                SceneManagerExtensionMethods.GoToMainPanel();
            }
        }
    }
}
