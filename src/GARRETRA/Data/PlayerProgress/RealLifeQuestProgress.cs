/*
 * Holds one real life quest: its id, arc and episode ids, task text and a status. Only the status
 * can change after construction, through SetStatus, which EpisodeProgress calls when the same
 * quest id is reported again.
 */
using UnityEngine;

namespace GARRETRA.Data.PlayerProgress
{
    [System.Serializable]
    public class RealLifeQuestProgress
    {
        [SerializeField] private string _mongoId;
        [SerializeField] private string _arcId;
        [SerializeField] private string _episodeId;
        [SerializeField] private string _task;
        [SerializeField] private RealLifeQuestStatus _status;

        public RealLifeQuestProgress(string mongoId, string arcId, string episodeId, string task, RealLifeQuestStatus status)
        {
            _mongoId = mongoId;
            _arcId = arcId;
            _episodeId = episodeId;
            _task = task;
            _status = status;
        }

        public string MongoId => _mongoId;

        public string ArcId => _arcId;

        public string EpisodeId => _episodeId;

        public string Task => _task;

        public RealLifeQuestStatus Status => _status;

        /// <summary>
        /// Order matters because EpisodeProgress casts an int to this enum: 0 gives Inactive, 1
        /// Active and 2 Completed. Only Completed counts as an achievement.
        /// </summary>
        public enum RealLifeQuestStatus
        {
            Inactive,
            Active,
            Completed
        }

        public void SetStatus(RealLifeQuestStatus status)
        {
            _status = status;
        }
    }
}
