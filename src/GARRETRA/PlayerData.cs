/*
 * Holds one player's profile and progress in memory: identity and account fields, energy points,
 * parent news, arc and episode progress, and date-based unlock rules. Arc progress is kept both in
 * an insertion-ordered list and in a dictionary keyed by MongoId, and AddArcs fills the two
 * together. The Get methods walk the arcs and their EpisodesDict to find nested progress by id,
 * returning null when nothing matches. Unlock checks compare _currentDate, set by the date-aware
 * constructor, against the last completed episode and the next arc date, and
 * TurnOffEpisodeDateLockingSystem disables both checks. Only EnergiKebaikan is persisted here,
 * through PlayerPrefs in Load and Save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GARRETRA.Data;
using GARRETRA.Data.PlayerProgress;

namespace GARRETRA
{
    /// <summary>
    /// Only the fields marked SerializeField are written by Unity's serializer; the plain private
    /// fields below, including the collections and dates, exist only at runtime.
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _name;
        [SerializeField] private string _token;
        [SerializeField] private string _parentIp;

        [SerializeField] private int _age;
        [SerializeField] private float _percentage;
        [SerializeField] private bool _isStoryComplete;
        [SerializeField] private bool _isPremium;

        [SerializeField] private int _energiKebaikan;

        private List<ParentNewsData> _parentNews = new List<ParentNewsData>();
        private DateTime _lastCompletingEpisodeDate;
        /// <summary>
        /// Keeps arcs in the order they were added; only the index overload of GetArcProgress reads
        /// it.
        /// </summary>
        private List<ArcProgress> _arcs = new List<ArcProgress>();
        /// <summary>
        /// Lookup by arc MongoId holding the same objects as _arcs; every search method enumerates
        /// this dictionary.
        /// </summary>
        private Dictionary<string, ArcProgress> _arcsDict = new Dictionary<string, ArcProgress>();
        private Dictionary<string, MiniGameGrindingProgress> _miniGameGrindingDict = new Dictionary<string, MiniGameGrindingProgress>();

        private bool _isLock;

        private DateTime _nextArcDate;
        /// <summary>
        /// Threshold for the DateTime.Compare result in EnablePlayLastepisode; it is 0 by default
        /// and -9999 once locking is turned off.
        /// </summary>
        private int _diffEpisodeEnabledDate;
        private int _totalNewMessages;

        private int _unreadRealLifeQuestLength;
        private Queue<string> _unreadCompletedRealLifeQuestList = new Queue<string>();
        /// <summary>
        /// Starts at -1 until a caller assigns it; nothing in this class changes it except the
        /// property setter.
        /// </summary>
        private int _unreadRealLifeQuestStartIndex = -1;
        /// <summary>
        /// _currentDate is the reference date passed to the constructor, and _currentDateLocal is
        /// the device clock at that moment. UpdateLastCompletingEpisodeDate uses the pair to
        /// advance the reference date by the local time elapsed since then.
        /// </summary>
        private DateTime _currentDate;
        private DateTime _currentDateLocal;
        /// <summary>
        /// Set by TurnOffEpisodeDateLockingSystem so that NextArcUnlockDayRemaining returns its
        /// sentinel.
        /// </summary>
        private bool _ignoreOneArcForSevenDays;

        #region Getter And Setter

        public PlayerData(string id, string name)
        {
            _id = id;
            _name = name;
        }

        public PlayerData(string id, string name, bool isLock)
        {
            _id = id;
            _name = name;
            _isLock = isLock;
        }

        /// <summary>
        /// Only this constructor sets the dates and snapshots DateTime.Now, so the date-based
        /// properties and the parameterless UpdateLastCompletingEpisodeDate rely on it. The other
        /// two constructors leave all dates at default(DateTime).
        /// </summary>
        public PlayerData(string id, string name, int energiKebaikan, DateTime lastCompletingEpisodeDate, DateTime currentDate, DateTime nextArcDate)
        {
            _id = id;
            _name = name;

            _energiKebaikan = energiKebaikan;
            _lastCompletingEpisodeDate = lastCompletingEpisodeDate;
            _currentDate = currentDate;
            _nextArcDate = nextArcDate;
            _currentDateLocal = DateTime.Now;
        }

        public DateTime CurrentDate
        {
            get { return _currentDate; }
        }

        public int TotalNewMessages
        {
            // Caps the count for display; for example, 1500 new messages is reported as 999.
            get { return Mathf.Min(_totalNewMessages, 999); }
        }

        public string Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        public bool IsRealLifeQuestActive
        {
            get
            {
                // Scans every episode of every arc on each read, through
                // CurrentActiveRealLifeQuest.
                return CurrentActiveRealLifeQuest != null;
            }
        }

        public bool IsLock
        {
            get
            {
                return _isLock;
            }
        }

        public bool IsPremium
        {
            get
            {
                return _isPremium;
            }

            set
            {
                _isPremium = value;
            }
        }

        public int UnreadRealLifeQuestStartIndex
        {
            get
            {
                return _unreadRealLifeQuestStartIndex;
            }

            set
            {
                _unreadRealLifeQuestStartIndex = value;
            }
        }

        public int UnreadRealLifeQuestLength
        {
            get
            {
                return _unreadRealLifeQuestLength;
            }

            set
            {
                _unreadRealLifeQuestLength = value;
            }
        }

        /// <summary>
        /// Returns the live list, so any change a caller makes affects this player directly.
        /// </summary>
        public List<ParentNewsData> ParentNews
        {
            get
            {
                return _parentNews;
            }
        }

        /// <summary>
        /// Live queue shared with callers, who enqueue and dequeue on it directly.
        /// </summary>
        public Queue<string> UnreadCompletedRealLifeQuestList
        {
            get
            {
                return _unreadCompletedRealLifeQuestList;
            }
        }

        public bool EnablePlayLastepisode
        {
            get
            {
                // The unlock point is midnight at the start of the day after the last completion,
                // regardless of the time of day the completion happened.
                DateTime lastCompletingEpisodeDate = _lastCompletingEpisodeDate.AddDays(1);
                DateTime newLastCompletingEpisodeDate = new DateTime(lastCompletingEpisodeDate.Year, lastCompletingEpisodeDate.Month, lastCompletingEpisodeDate.Day, 0, 0, 0);
                
                if (Settings.ActiveOneDayOneEpisode)
                {                    
                    // DateTime.Compare returns a negative, zero or positive value, so with the
                    // default threshold of 0 this is true once _currentDate reaches that midnight.
                    // Example: completing at 15:00 on day N gives 00:00 on day N+1; at 23:00 on
                    // day N the compare is negative and play is blocked. With a threshold of -9999
                    // the result is always true.
                    bool isEnabled = DateTime.Compare(_currentDate, newLastCompletingEpisodeDate) >= _diffEpisodeEnabledDate;
                    return isEnabled;
                }

                // When the one-episode-per-day setting is off, the date is never checked.
                return true;
            }         
        }

        public Dictionary<string, ArcProgress> ArcsDict
        {
            get
            {
                return _arcsDict;
            }
        }

        public Dictionary<string, MiniGameGrindingProgress> MiniGameGrindingDict
        {
            get
            {
                return _miniGameGrindingDict;
            }
        }

        public string Token
        {
            get
            {
                return _token;
            }

            set
            {
                _token = value;
            }
        }


        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        public int Age
        {
            get
            {
                return _age;
            }

            set
            {
                _age = value;
            }
        }


        public bool IsStoryComplete
        {
            get
            {
                return _isStoryComplete;
            }
            set
            {
                _isStoryComplete = value;
            }
        }

        public string ParentIp
        {
            get
            {
                return _parentIp;
            }
            set
            {
                _parentIp = value;
            }
        }

        public int EnergiKebaikan
        {
            get
            {
                return _energiKebaikan;
            }

            set
            {
                _energiKebaikan = value;
            }
        }

        public int NextArcUnlockDayRemaining
        {
            get
            {
                if (!_ignoreOneArcForSevenDays)
                {
                    // Truncates the next arc date to midnight and takes the ceiling of the
                    // remaining days. Example: a next arc on day N+2 with _currentDate at 18:00 on
                    // day N gives 1.25 days, reported as 2. Dates already passed give 0 or a
                    // negative value.
                    DateTime nextArcEnabledDate = new DateTime(_nextArcDate.Year, _nextArcDate.Month, _nextArcDate.Day, 0, 0, 0);
                    int days = (int)Mathf.Ceil((float)(nextArcEnabledDate - _currentDate).TotalDays);

                    return days;
                }

                // Sentinel returned while the arc lock is turned off.
                return -99999;

                
            }
        }
        #endregion

        /// <summary>
        /// Returns the first episode whose RealLifeQuest is Active, in dictionary enumeration
        /// order, or null if there is none. Episodes without a quest are skipped.
        /// </summary>
        public EpisodeProgress CurrentActiveRealLifeQuest
        {
            get
            {
                foreach (var arcProgress in _arcsDict)
                {
                    foreach (var episodeProgress in arcProgress.Value.EpisodesDict)
                    {
                        if (episodeProgress.Value.RealLifeQuest != null)
                        {
                            if (episodeProgress.Value.RealLifeQuest.Status == RealLifeQuestProgress.RealLifeQuestStatus.Active)
                            {
                                return episodeProgress.Value;
                            }
                        }
                    }
                }

                return null;
            }
        }

        #region Get Function
        /// <summary>
        /// Linear search through every episode of every arc; the first episode whose own lookup
        /// returns non-null wins, and the getters below follow the same nested pattern.
        /// </summary>
        public MiniGameProgress GetMiniGameProgress(string id)
        {           
            foreach(var arcProgress in _arcsDict)
            {
                foreach(var episodeProgress in arcProgress.Value.EpisodesDict)
                {
                    var miniGameProgress = episodeProgress.Value.GetMiniGameProgress(id);
                    if(miniGameProgress != null)
                    {
                        return miniGameProgress;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A single dictionary lookup, so an unknown id gives null; a null id throws from
        /// ContainsKey.
        /// </summary>
        public MiniGameGrindingProgress GetMiniGameGrindingProgress(string id)
        {
            if(_miniGameGrindingDict.ContainsKey(id))
            {
                return _miniGameGrindingDict[id];
            }

            return null;
        }

        public ArcProgress GetArcProgress(string id)
        {
            if (_arcsDict.ContainsKey(id))
            {
                return _arcsDict[id];
            }

            return null;
        }

        /// <summary>
        /// Despite the name, this returns the EpisodeProgress found through each arc's
        /// GetEpisodeProgress, not the arc itself.
        /// </summary>
        public EpisodeProgress GetArcProgressOfEpisodeProgress(string episodeId)
        {
            foreach (var arcProgress in _arcsDict)
            {
                var episodeProgress = arcProgress.Value.GetEpisodeProgress(episodeId);
                if(episodeProgress != null)
                {
                    return episodeProgress;
                }
            }

            return null;
        }


        public CharacterProgress GetCharacterProgress(string id)
        {
            foreach (var arcProgress in _arcsDict)
            {
                foreach (var episodeProgress in arcProgress.Value.EpisodesDict)
                {
                    var characterProgress = episodeProgress.Value.GetCharacterProgress(id);
                    if (characterProgress != null)
                    {
                        return characterProgress;
                    }
                }
            }

            return null;
        }

        public IslamicEncyclopediapProgress GetIslamicEncyclopediaProgress(string id)
        {
            foreach (var arcProgress in _arcsDict)
            {
                foreach (var episodeProgress in arcProgress.Value.EpisodesDict)
                {
                    var encyclopediapProgress = episodeProgress.Value.GetIslamicEncyclopedia(id);
                    if (encyclopediapProgress != null)
                    {
                        return encyclopediapProgress;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Matches on the MongoId of each episode's KartuKebaikan and skips episodes that have
        /// none; the comic and trivium lookups below use the same test.
        /// </summary>
        public KartuKebaikanProgress GetKartuKebaikanProgress(string id)
        {
            foreach (var arcProgress in _arcsDict)
            {
                foreach (var episodeProgress in arcProgress.Value.EpisodesDict)
                {
                    KartuKebaikanProgress kartuKebaikanProgress = episodeProgress.Value.KartuKebaikan;
                    if (kartuKebaikanProgress != null)
                    {
                        if(kartuKebaikanProgress.MongoId == id)
                        {
                            return kartuKebaikanProgress;
                        }
                    }
                }
            }

            return null;
        }

        public ComicProgress GetComicProgress(string id)
        {
            foreach (var arcProgress in _arcsDict)
            {
                foreach (var episodeProgress in arcProgress.Value.EpisodesDict)
                {
                    ComicProgress comicProgress = episodeProgress.Value.Comic;
                    if (comicProgress != null)
                    {
                        if (comicProgress.MongoId == id)
                        {
                            return comicProgress;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetComicProgress, but returns the arc that owns the matching comic.
        /// </summary>
        public ArcProgress GetArcProgressOfComicProgress(string id)
        {
            foreach (var arcProgress in _arcsDict)
            {
                foreach (var episodeProgress in arcProgress.Value.EpisodesDict)
                {
                    ComicProgress comicProgress = episodeProgress.Value.Comic;
                    if (comicProgress != null)
                    {
                        if (comicProgress.MongoId == id)
                        {
                            return arcProgress.Value;
                        }
                    }
                }
            }

            return null;
        }

        public TriviumProgress GetTriviumProgress(string id)
        {
            foreach (var arcProgress in _arcsDict)
            {
                foreach (var episodeProgress in arcProgress.Value.EpisodesDict)
                {
                    TriviumProgress triviumProgress = episodeProgress.Value.Trivium;
                    if (triviumProgress != null)
                    {
                        if (triviumProgress.MongoId == id)
                        {
                            return triviumProgress;
                        }
                    }
                }
            }

            return null;
        }
        #endregion

        #region Add Function

        /// <summary>
        /// Adds to the dictionary and the list together so the two stay in step. An arc whose
        /// MongoId is already present is ignored, and the first one is kept.
        /// </summary>
        public void AddArcs(ArcProgress arc)
        {
            if(!_arcsDict.ContainsKey(arc.MongoId))
            {
                _arcsDict.Add(arc.MongoId, arc);
                _arcs.Add(arc);
            }
           
        }

        /// <summary>
        /// An entry whose MongoId is already present is ignored, and the first one is kept.
        /// </summary>
        public void AddMiniGameGrindingProgress(MiniGameGrindingProgress miniGameGrinding)
        {
            if (!_miniGameGrindingDict.ContainsKey(miniGameGrinding.MongoId))
            {
                _miniGameGrindingDict.Add(miniGameGrinding.MongoId, miniGameGrinding);               
            }
        }
        #endregion

        /// <summary>
        /// Indexes into insertion order; an out-of-range or negative index becomes null because the
        /// exception is caught.
        /// </summary>
        public ArcProgress GetArcProgress(int index)
        {
            try
            {
                return _arcs[index];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Estimates the current reference time as _currentDate plus the device time elapsed since
        /// construction. Example: 90 minutes after construction on the device clock, the stored
        /// date becomes _currentDate plus 90 minutes.
        /// </summary>
        public void UpdateLastCompletingEpisodeDate()
        {
            var dateTimeLocalNow = DateTime.Now;
            var diffDateTime = dateTimeLocalNow - _currentDateLocal;

            Debug.LogFormat("Date : {0}", _lastCompletingEpisodeDate.ToString());
            _lastCompletingEpisodeDate = _currentDate.AddSeconds(diffDateTime.TotalSeconds);
            Debug.LogFormat("To Date : {0}", _lastCompletingEpisodeDate.ToString());
        }

        /// <summary>
        /// Sets the completion date directly instead of estimating it from elapsed local time.
        /// </summary>
        public void UpdateLastCompletingEpisodeDate(DateTime date)
        {          
            Debug.LogFormat("Date : {0}", _lastCompletingEpisodeDate.ToString());
            _lastCompletingEpisodeDate = date;
            Debug.LogFormat("To Date : {0}", _lastCompletingEpisodeDate.ToString());
        }

        /// <summary>
        /// Replaces the whole list with the given array, keeping its order, and overwrites the
        /// unread counter.
        /// </summary>
        public void UpdateParentNews(ParentNewsData[] parentNews, int totalNewMessages)
        {
            _parentNews.Clear();
            _parentNews.InsertRange(0, parentNews);
            _totalNewMessages = totalNewMessages;
        }

        public void UpdateNextArcDate(DateTime date)
        {
            _nextArcDate = date;
        }

        /// <summary>
        /// Removes the first entry equal to parentNews and has no effect if it is absent.
        /// </summary>
        public void DeleteParentNews(ParentNewsData parentNews)
        {
            _parentNews.Remove(parentNews);
        }

        /// <summary>
        /// Updates only the counter and leaves the stored news untouched.
        /// </summary>
        public void UpdateParentNews(int totalNewMessages)
        {
            this._totalNewMessages = totalNewMessages;
        }

        /// <summary>
        /// Disables both date locks. The -9999 threshold makes EnablePlayLastepisode always true,
        /// and the flag makes NextArcUnlockDayRemaining return -99999. Nothing in this class turns
        /// them back on.
        /// </summary>
        public void TurnOffEpisodeDateLockingSystem()
        {
            _diffEpisodeEnabledDate = -9999;
            _ignoreOneArcForSevenDays = true;
        }

        #region Save Function
        public void Load()
        {
            // Restores only the energy value, falling back to 0 when the key has never been
            // stored.
            EnergiKebaikan = PlayerPrefs.GetInt(PlayerPrefsKey.EnergiKebaikan(), 0);
        }

        /// <summary>
        /// Writes the energy value to PlayerPrefs. With isDirectSave true it also flushes prefs to
        /// disk immediately; otherwise Unity writes them later, such as on a normal quit.
        /// </summary>
        public void Save(bool isDirectSave)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.EnergiKebaikan(), EnergiKebaikan);
            if(isDirectSave)
                PlayerPrefs.Save();
        }

        #endregion
    }


    /// <summary>
    /// Serializable wrapper around a list of ints; the setter replaces the whole list reference.
    /// </summary>
    [Serializable]
    public class PlayerDataList
    {
        [SerializeField] private List<int> _playerList = new List<int>();

        public List<int> PlayerList
        {
            get
            {
                return _playerList;
            }

            set
            {
                _playerList = value;
            }
        }
    }

}
