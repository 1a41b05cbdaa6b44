/*
 * Holds an encyclopedia entry's id with lock and found flags inside an EpisodeProgress, which
 * looks entries up by MongoId. The parameterless constructor leaves the id null and both flags
 * false, so fill them through the setters.
 */
using UnityEngine;

namespace GARRETRA.Data.PlayerProgress
{
    [System.Serializable]
    public class IslamicEncyclopediapProgress
    {
        [SerializeField] private string _mongoId;
        [SerializeField] private bool _isLock;
        [SerializeField] private bool _isFound;

        public IslamicEncyclopediapProgress()
        {
            
        }

        public IslamicEncyclopediapProgress(string mongoId, bool isLock, bool isFound)
        {
            _mongoId = mongoId;
            _isLock = isLock;
            _isFound = isFound;
        }

        public string MongoId
        {
            get => _mongoId;
            set => _mongoId = value;
        }

        public bool IsLock
        {
            get => _isLock;
            set => _isLock = value;
        }

        public bool IsFound
        {
            get => _isFound;
            set => _isFound = value;
        }
    }
}
