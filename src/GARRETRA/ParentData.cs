/*
 * Holds a parent account record: the id, name and email, the children's player data with the
 * selected child, an array of VIP unlock flags, and a queue of unlocked season strings. Selecting
 * a child saves its index to PlayerPrefs under "ChildIndex". Each typed unlock property reads a
 * fixed slot of the flag array.
 */
using GARRETRA.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA
{
    [Serializable]
    public class ParentData
    {
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _name;
        [SerializeField]
        private bool _isPremium;

        [SerializeField]
        private PlayerData _playingChild;
        [SerializeField]
        private PlayerData[] _childs;
        [SerializeField]
        private bool[] _vipStatus;

        [SerializeField]
        private string _email;

        [SerializeField]
        private Queue<string> _unlockedSeasons = new Queue<string>();

        public ParentData()
        {

        }
        /// <summary>
        /// The childs and vipStatus arrays are kept by reference, so later changes the caller makes
        /// to them show through here; a null unlockedSeasons leaves the queue empty.
        /// </summary>
        public ParentData(string id, string name, string email, bool isPremium, PlayerData[] childs, bool[] vipStatus, string[] unlockedSeasons = null)
        {
            _id = id;
            _name = name;
            _email = email;
            _childs = childs;
            _vipStatus = vipStatus;
            if (unlockedSeasons != null)
            {
                AddUnlockSeasons(unlockedSeasons);
            }

        }

        public string Id
        {
            get
            {
                return _id;
            }
        }

        public string Email
        {
            get
            {
                return _email;
            }
        }
        public PlayerData PlayingChild
        {
            get
            {
                return _playingChild;
            }
        }

        public PlayerData[] Childs
        {
            get
            {
                return _childs;
            }
        }

        /// <summary>
        /// True if any flag is set, so {false, true, false} gives true; an empty array gives false.
        /// </summary>
        public bool IsVip
        {
            get
            {
                for (int i = 0; i < _vipStatus.Length; i++)
                {
                    if (_vipStatus[i])
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public Queue<string> UnlockedSeasons
        {
            get
            {
                return _unlockedSeasons;
            }
        }
        /// <summary>
        /// The unlock properties read fixed indices 0 to 4, so the flag array needs at least five
        /// entries, or a read throws IndexOutOfRangeException.
        /// </summary>
        public bool UnlockAllArcs
        {
            get
            {
                return _vipStatus[0];
            }
        }
        public bool UnlockAllMiniGames
        {
            get
            {
                return _vipStatus[1];
            }
        }
        public bool UnlockSomeComics
        {
            get
            {
                return _vipStatus[2];
            }
        }
        public bool UnlockSomeIslamicEncyclopedias
        {
            get
            {
                return _vipStatus[3];
            }
        }
        public bool UnlockSomeGeneralEncyclopedias
        {
            get
            {
                return _vipStatus[4];
            }
        }

        /// <summary>
        /// The index is saved before the array is touched. An out-of-range index is therefore still
        /// stored, while the exception is caught and logged and the playing child stays unchanged.
        /// </summary>
        public void SetPlayingChild(int index, PlayerData childData)
        {
            try
            {
                PlayerPrefs.SetInt("ChildIndex", index);
                PlayerPrefs.Save();
                // The entry is replaced first, so the playing child and the array slot refer to
                // the same object.
                _childs[index] = childData;
                _playingChild = _childs[index];
            }
            catch (Exception)
            {
                Debug.LogError("Out of bound index");
            }

        }
        public void SetPlayingChild(int index)
        {
            try
            {
                PlayerPrefs.SetInt("ChildIndex", index);
                PlayerPrefs.Save();
                _playingChild = _childs[index];
            }
            catch (Exception)
            {
                Debug.LogError("Out of bound index");
            }
        }
        public void UnselectPlayingChild()
        {
            _playingChild = null;
        }
        /// <summary>
        /// Appends in array order without removing duplicates, so the first season added stays at
        /// the head of the queue.
        /// </summary>
        public void AddUnlockSeasons(string[] unlockedSeasons)
        {
            for (int i = 0; i < unlockedSeasons.Length; i++)
            {
                _unlockedSeasons.Enqueue(unlockedSeasons[i]);
            }
        }

    }
}
