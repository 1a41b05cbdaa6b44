/*
 * Holds a trivium entry's id with lock and found flags as the trivium entry of an EpisodeProgress,
 * which can replace the whole object through SetTriviumProgress. The parameterless constructor
 * leaves the id null and both flags false.
 */
using UnityEngine;

namespace GARRETRA.Data.PlayerProgress
{
    [System.Serializable]
    public class TriviumProgress
    {
        [SerializeField] private string _mongoId;
        [SerializeField] private bool _isLock;
        [SerializeField] private bool _isFound;

        public TriviumProgress()
        {
            
        }

        public TriviumProgress(string mongoId, bool isLock, bool isFound)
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
