// Stand-in for the game's PHP server: a child's progress (episodes, trophies, unlocks, mini-game stars,
// answers, real-life quests) and the parent news about it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    internal partial class Game
    {
        private void AddProgressRoutes()
        {
            Add(Auth, "episode/set_episode_completed", EpisodeCompleted);
            Add(Auth, "episode/set_book_trophy_completed", c => Trophy(c, true));
            Add(Auth, "episode/set_additional_trophy_completed", c => Trophy(c, false));
            Add(Auth, "evaluation/set_evaluation_answer", c => { ChildOf(c).Answers["arc:" + J.Str(ArcOf(c), "_id")] = Answers(c); return J.Obj(); });
            Add(Auth, "evaluation/set_quiz_answer", QuizAnswer);
            Add(Auth, "minigame/set_minigame_star", MiniGameStar);
            Add(Auth, "minigame/set_minigame_episode_star", MiniGameEpisodeStar);
            Add(Auth, "user/set_character_unlocked", c => ItemUnlock(c, "characters", "character", J.Need(c.Input, "character_id"), "character_id"));
            Add(Auth, "user/set_islamic_encyclopedia_unlocked", c => ItemUnlock(c, "islamic_encyclopedias", "ency", J.Need(c.Input, "islamic_encyclopedia_id"), "islamic_encyclopedia_id"));
            Add(Auth, "user/set_trivium_unlocked", c => ItemUnlock(c, "trivia", "trivium", _catalogue.ServerId("trivia", EpisodeItem(c, "trivium")), "trivium_id"));
            Add(Auth, "user/set_kartu_kebaikan_unlocked", c => ItemUnlock(c, "kartu_kebaikans", "kartu", _catalogue.ServerId("kartu_kebaikans", EpisodeItem(c, "kartu_kebaikan")), "kartu_kebaikan_id"));
            Add(Auth, "garretra/set_comic_unlocked", c => ItemUnlock(c, "comics", "comic", _catalogue.ServerId("comics", EpisodeItem(c, "comic")), "comic_id"));
            Add(Auth, "user/send_request_unlock_arc", UnlockArc);
            Add(Auth, "garretra/mark_arc_as_played", MarkArcAsPlayed);
            Add(Auth, "garretra/get_real_life_quest_progress_list", c => QuestList(ChildOf(c)));
            Add(Auth, "garretra/set_active_real_life_quest", SetActiveQuest);
            Add(Auth, "garretra/set_real_life_quest_read", SetQuestRead);
            Add(Auth, "user/get_parent_news", GetParentNews);
            Add(Auth, "garretra/set_parent_news_read", c => { foreach (News n in ChildOf(c).News) n.Read = true; return J.Obj(); });
            Add(Auth, "user/delete_parent_news", DeleteParentNews);
        }

        #region Lookups

        /// <summary>The child named by child_id, which must be one of the caller's children (else 1001).</summary>
        private Child ChildOf(Call c)
        {
            Child child;
            if (!_children.TryGetValue(J.Need(c.Input, "child_id"), out child) || child.UserId != c.User.Id) throw new ApiError(1001);
            return child;
        }

        public Child FindChild(string childId)
        {
            Child child;
            if (!_children.TryGetValue(childId, out child)) throw new ArgumentException("no child " + childId);
            return child;
        }

        private JSONObject ArcOf(Call c)
        {
            JSONObject arc = _catalogue.Find("arcs", J.Need(c.Input, "arc_id"));
            if (arc == null) throw new ApiError(1001);
            return arc;
        }

        private static JSONObject EpisodeOf(Call c, JSONObject arc)
        {
            JSONObject episode = Catalogue.Episode(arc, J.Need(c.Input, "episode_id"));
            if (episode == null) throw new ApiError(1001);
            return episode;
        }

        private static string Key(JSONObject arc, JSONObject episode)
        {
            return J.Str(arc, "client_id") + "/" + J.Str(episode, "client_id");
        }

        /// <summary>The id of the item of a kind (trivium, kartu_kebaikan, comic) that the request's episode holds.</summary>
        private string EpisodeItem(Call c, string field)
        {
            string id = J.Str(EpisodeOf(c, ArcOf(c)), field);
            if (string.IsNullOrEmpty(id)) throw new ApiError(1001);
            return id;
        }

        /// <summary>A free arc is open to all; a premium one needs VIP "all arcs" or its season unlocked.</summary>
        private bool ArcOpen(User user, JSONObject arc)
        {
            if (!Catalogue.Flag(arc, "premium") || user.Vip[0]) return true;
            string arcId = J.Str(arc, "client_id");
            return _catalogue.List("seasons").Any(s => user.Seasons.Contains(J.Str(s, "_id")) && Catalogue.Strings(s, "arcs").Contains(arcId));
        }

        private bool IsUnlocked(Child child, string list, string kind, string id)
        {
            return child.Unlocked.Contains(kind + ":" + _catalogue.ServerId(list, id));
        }

        #endregion

        #region Child data

        private JSONObject ChildData(User user, Child child)
        {
            JSONObject arcs = new JSONObject(JSONObject.Type.ARRAY);
            foreach (JSONObject arc in _catalogue.List("arcs"))
            {
                JSONObject episodes = new JSONObject(JSONObject.Type.ARRAY);
                bool anyOpen = false, allDone = true;
                DateTime arcDone = DateTime.MinValue;
                foreach (JSONObject episode in arc.GetField("episodes").list)
                {
                    EpisodeState state = child.Episode(Key(arc, episode));
                    anyOpen |= state.Unlocked;
                    allDone &= state.Completed;
                    if (state.Completed && state.CompletedAt > arcDone) arcDone = state.CompletedAt;
                    episodes.Add(EpisodeData(child, episode, state));
                }
                JSONObject entry = J.Obj("_id", J.Str(arc, "_id"), "is_lock", !anyOpen, "has_played", child.PlayedArcs.Contains(J.Str(arc, "client_id")));
                if (allDone && episodes.Count > 0) entry.AddField("completed_date", J.Obj("sec", J.Unix(arcDone)));
                entry.AddField("episodes", episodes);
                arcs.Add(entry);
            }

            JSONObject answer = J.Obj("_id", child.Id, "name", child.Name, "energi_kebaikan", child.Energi,
                "last_completing_eps_dt", child.LastCompletingEpisode, "current_date", J.Date(DateTime.UtcNow),
                "next_arc_dt", J.Date(child.NextArcDate), "arcs", arcs);
            // Bonus content opens with the VIP flags: 2 comics, 3 Islamic encyclopedia, 4 general encyclopedia (trivia).
            answer.AddField("bonus_trivia", Bonus("trivia", user.Vip[4]));
            answer.AddField("bonus_islamic_encyclopedias", Bonus("islamic_encyclopedias", user.Vip[3]));
            answer.AddField("bonus_comics", Bonus("comics", user.Vip[2]));

            JSONObject miniGames = new JSONObject(JSONObject.Type.ARRAY);
            foreach (JSONObject mg in _catalogue.List("mini_games"))
            {
                Grinding grinding;
                child.Grinding.TryGetValue(J.Str(mg, "_id"), out grinding);
                JSONObject item = J.Obj("_id", J.Str(mg, "_id"), "grinding_star", grinding == null ? 0 : grinding.Star, "grinding_count", grinding == null ? 0 : grinding.Count);
                if (grinding != null) item.AddField("last_grinding_dt", J.Date(grinding.Last));
                miniGames.Add(item);
            }
            answer.AddField("mini_games", miniGames);
            return answer;
        }

        private JSONObject EpisodeData(Child child, JSONObject episode, EpisodeState state)
        {
            List<string> miniGameIds = Catalogue.Strings(episode, "mini_games");
            JSONObject data = J.Obj("_id", J.Str(episode, "client_id"), "is_lock", !state.Unlocked,
                "book_trophy_completed", state.BookTrophy, "additional_trophy_completed", state.AdditionalTrophy,
                "quiz_star", state.QuizStar, "play_duration", state.PlayDuration,
                "mini_games", J.Arr(miniGameIds.Select((id, i) => J.Obj("_id", _catalogue.ServerId("mini_games", id),
                    "episode_star", state.MiniGameStars.ContainsKey(i) ? state.MiniGameStars[i] : 0))),
                "found_characters", J.Arr(Catalogue.Strings(episode, "found_characters").Select(id => J.Obj(
                    "_id", _catalogue.ServerId("characters", id), "is_lock", !IsUnlocked(child, "characters", "character", id)))),
                "islamic_encyclopedias", J.Arr(Catalogue.Strings(episode, "islamic_encyclopedias").Select(id => Found(child, "islamic_encyclopedias", "ency", id))));
            if (state.Completed) data.AddField("completed_date", J.Obj("sec", J.Unix(state.CompletedAt)));
            string kartu = J.Str(episode, "kartu_kebaikan");
            if (!string.IsNullOrEmpty(kartu)) data.AddField("kartu_kebaikan", J.Obj("_id", _catalogue.ServerId("kartu_kebaikans", kartu), "is_lock", !IsUnlocked(child, "kartu_kebaikans", "kartu", kartu)));
            string comic = J.Str(episode, "comic");
            if (!string.IsNullOrEmpty(comic)) data.AddField("comic", Found(child, "comics", "comic", comic));
            string trivium = J.Str(episode, "trivium");
            if (!string.IsNullOrEmpty(trivium)) data.AddField("trivium", Found(child, "trivia", "trivium", trivium));
            return data;
        }

        /// <summary>An item found in an episode: it is open (and found) once the child unlocked it there.</summary>
        private JSONObject Found(Child child, string list, string kind, string id)
        {
            bool unlocked = IsUnlocked(child, list, kind, id);
            return J.Obj("_id", _catalogue.ServerId(list, id), "is_lock", !unlocked, "is_found", unlocked);
        }

        private JSONObject Bonus(string list, bool open)
        {
            return J.Arr(_catalogue.List(list).Where(e => Catalogue.Flag(e, "bonus")).Select(e => J.Obj("id", J.Str(e, "_id"), "is_lock", !open)));
        }

        #endregion

        #region Episodes and unlocks

        private JSONObject EpisodeCompleted(Call c)
        {
            Child child = ChildOf(c);
            JSONObject arc = ArcOf(c);
            JSONObject episode = EpisodeOf(c, arc);
            EpisodeState state = child.Episode(Key(arc, episode));
            DateTime now = DateTime.UtcNow;
            bool first = !state.Completed;
            state.Unlocked = state.Completed = true;
            state.CompletedAt = now;
            state.PlayDuration = J.Int(c.Input, "play_duration", 0);
            child.LastCompletingEpisode = now;

            // The next episode of the arc opens, or after the last one the first episode of the next arc, if open to the account.
            string nextArc = string.Empty, nextEpisode = string.Empty;
            List<JSONObject> arcs = _catalogue.List("arcs");
            List<JSONObject> episodes = arc.GetField("episodes").list;
            int index = episodes.IndexOf(episode);
            JSONObject unlockArc = arc, unlockEpisode = null;
            if (index + 1 < episodes.Count)
            {
                unlockEpisode = episodes[index + 1];
            }
            else if (arcs.IndexOf(arc) + 1 < arcs.Count && ArcOpen(c.User, arcs[arcs.IndexOf(arc) + 1]))
            {
                unlockArc = arcs[arcs.IndexOf(arc) + 1];
                unlockEpisode = unlockArc.GetField("episodes").list[0];
            }
            if (unlockEpisode != null)
            {
                child.Episode(Key(unlockArc, unlockEpisode)).Unlocked = true;
                nextArc = J.Str(unlockArc, "_id");
                nextEpisode = J.Str(unlockEpisode, "client_id");
            }

            string key = Key(arc, episode);
            if (episode.GetField("real_life_quest") != null && !child.Quests.ContainsKey(key))
            {
                child.Quests.Add(key, 0);
                child.QuestOrder.Add(key);
            }
            if (first) AddNews(child, 1, "Episode selesai", child.Name + " menyelesaikan " + J.Str(episode, "name") + ".");

            return J.Obj("child_id", child.Id, "arc_id", J.Str(c.Input, "arc_id"), "episode_id", J.Str(c.Input, "episode_id"),
                "next_unlock_arc_id", nextArc, "next_unlock_episode_id", nextEpisode, "last_completing_eps_dt", now);
        }

        private JSONObject Trophy(Call c, bool book)
        {
            Child child = ChildOf(c);
            EpisodeState state = child.Episode(Key(ArcOf(c), EpisodeOf(c, ArcOf(c))));
            bool had = book ? state.BookTrophy : state.AdditionalTrophy;
            if (!had) child.Energi += _settings.TrophyEnergi;
            if (book) state.BookTrophy = true;
            else state.AdditionalTrophy = true;
            return J.Obj("child_id", child.Id, "arc_id", J.Str(c.Input, "arc_id"), "episode_id", J.Str(c.Input, "episode_id"),
                book ? "is_book_trophy_completed" : "is_additional_trophy_completed", true, "energi_kebaikan", child.Energi);
        }

        private static JSONObject Answers(Call c)
        {
            JSONObject answers = c.Input.GetField("answers");
            if (answers == null || answers.type != JSONObject.Type.ARRAY) throw new ApiError(1001);
            return J.Copy(answers);
        }

        /// <summary>Stars for a comic's quiz: the share of correct answers, out of 3, kept at its best.</summary>
        private JSONObject QuizAnswer(Call c)
        {
            Child child = ChildOf(c);
            JSONObject comic = _catalogue.Find("comics", J.Need(c.Input, "comic_id"));
            if (comic == null) throw new ApiError(1001);
            JSONObject answers = Answers(c);
            child.Answers["comic:" + J.Str(comic, "_id")] = answers;
            int correct = answers.list.Count(a => a.GetField("correct") != null && a.GetField("correct").b);
            int stars = answers.Count == 0 ? 0 : (int)Math.Round(3.0 * correct / answers.Count);
            foreach (JSONObject arc in _catalogue.List("arcs"))
            {
                foreach (JSONObject episode in arc.GetField("episodes").list)
                {
                    string id = J.Str(episode, "comic");
                    if (id == J.Str(comic, "client_id") || id == J.Str(comic, "_id"))
                    {
                        EpisodeState state = child.Episode(Key(arc, episode));
                        state.QuizStar = Math.Max(state.QuizStar, stars);
                    }
                }
            }
            return J.Obj();
        }

        private JSONObject MiniGameStar(Call c)
        {
            Child child = ChildOf(c);
            string sent = J.Need(c.Input, "mini_game_id");
            JSONObject mg = _catalogue.Find("mini_games", sent);
            if (mg == null) throw new ApiError(1001);
            Grinding grinding;
            if (!child.Grinding.TryGetValue(J.Str(mg, "_id"), out grinding))
            {
                grinding = new Grinding();
                child.Grinding.Add(J.Str(mg, "_id"), grinding);
            }
            grinding.Star = Math.Max(grinding.Star, J.Int(c.Input, "star", 0));
            grinding.Count++;
            grinding.Last = DateTime.UtcNow;
            return J.Obj("mini_game_id", sent, "grinding_count", grinding.Count);
        }

        private JSONObject MiniGameEpisodeStar(Call c)
        {
            Child child = ChildOf(c);
            JSONObject arc = ArcOf(c);
            JSONObject episode = EpisodeOf(c, arc);
            int index = J.Int(c.Input, "mini_game_index", -1);
            if (index < 0 || index >= Catalogue.Strings(episode, "mini_games").Count) throw new ApiError(1001);
            EpisodeState state = child.Episode(Key(arc, episode));
            int star = J.Int(c.Input, "star", 0);
            state.MiniGameStars[index] = state.MiniGameStars.ContainsKey(index) ? Math.Max(state.MiniGameStars[index], star) : star;
            return J.Obj();
        }

        /// <summary>Unlocks an item for a child; the answer names it by the id field the request class reads (the id
        /// sent, or the server id of the episode's item when the request names none).</summary>
        private JSONObject ItemUnlock(Call c, string list, string kind, string id, string idField)
        {
            Child child = ChildOf(c);
            if (_catalogue.Find(list, id) == null) throw new ApiError(1001);
            child.Unlocked.Add(kind + ":" + _catalogue.ServerId(list, id));
            return J.Obj("session_id", c.Session.Id, "child_id", child.Id, idField, id, "is_lock", false);
        }

        private JSONObject UnlockArc(Call c)
        {
            Child child = ChildOf(c);
            JSONObject arc = ArcOf(c);
            if (!ArcOpen(c.User, arc)) throw new ApiError(Unpaid);
            child.Episode(Key(arc, arc.GetField("episodes").list[0])).Unlocked = true;
            return J.Obj();
        }

        private JSONObject MarkArcAsPlayed(Call c)
        {
            Child child = ChildOf(c);
            child.PlayedArcs.Add(J.Str(ArcOf(c), "client_id"));
            child.NextArcDate = DateTime.UtcNow.AddHours(_settings.NextArcHours);
            return J.Obj("next_arc_dt", J.Date(child.NextArcDate));
        }

        #endregion

        #region Real-life quests

        /// <summary>A completed episode's real-life quest joins the list; those after QuestsRead are unread.</summary>
        private JSONObject QuestList(Child child)
        {
            JSONObject list = new JSONObject(JSONObject.Type.ARRAY);
            List<string> unreadDone = new List<string>();
            foreach (string key in child.QuestOrder)
            {
                string[] ids = key.Split('/');
                JSONObject arc = _catalogue.Find("arcs", ids[0]);
                JSONObject quest = Catalogue.Episode(arc, ids[1]).GetField("real_life_quest");
                string id = J.Str(quest, "_id");
                list.Add(J.Obj("_id", id, "task", J.Str(quest, "task"), "arc_id", J.Str(arc, "_id"), "episode_id", ids[1], "status", child.Quests[key]));
                if (child.Quests[key] == 2 && !child.QuestsCompletedSeen.Contains(id)) unreadDone.Add(id);
            }
            int start = Math.Min(child.QuestsRead, child.QuestOrder.Count);
            return J.Obj("real_life_progress_list", list, "unread_completed_real_life_quest_list", J.Strs(unreadDone),
                "unread_real_life_quest_start_index", start, "unread_real_life_quest_length", child.QuestOrder.Count - start);
        }

        private JSONObject SetActiveQuest(Call c)
        {
            Child child = ChildOf(c);
            JSONObject arc = ArcOf(c);
            string key = Key(arc, EpisodeOf(c, arc));
            if (!child.Quests.ContainsKey(key)) throw new ApiError(1001);
            foreach (string other in child.QuestOrder)
            {
                if (child.Quests[other] == 1) child.Quests[other] = 0;
            }
            if (child.Quests[key] != 2) child.Quests[key] = 1;
            return J.Obj();
        }

        private JSONObject SetQuestRead(Call c)
        {
            Child child = ChildOf(c);
            child.QuestsRead = child.QuestOrder.Count;
            foreach (string key in child.QuestOrder)
            {
                if (child.Quests[key] == 2) child.QuestsCompletedSeen.Add(J.Str(QuestOf(key), "_id"));
            }
            return J.Obj();
        }

        private JSONObject QuestOf(string key)
        {
            string[] ids = key.Split('/');
            return Catalogue.Episode(_catalogue.Find("arcs", ids[0]), ids[1]).GetField("real_life_quest");
        }

        public void CompleteRealLifeQuest(string childId, string arcId, string episodeId)
        {
            Child child = FindChild(childId);
            JSONObject arc = _catalogue.Find("arcs", arcId);
            JSONObject episode = arc == null ? null : Catalogue.Episode(arc, episodeId);
            if (episode == null || episode.GetField("real_life_quest") == null) throw new ArgumentException("no real-life quest in " + arcId + "/" + episodeId);
            string key = Key(arc, episode);
            if (!child.Quests.ContainsKey(key)) child.QuestOrder.Add(key);
            child.Quests[key] = 2;
        }

        #endregion

        #region Parent news

        public News AddNews(Child child, int type, string title, string message)
        {
            News news = new News { Id = NewObjectId(), Type = type, Title = title, Message = message,
                IconUrl = BaseUrl + "news/icon_" + type + ".png", Created = DateTime.UtcNow };
            child.News.Add(news);
            return news;
        }

        private JSONObject GetParentNews(Call c)
        {
            Child child = ChildOf(c);
            IEnumerable<News> newest = Enumerable.Reverse(child.News);
            return J.Obj("parent_news_id_list", J.Arr(newest.Select(n => J.Obj("_id", n.Id, "title", n.Title, "type", n.Type,
                "message", n.Message, "icon_url", n.IconUrl, "create_date", n.Created))),
                "total_new_messages", child.News.Count(n => !n.Read));
        }

        private JSONObject DeleteParentNews(Call c)
        {
            Child child = ChildOf(c);
            if (child.News.RemoveAll(n => n.Id == J.Str(c.Input, "parent_news_id")) == 0) throw new ApiError(1001);
            return J.Obj();
        }

        #endregion
    }
}
