/*
 * Holds one mini game's id and the stars earned for it in an episode. EpisodeProgress counts the
 * game as an achievement once EpisodeStar reaches Constants.MaxStarMiniGame.
 */
using UnityEngine;

namespace GARRETRA.Data.PlayerProgress
{
    [System.Serializable]
    public class MiniGameProgress
    {
        [SerializeField] private string _mongoId;

        [SerializeField] private int _episodeStar;

        public MiniGameProgress()
        {
            
        }

        public MiniGameProgress(string mongoId, int episodeStar)
        {
            _mongoId = mongoId;
            _episodeStar = episodeStar;
        }

        public string MongoId
        {
            get => _mongoId;
            set => _mongoId = value;
        }

        public int EpisodeStar
        {
            get => _episodeStar;
            set => _episodeStar = value;
        }
    }
}
