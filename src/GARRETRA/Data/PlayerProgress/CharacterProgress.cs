/*
 * Holds a character's id and lock flag for an episode's found characters. It has a parameterless
 * constructor and settable properties, so the fields can also be filled after creation.
 */
using UnityEngine;

namespace GARRETRA.Data.PlayerProgress
{
    [System.Serializable]
    public class CharacterProgress
    {
        [SerializeField] private string _mongoId;
        [SerializeField] private bool _isLock;

        public CharacterProgress()
        {
            
        }

        public CharacterProgress(string mongoId, bool isLock)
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
