/*
 * Holds a comic's id with lock and found flags and serves as the comic entry of an
 * EpisodeProgress. The two flags are independent, with no rule tying them, and the parameterless
 * constructor leaves the id null and both flags false.
 */
using UnityEngine;

namespace GARRETRA.Data.PlayerProgress
{
    [System.Serializable]
    public class ComicProgress
    {
        [SerializeField] private string _mongoId;
        [SerializeField] private bool _isLock;
        [SerializeField] private bool _isFound;

        public ComicProgress()
        {
            
        }

        public ComicProgress(string mongoId, bool isLock, bool isFound)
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
