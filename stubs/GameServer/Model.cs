// Stand-in for the game's PHP server: what it keeps in memory (accounts, devices, sessions, children and their
// progress, parent news, scores, vouchers).
using System;
using System.Collections.Generic;

namespace GameServer
{
    internal class User
    {
        public int Id;
        public string Email;
        public string Password;
        public string Name;
        public string FbToken;
        public string GuestKey;
        public bool IsGuest;
        public bool Activated;
        public bool Premium;
        public int Coin;
        public bool[] Vip = new bool[5];
        public List<Child> Children = new List<Child>();
        public HashSet<string> Seasons = new HashSet<string>();
        public List<string> UnreadSeasons = new List<string>();
        public HashSet<string> Devices = new HashSet<string>();
        public Dictionary<string, string> PushTokens = new Dictionary<string, string>();
        public Dictionary<int, int> Items = new Dictionary<int, int>();
        public int DailyLoginDay;
        public DateTime LastDailyLogin = DateTime.MinValue;
        public int PasswordResets;
        public int ActivationMails;
        public int VipRequests;
    }

    internal class Device
    {
        public string Id;
        public string RegCode;
        public string Platform;
    }

    internal class Session
    {
        public string Id;
        public int UserId;
        public DateTime Expires;
        public HashSet<string> RequestIds = new HashSet<string>();
    }

    internal class Child
    {
        public string Id;
        public string Name;
        public int UserId;
        public int Energi;
        public DateTime LastCompletingEpisode = DateTime.UnixEpoch;
        public DateTime NextArcDate = DateTime.UtcNow;
        /// <summary>Keyed by "arc client id/episode client id".</summary>
        public Dictionary<string, EpisodeState> Episodes = new Dictionary<string, EpisodeState>();
        public HashSet<string> PlayedArcs = new HashSet<string>();
        /// <summary>Unlocked items as "kind:server id" (character, ency, trivium, kartu, comic).</summary>
        public HashSet<string> Unlocked = new HashSet<string>();
        public Dictionary<string, Grinding> Grinding = new Dictionary<string, Grinding>();
        public List<News> News = new List<News>();
        /// <summary>Real-life quest status per "arc/episode": 0 inactive, 1 active, 2 complete.</summary>
        public Dictionary<string, int> Quests = new Dictionary<string, int>();
        /// <summary>The quests' keys in the order they became available.</summary>
        public List<string> QuestOrder = new List<string>();
        public int QuestsRead;
        public HashSet<string> QuestsCompletedSeen = new HashSet<string>();
        /// <summary>The last answers sent per arc (evaluation) or comic (quiz).</summary>
        public Dictionary<string, JSONObject> Answers = new Dictionary<string, JSONObject>();

        public EpisodeState Episode(string key)
        {
            EpisodeState state;
            if (!Episodes.TryGetValue(key, out state))
            {
                state = new EpisodeState();
                Episodes.Add(key, state);
            }
            return state;
        }
    }

    internal class EpisodeState
    {
        public bool Unlocked;
        public bool Completed;
        public DateTime CompletedAt;
        public bool BookTrophy;
        public bool AdditionalTrophy;
        public int QuizStar;
        public int PlayDuration;
        public Dictionary<int, int> MiniGameStars = new Dictionary<int, int>();
    }

    internal class Grinding
    {
        public int Star;
        public int Count;
        public DateTime Last;
    }

    internal class News
    {
        public string Id;
        public int Type;
        public string Title;
        public string Message;
        public string IconUrl;
        public DateTime Created;
        public bool Read;
    }

    internal class Score
    {
        public int UserId;
        public long Value;
        public DateTime Time;
        public int Period;
    }

    internal class Voucher
    {
        public string Code;
        public int Quota;
        public string[] Seasons;
        public HashSet<int> Users = new HashSet<int>();
    }
}
