/*
 * Inspector data for a door: its two-way interaction object, a lock flag and two block names
 * chosen through the BlockName attribute. Save writes the lock as 1 or 0 under a key built from
 * the scene name and the door object's name, then lets the door object save itself. Load loads the
 * door object first, then the lock.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    [System.Serializable]
    public class Door : IPlayerPrefable
    {
        [SerializeField]
        private TwoWayInteractionObject _doorObject;
        [SerializeField]
        private bool _lock;
        [SerializeField]
        [BlockName]
        private string _successBlockId = string.Empty;
        [SerializeField]
        [BlockName]
        private string _hintLockBlockId = string.Empty;

        public TwoWayInteractionObject DoorObject
        {
            get { return _doorObject; }
            set { _doorObject = value; }
        }

        public string SuccessBlockId
        {
            get { return _successBlockId; }
            set { _successBlockId = value; }
        }

        public string HintBlockId
        {
            get { return _hintLockBlockId; }
            set { _hintLockBlockId = value; }
        }

        public bool Lock
        {
            get { return _lock; }
            set { _lock = value; }
        }

        public void Save(bool directSave)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.DoorLock(SceneManager.GetActiveScene().name,_doorObject.gameObject.name),_lock ? 1 : 0);
            _doorObject.Save(directSave);
            if (directSave)
            {
                PlayerPrefs.Save();
            }
        }

        public void Load()
        {
            _doorObject.Load();
            // A missing key falls back to the current _lock, so the inspector value holds until
            // something is saved.
            _lock = PlayerPrefs.GetInt(PlayerPrefsKey.DoorLock(SceneManager.GetActiveScene().name,_doorObject.gameObject.name),_lock? 1 : 0) == 1;
        }
    }
}
