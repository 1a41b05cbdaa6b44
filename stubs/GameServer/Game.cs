// Stand-in for the game's PHP server: the paths it answers. Every answer is computed from the request and what
// the server keeps; the catalogue is the only fixed data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    internal partial class Game
    {
        internal class Route
        {
            public int Level;
            public Func<Call, JSONObject> Handler;
        }

        private const int App = 0, Reg = 1, Auth = 2;
        /// <summary>Refusal of what is not paid for (purchase, item download, premium arc).</summary>
        private const int Unpaid = 1000;

        public readonly Dictionary<string, Route> Routes = new Dictionary<string, Route>();
        public readonly Dictionary<int, User> Users = new Dictionary<int, User>();
        public string BaseUrl = "http://127.0.0.1/";
        public bool Maintenance;
        public bool PurchasesPaid;

        private readonly ServerSettings _settings;
        private readonly Catalogue _catalogue;
        private readonly Dictionary<string, Device> _devices = new Dictionary<string, Device>();
        private readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();
        private readonly Dictionary<string, Child> _children = new Dictionary<string, Child>();
        private readonly Dictionary<string, Voucher> _vouchers = new Dictionary<string, Voucher>();
        private readonly List<Score> _scores = new List<Score>();
        private int _nextUserId = 1;
        private int _nextObjectId = 1;

        public Game(ServerSettings settings, Catalogue catalogue)
        {
            _settings = settings;
            _catalogue = catalogue;

            // Without a layer of its own: version, device registration and the catalogue.
            Add(App, "util/version", c => J.Obj("server_version", _settings.ServerVersion));
            Add(App, "auth/register_device", RegisterDevice);
            Add(App, "garretra/get_arcs", c => List("arcs"));
            Add(App, "garretra/get_characters", c => List("characters"));
            Add(App, "garretra/get_comics", c => List("comics"));
            Add(App, "garretra/get_commons", c => List("commons"));
            Add(App, "garretra/get_islamic_encyclopedias", c => List("islamic_encyclopedias"));
            Add(App, "garretra/get_kartu_kebaikans", c => List("kartu_kebaikans"));
            Add(App, "garretra/get_mini_games", c => List("mini_games"));
            Add(App, "garretra/get_trivia", c => List("trivia"));
            Add(App, "garretra/get_mini_game_quiz", c => J.Obj("quiz", J.Arr(new[] { J.Copy(_catalogue.Root.GetField("mini_game_quiz")) })));
            Add(App, "garretra/get_rooms", GetRooms);

            // Registered device, no session yet.
            Add(Reg, "auth/login", Login);
            Add(Reg, "auth/login_guest", LoginGuest);
            Add(Reg, "auth/register", RegisterUser);
            Add(Reg, "auth/forgot_password", ForgotPassword);
            Add(Reg, "auth/email_activation", EmailActivation);
            Add(Reg, "auth/session_check", SessionCheck);

            // Logged in.
            Add(Auth, "auth/bind_guest_email", BindGuestEmail);
            Add(Auth, "auth/bind_guest_fb", BindGuestFB);
            Add(Auth, "notification/register", c => { c.User.PushTokens[c.DeviceId] = J.Need(c.Input, "push_token"); return J.Obj(); });
            Add(Auth, "notification/unregister", c => { c.User.PushTokens.Remove(c.DeviceId); return J.Obj(); });
            Add(Auth, "notification/status", c => J.Obj("is_registered", c.User.PushTokens.ContainsKey(c.DeviceId)));
            Add(Auth, "user/profile", Profile);
            Add(Auth, "user/daily_login", c => J.Obj("daily_login_day", DailyLogin(c.User)));
            Add(Auth, "userdata/get_user_data", GetUserData);
            Add(Auth, "userdata/get_child_data", c => ChildData(c.User, ChildOf(c)));
            Add(Auth, "garretra/register_device_login", c => { c.User.Devices.Add(c.DeviceId); return J.Obj(); });
            Add(Auth, "garretra/validate_device", c => J.Obj("is_valid", c.User.Devices.Contains(c.DeviceId) || c.User.Devices.Count < _settings.MaxDevicesPerUser));
            Add(Auth, "garretra/get_unlocked_season_list", c => J.Obj("unlocked_seasons", J.Strs(c.User.UnreadSeasons)));
            Add(Auth, "garretra/set_unlock_seasons_read", c => { c.User.UnreadSeasons.Clear(); return J.Obj(); });
            Add(Auth, "garretra/send_vip_request", SendVipRequest);
            Add(Auth, "voucher/claim", ClaimVoucher);
            AddProgressRoutes();
            AddEventRoutes();
            AddShopRoutes();
        }

        private void Add(int level, string path, Func<Call, JSONObject> handler)
        {
            Routes.Add(path, new Route { Level = level, Handler = handler });
        }

        /// <summary>Plain GET paths: the news banner.</summary>
        public string Get(string path)
        {
            if (path != "news") return null;
            JSONObject news = J.Copy(_catalogue.Root.GetField("news"));
            return news.ToString();
        }

        private JSONObject List(string name)
        {
            return J.Obj(name, J.Arr(_catalogue.List(name).Select(J.Copy)));
        }

        private JSONObject GetRooms(Call c)
        {
            JSONObject ids = c.Input.GetField("room_ids");
            HashSet<string> wanted = new HashSet<string>();
            if (ids != null) foreach (JSONObject id in ids.list) wanted.Add(id.str);
            return J.Obj("rooms", J.Arr(_catalogue.List("rooms")
                .Where(r => wanted.Contains(J.Str(r, "_id")) || wanted.Contains(J.Str(r, "client_id"))).Select(J.Copy)));
        }

        #region Accounts

        private JSONObject RegisterDevice(Call c)
        {
            Device device = FindDevice(c.DeviceId);
            if (device == null)
            {
                device = new Device { Id = c.DeviceId };
                _devices.Add(c.DeviceId, device);
            }
            // Every registration issues a new code; the old one stops signing.
            device.RegCode = Crypto.NewId(16);
            device.Platform = c.Platform;
            return J.Obj("reg_code", device.RegCode);
        }

        public Device FindDevice(string id)
        {
            Device device;
            return _devices.TryGetValue(id ?? string.Empty, out device) ? device : null;
        }

        /// <summary>The session whose id signed this auth text, if any.</summary>
        public Session FindSessionBySignature(string text, string checksum)
        {
            foreach (Session session in _sessions.Values)
            {
                if (Crypto.Checksum(text, session.Id, _settings.AuthHashMethod) == checksum) return session;
            }
            return null;
        }

        private JSONObject NewSession(User user)
        {
            Session session = new Session { Id = Crypto.NewId(16), UserId = user.Id, Expires = DateTime.UtcNow.AddSeconds(_settings.SessionSeconds) };
            _sessions.Add(session.Id, session);
            return J.Obj("session_id", session.Id, "session_expired", J.Unix(session.Expires));
        }

        private User NewUser(string name)
        {
            User user = new User { Id = _nextUserId++, Name = name ?? string.Empty };
            Users.Add(user.Id, user);
            foreach (JSONObject season in _catalogue.List("seasons"))
            {
                if (Catalogue.Flag(season, "allow_access")) user.Seasons.Add(J.Str(season, "_id"));
            }
            AddChild(user, string.IsNullOrEmpty(name) ? "Anak" : name);
            return user;
        }

        public Child AddChild(User user, string name)
        {
            Child child = new Child { Id = NewObjectId(), Name = name, UserId = user.Id };
            List<JSONObject> arcs = _catalogue.List("arcs");
            if (arcs.Count > 0)
            {
                child.Episode(Key(arcs[0], arcs[0].GetField("episodes").list[0])).Unlocked = true;
            }
            user.Children.Add(child);
            _children.Add(child.Id, child);
            return child;
        }

        private string NewObjectId()
        {
            return (_nextObjectId++).ToString("x24");
        }

        private static bool ValidEmail(string email)
        {
            int at = email == null ? -1 : email.IndexOf('@');
            return at > 0 && email.IndexOf('.', at) > at + 1 && !email.EndsWith(".");
        }

        private User ByEmail(string email)
        {
            return Users.Values.FirstOrDefault(u => u.Email != null && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>An account named by its email, guest key or user id (for the test API).</summary>
        public User FindAccount(string account)
        {
            User user = ByEmail(account) ?? Users.Values.FirstOrDefault(u => u.GuestKey == account || u.Id.ToString() == account);
            if (user == null) throw new ArgumentException("no account " + account);
            return user;
        }

        private void CheckNewCredentials(string email, string password)
        {
            if (!ValidEmail(email)) throw new ApiError(2010);
            if (password == null || password.Length < 6) throw new ApiError(2011);
            if (ByEmail(email) != null) throw new ApiError(1000);
        }

        private JSONObject Login(Call c)
        {
            User user;
            if (J.Str(c.Input, "login_type") == "fb")
            {
                string token = J.Need(c.Input, "fb_token");
                user = Users.Values.FirstOrDefault(u => u.FbToken == token);
                if (user == null)
                {
                    user = NewUser(J.Str(c.Input, "name"));
                    user.FbToken = token;
                }
            }
            else
            {
                user = ByEmail(J.Need(c.Input, "email"));
                if (user == null) throw new ApiError(2009);
                if (user.Password != J.Str(c.Input, "password")) throw new ApiError(2012);
            }
            JSONObject answer = NewSession(user);
            answer.AddField("daily_login_day", DailyLogin(user));
            return answer;
        }

        private JSONObject LoginGuest(Call c)
        {
            string key = J.Str(c.Input, "session_key");
            User user = string.IsNullOrEmpty(key) ? null : Users.Values.FirstOrDefault(u => u.IsGuest && u.GuestKey == key);
            if (user == null)
            {
                user = NewUser(null);
                user.IsGuest = true;
                user.GuestKey = Crypto.NewId(16);
            }
            JSONObject answer = J.Obj("session_key", user.GuestKey);
            answer.Merge(NewSession(user));
            return answer;
        }

        private JSONObject RegisterUser(Call c)
        {
            string email = J.Str(c.Input, "email");
            string password = J.Str(c.Input, "password");
            CheckNewCredentials(email, password);
            User user = NewUser(J.Str(c.Input, "name"));
            user.Email = email;
            user.Password = password;
            user.ActivationMails++;
            return J.Obj();
        }

        private JSONObject ForgotPassword(Call c)
        {
            User user = ByEmail(J.Need(c.Input, "email"));
            if (user == null) throw new ApiError(2009);
            user.PasswordResets++;
            return J.Obj();
        }

        private JSONObject EmailActivation(Call c)
        {
            User user = ByEmail(J.Need(c.Input, "email"));
            if (user == null) throw new ApiError(2009);
            if (user.Activated) throw new ApiError(2022);
            user.ActivationMails++;
            return J.Obj();
        }

        private JSONObject SessionCheck(Call c)
        {
            Session session;
            if (!_sessions.TryGetValue(J.Need(c.Input, "session_id"), out session)) throw new ApiError(2018);
            if (session.Expires <= DateTime.UtcNow) throw new ApiError(2004);
            session.Expires = DateTime.UtcNow.AddSeconds(_settings.SessionSeconds);
            return J.Obj("session_expired", J.Unix(session.Expires));
        }

        private User GuestOf(Call c)
        {
            if (!c.User.IsGuest || c.User.GuestKey != J.Str(c.Input, "session_key")) throw new ApiError(2000);
            return c.User;
        }

        private JSONObject BindGuestEmail(Call c)
        {
            User user = GuestOf(c);
            string email = J.Str(c.Input, "email");
            string password = J.Str(c.Input, "password");
            CheckNewCredentials(email, password);
            user.Email = email;
            user.Password = password;
            if (!string.IsNullOrEmpty(J.Str(c.Input, "name"))) user.Name = J.Str(c.Input, "name");
            user.IsGuest = false;
            user.ActivationMails++;
            return J.Obj();
        }

        private JSONObject BindGuestFB(Call c)
        {
            User user = GuestOf(c);
            string token = J.Need(c.Input, "fb_token");
            if (Users.Values.Any(u => u.FbToken == token)) throw new ApiError(1000);
            user.FbToken = token;
            user.IsGuest = false;
            return J.Obj();
        }

        /// <summary>Counts days in a row: a login on the next day adds one, a gap starts again at 1.</summary>
        private int DailyLogin(User user)
        {
            DateTime today = DateTime.UtcNow.Date;
            if (user.LastDailyLogin != today)
            {
                user.DailyLoginDay = user.LastDailyLogin == today.AddDays(-1) ? user.DailyLoginDay + 1 : 1;
                user.LastDailyLogin = today;
            }
            return user.DailyLoginDay;
        }

        private JSONObject Profile(Call c)
        {
            User user = c.User;
            int trophies = user.Children.Sum(ch => ch.Episodes.Values.Count(e => e.BookTrophy) + ch.Episodes.Values.Count(e => e.AdditionalTrophy));
            int matches = _scores.Count(s => s.UserId == user.Id);
            return J.Obj("user_data", J.Obj("userid", user.Id, "name", user.Name, "trophy", trophies, "totalmatch", matches,
                "win", 0, "lose", 0, "draw", 0, "coin", user.Coin, "num_bomb", 0, "num_frenzy", 0, "leaderboard_reward", 0));
        }

        private JSONObject GetUserData(Call c)
        {
            User user = c.User;
            // The first child is always open; more children need a premium account.
            List<JSONObject> childs = user.Children.Select((ch, i) => J.Obj("id", ch.Id, "name", ch.Name, "is_lock", i > 0 && !user.Premium)).ToList();
            return J.Obj("user_id", user.Id.ToString(), "name", user.Name, "email", user.Email ?? string.Empty,
                "pass_length", user.Password == null ? 0 : user.Password.Length, "is_premium_member", user.Premium,
                "is_send_update_to_email", false,
                "total_new_child_news", user.Children.Count(ch => ch.News.Any(n => !n.Read)),
                "total_new_messages", user.Children.Sum(ch => ch.News.Count(n => !n.Read)),
                "childs", J.Arr(childs), "vip_status", J.Bools(user.Vip), "unlocked_seasons", J.Strs(user.UnreadSeasons));
        }

        private JSONObject SendVipRequest(Call c)
        {
            Child child = ChildOf(c);
            // Only a message to the parent: VIP stays unpaid until the account is made VIP.
            c.User.VipRequests++;
            AddNews(child, 2, "Permintaan VIP", child.Name + " meminta akses VIP.");
            return J.Obj();
        }

        private JSONObject ClaimVoucher(Call c)
        {
            Voucher voucher;
            if (!_vouchers.TryGetValue(J.Need(c.Input, "voucher"), out voucher)) throw new ApiError(6001);
            if (!voucher.Users.Contains(c.User.Id))
            {
                if (voucher.Users.Count >= voucher.Quota) throw new ApiError(6005);
                voucher.Users.Add(c.User.Id);
                foreach (string season in voucher.Seasons) UnlockSeason(c.User, season);
            }
            return J.Obj("unlocked_seasons", J.Strs(voucher.Seasons));
        }

        public void UnlockSeason(User user, string seasonId)
        {
            string id = _catalogue.ServerId("seasons", seasonId);
            if (user.Seasons.Add(id)) user.UnreadSeasons.Add(id);
        }

        public void AddVoucher(string code, int quota, string[] seasons)
        {
            _vouchers[code] = new Voucher { Code = code, Quota = quota, Seasons = seasons.Select(s => _catalogue.ServerId("seasons", s)).ToArray() };
        }

        public void SetVip(string account, bool[] flags)
        {
            User user = FindAccount(account);
            for (int i = 0; i < user.Vip.Length; i++) user.Vip[i] = i < flags.Length && flags[i];
        }

        public int Count(string what)
        {
            switch (what)
            {
                case "users": return Users.Count;
                case "sessions": return _sessions.Count;
                case "devices": return _devices.Count;
                case "vip_requests": return Users.Values.Sum(u => u.VipRequests);
                case "password_resets": return Users.Values.Sum(u => u.PasswordResets);
                case "activation_mails": return Users.Values.Sum(u => u.ActivationMails);
                default: throw new ArgumentException("unknown counter " + what);
            }
        }

        #endregion
    }
}
