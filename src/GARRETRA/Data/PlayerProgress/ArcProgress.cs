/*
 * Tracks a player's progress in one arc: its lock, played and completed state, its episodes and
 * its evaluation answers. Episodes are held both in a list, for lookup by position, and in a
 * dictionary, for lookup by id, and AddEpisode keeps the two in step. The achievement totals sum
 * each episode's own counts. Answers are stored in PlayerPrefs under one fixed key that does not
 * include the arc id, so every instance shares the same stored list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using LansaRen.PHPServerConn.Data;

namespace GARRETRA.Data.PlayerProgress
{
    [System.Serializable]
    public class ArcProgress
    {
        [SerializeField] private string _mongoId;
        [SerializeField] private bool _isLock;

        private DateTime _completedDate;
        private bool _hasPlayed;

        private List<AnswerData> _answers = new List<AnswerData>();

        private List<EpisodeProgress> _episodes = new List<EpisodeProgress>();
        private Dictionary<string, EpisodeProgress> _episodesDict = new Dictionary<string, EpisodeProgress>();

        public ArcProgress(string mongoId, bool isLock, bool hasPlayed, DateTime completedDate)
        {
            _mongoId = mongoId;
            _isLock = isLock;
            _hasPlayed = hasPlayed;
            _completedDate = completedDate;
        }

        /// <summary>
        /// An arc counts as completed once its completed date differs from default(DateTime), so
        /// passing default to SetCompletedDate marks it incomplete again.
        /// </summary>
        public bool IsArcHasCompleted => _completedDate != default(DateTime);

        public string MongoId => _mongoId;

        public bool IsLock => _isLock;

        public int TotalCollectedAchievement
        {
            get
            {
                int total = 0;

                // Sums each episode's collected count, so two episodes with 2 and 3 collected give
                // 5. An arc with no episodes yields 0.
                foreach (System.Collections.Generic.KeyValuePair<string, EpisodeProgress> keyValue in _episodesDict)
                {
                    total += keyValue.Value.TotalCollectedAchievement;
                }

                return total;
            }
        }

        public int TotalAchievement
        {
            get
            {
                int total = 0;

                foreach (System.Collections.Generic.KeyValuePair<string, EpisodeProgress> keyValue in _episodesDict)
                {
                    total += keyValue.Value.TotalAchievement;
                }

                return total;
            }
        }

        public Dictionary<string, EpisodeProgress> EpisodesDict => _episodesDict;

        public List<AnswerData> Answers => _answers;

        public bool HasPlayed => _hasPlayed;

        /// <summary>
        /// Returns null rather than throwing for an unknown id, but a null id still throws from the
        /// dictionary.
        /// </summary>
        public EpisodeProgress GetEpisodeProgress(string episodeId)
        {
            if (_episodesDict.ContainsKey(episodeId))
                return _episodesDict[episodeId];

            return null;
        }

        public EpisodeProgress GetEpisodeProgress(int index)
        {
            // Any failure, such as an index below 0 or at or past the count, yields null instead
            // of an exception.
            try
            {
                return _episodes[index];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void AddEpisode(EpisodeProgress episode)
        {
            // An episode whose Id is already present is ignored, so the first one added wins and
            // the list and dictionary stay the same size.
            if (!_episodesDict.ContainsKey(episode.Id))
            {
                _episodesDict.Add(episode.Id, episode);
                _episodes.Add(episode);
            }
        }

        public void AddEvaluationAnswer(string id, bool correct)
        {
            _answers.Add(new AnswerData(id, correct));
        }

        public void Unlock()
        {
            _isLock = false;
        }

        public void SetLock(bool isLock)
        {
            _isLock = isLock;
        }

        public void MarkPlayed()
        {
            _hasPlayed = true;
        }

        public void SetCompletedDate(DateTime completedDate)
        {
            _completedDate = completedDate;
        }

        public void Save(bool isDirect)
        {
            JSONObject answers = new JSONObject(JSONObject.Type.ARRAY);

            for (int i = 0; i < _answers.Count; i++)
            {
                JSONObject data = new JSONObject();

                data.AddField(DBFieldName.QuestionId, _answers[i].Question);
                data.AddField(DBFieldName.Correct, _answers[i].Correct);

                answers.Add(data);
            }

            // Overwrites the whole stored list each time. Without isDirect the write waits in
            // memory for a later PlayerPrefs.Save.
            PlayerPrefs.SetString("EvaluationAnswer", answers.ToString());

            if (isDirect)
            {
                PlayerPrefs.Save();
            }
        }

        public void Load()
        {
            if (!PlayerPrefs.HasKey("EvaluationAnswer"))
            {
                return;
            }

            JSONObject jsonAnswers = new JSONObject(PlayerPrefs.GetString("EvaluationAnswer"), -2, false, false);

            // Each stored entry is appended to the in-memory list, which is not cleared first, so
            // calling Load twice repeats entries.
            for (int i = 0; i < jsonAnswers.Count; i++)
            {
                JSONObject jsonData = jsonAnswers[i];

                AddEvaluationAnswer(jsonData.GetField(DBFieldName.QuestionId).str, jsonData.GetField(DBFieldName.Correct).b);
            }
        }

        public void Clear()
        {
            // Removes only the stored key, and the answers already in memory stay.
            PlayerPrefs.DeleteKey("EvaluationAnswer");
        }
    }
}
