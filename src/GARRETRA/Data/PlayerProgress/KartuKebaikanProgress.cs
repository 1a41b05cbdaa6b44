/*
 * Holds the kartu kebaikan entry of an EpisodeProgress as an id and a lock flag. The parameterless
 * constructor leaves the id null and the entry unlocked, and both fields can be set later.
 */
using UnityEngine;

namespace GARRETRA.Data.PlayerProgress
{
    [System.Serializable]
    public class KartuKebaikanProgress
    {
        [SerializeField] private string _mongoId;
        [SerializeField] private bool _isLock;

        public KartuKebaikanProgress()
        {
            
        }

        public KartuKebaikanProgress(string mongoId, bool isLock)
        {
            _mongoId = mongoId;
            _isLock = isLock;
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
    }
}
