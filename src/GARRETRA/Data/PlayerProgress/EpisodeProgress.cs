/*
 * Tracks a player's progress in one episode: lock state, trophies, quiz stars, mini game stars,
 * found characters, encyclopedia entries, and the comic, kartu kebaikan, trivium and real life
 * quest entries. ArcProgress stores these by id and sums their achievement counts. The constructor
 * copies the found character and encyclopedia arrays into lists. The mini game array is kept as
 * given and must not be null, because both achievement totals read its length.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.Data.PlayerProgress
{
    [System.Serializable]
    public class EpisodeProgress
    {
        [SerializeField] private string _id;
        [SerializeField] private bool _isLock;
        [SerializeField] private bool _bookTrophyCompleted;
        [SerializeField] private bool _additionalTrophyCompleted;
        [SerializeField] private RealLifeQuestProgress _realLifeQuest;

        [SerializeField] private MiniGameProgress[] _miniGames;
        [SerializeField] private ComicProgress _comic;
        [SerializeField] private KartuKebaikanProgress _kartuKebaikan;
        [SerializeField] private TriviumProgress _trivium;

        [SerializeField] private int _quizStar;

        [SerializeField] private List<CharacterProgress> _foundCharacters = new List<CharacterProgress>();
        [SerializeField] private List<IslamicEncyclopediapProgress> _islamicEncyclopedias = new List<IslamicEncyclopediapProgress>();

        public EpisodeProgress(string id, bool isLock, bool bookTrophyCompleted, MiniGameProgress[] miniGames, bool additionalTrophyCompleted, CharacterProgress[] foundCharacters, ComicProgress comic, KartuKebaikanProgress kartuKebaikan, TriviumProgress trivium, IslamicEncyclopediapProgress[] islamicEncyclopedia)
        {
            _id = id;
            _isLock = isLock;
            _bookTrophyCompleted = bookTrophyCompleted;
            _miniGames = miniGames;
            _additionalTrophyCompleted = additionalTrophyCompleted;
            _comic = comic;
            _kartuKebaikan = kartuKebaikan;
            _trivium = trivium;

            // A null array is allowed here and leaves the list empty.
            if (islamicEncyclopedia != null)
            {
                _islamicEncyclopedias.AddRange(islamicEncyclopedia);
            }

            if (foundCharacters != null)
            {
                _foundCharacters.AddRange(foundCharacters);
            }
        }

        public string Id => _id;

        public bool IsLock => _isLock;

        public bool BookTrophyCompleted
        {
            get => _bookTrophyCompleted;
            set => _bookTrophyCompleted = value;
        }

        public int QuizStar
        {
            get => _quizStar;
            set => _quizStar = value;
        }

        public MiniGameProgress[] MiniGames => _miniGames;

        public bool AdditionalTrophyCompleted
        {
            get => _additionalTrophyCompleted;
            set => _additionalTrophyCompleted = value;
        }

        public int TotalCollectedAchievement
        {
            get
            {
                // Counts one each for the book trophy, every mini game whose EpisodeStar reaches
                // Constants.MaxStarMiniGame, the additional trophy and a completed real life
                // quest. For example, with two mini games, the book trophy done, one mini game at
                // full stars and the quest completed, the result is 3.
                int total = 0;

                if (_bookTrophyCompleted)
                {
                    total++;
                }

                for (int i = 0; i < _miniGames.Length; i++)
                {
                    if (_miniGames[i].EpisodeStar >= Constants.MaxStarMiniGame)
                    {
                        total++;
                    }
                }

                if (_additionalTrophyCompleted)
                {
                    total++;
                }

                // The quest is optional, and when none is set it adds nothing.
                if (_realLifeQuest != null)
                {
                    if(_realLifeQuest.Status == RealLifeQuestProgress.RealLifeQuestStatus.Completed)
                    {
                        total++;
                    }
                }

                return total;
            }
        }

        public int TotalAchievement
        {
            get
            {
                // Three plus one per mini game, so two mini games give 5, which equals the most
                // TotalCollectedAchievement can return.
                int total = 3;
                total += _miniGames.Length;
                return total;
            }
        }

        public ComicProgress Comic => _comic;
        public KartuKebaikanProgress KartuKebaikan => _kartuKebaikan;
        public TriviumProgress Trivium => _trivium;
        public RealLifeQuestProgress RealLifeQuest => _realLifeQuest;

        public void SetRealLifeProgress(string mongoId, string arcId, string episodeId, string task, int status)
        {
            // The first call creates the quest from all arguments. Later calls change only the
            // status, and only when mongoId matches the current quest; otherwise an error is
            // logged and nothing changes. The arc id, episode id and task of an existing quest are
            // never updated.
            if(_realLifeQuest == null)
            {
                // The status is cast without a range check: 0 gives Inactive, 1 Active and 2
                // Completed.
                _realLifeQuest = new RealLifeQuestProgress(mongoId, arcId, episodeId, task, (RealLifeQuestProgress.RealLifeQuestStatus)status);
            }
            else
            {
                if(_realLifeQuest.MongoId == mongoId)
                {
                    _realLifeQuest.SetStatus((RealLifeQuestProgress.RealLifeQuestStatus)status);
                }
                else
                {
                    Debug.LogErrorFormat("Failed set real life Quest : {0}, id is not same", _realLifeQuest.MongoId);
                }
            }
        } 

        public MiniGameProgress GetMiniGameProgress(string id)
        {
            // A linear search that returns the first mini game with a matching id, or null when
            // none matches.
            for (int i = 0; i < _miniGames.Length; i++)
            {
                if (_miniGames[i].MongoId == id)
                    return _miniGames[i];
            }

            return null;
        }

        public CharacterProgress GetCharacterProgress(string id)
        {
            if (_foundCharacters == null || _foundCharacters.Count == 0)
                return null;

            for (int i = 0; i < _foundCharacters.Count; i++)
            {
                if (_foundCharacters[i].MongoId == id)
                    return _foundCharacters[i];
            }

            return null;
        }

        public IslamicEncyclopediapProgress GetIslamicEncyclopedia(string id)
        {
            if (_islamicEncyclopedias == null || _islamicEncyclopedias.Count == 0)
                return null;

            for (int i = 0; i < _islamicEncyclopedias.Count; i++)
            {
                if (_islamicEncyclopedias[i].MongoId == id)
                    return _islamicEncyclopedias[i];
            }

            return null;
        }

        /// <summary>
        /// There is no duplicate check, so the same id can be added twice and
        /// GetIslamicEncyclopedia then returns the earlier one.
        /// </summary>
        public void AddIslamicEncyclopediaProgress(IslamicEncyclopediapProgress islamicEncyclopediaProgress)
        {
            _islamicEncyclopedias.Add(islamicEncyclopediaProgress);
        }

        /// <summary>
        /// Duplicates are allowed here as well, and GetCharacterProgress returns the earliest
        /// match.
        /// </summary>
        public void AddCharacterProgress(CharacterProgress progress)
        {
            _foundCharacters.Add(progress);
        }

        public void SetTriviumProgress( TriviumProgress trivium)
        {
            _trivium = trivium;
        }

        public void SetKartuKebaikanProgress(KartuKebaikanProgress kartuKebaikan)
        {
            _kartuKebaikan = kartuKebaikan;
        }

        /// <summary>
        /// Within this class unlocking is one-way, and the constructor is the only other place that
        /// sets the lock.
        /// </summary>
        public void Unlock()
        {
            _isLock = false;
        }
    }
}
