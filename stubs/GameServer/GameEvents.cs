// Stand-in for the game's PHP server: leaderboard events (periods, rule, scores, boards, daily reward recap)
// and the shop (items, packs, purchases and download URLs, unpaid unless a test says otherwise).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    internal partial class Game
    {
        private void AddEventRoutes()
        {
            Add(Auth, "event/period_list", c => J.Obj("period_list", J.Arr(_catalogue.List("periods").Select(J.Copy))));
            Add(Auth, "event/rule", c => J.Obj("rule_text", J.Str(_catalogue.Root, "event_rule") ?? string.Empty));
            Add(Auth, "event/submit_score", SubmitScore);
            Add(Auth, "event/leaderboard", c => Leaderboard(c, false));
            Add(Auth, "event/leaderboard_fb", c => Leaderboard(c, true));
            Add(Auth, "event/daily_reward_recap", DailyRewardRecap);
        }

        private void AddShopRoutes()
        {
            Add(Auth, "shop/get_shop_item_list", ShopItems);
            Add(Auth, "shop/get_shop_item_pack_list", ShopPacks);
            Add(Auth, "shop/purchase_item_pack", PurchasePack);
            Add(Auth, "shop/get_item_url", ItemUrl);
        }

        #region Leaderboard

        /// <summary>The running period: started and not ended; -1 when none runs.</summary>
        private int CurrentPeriod()
        {
            JSONObject period = _catalogue.List("periods").FirstOrDefault(p => J.Int(p, "start_flg", 0) == 1 && J.Int(p, "end_flg", 0) == 0);
            return period == null ? -1 : J.Int(period, "id", -1);
        }

        private JSONObject SubmitScore(Call c)
        {
            long score;
            if (!long.TryParse(J.Str(c.Input, "score"), out score)) throw new ApiError(3001);
            int period = CurrentPeriod();
            if (period < 0) throw new ApiError(3003);
            _scores.Add(new Score { UserId = c.User.Id, Value = score, Time = DateTime.UtcNow, Period = period });
            return J.Obj();
        }

        /// <summary>Each user's best score in the period since the window start, best first.</summary>
        private List<Score> Board(int period, DateTime from, DateTime to, Func<User, bool> who)
        {
            return _scores.Where(s => (period < 0 || s.Period == period) && s.Time >= from && s.Time < to && who(Users[s.UserId]))
                .GroupBy(s => s.UserId)
                .Select(g => g.OrderByDescending(s => s.Value).ThenBy(s => s.Time).First())
                .OrderByDescending(s => s.Value).ThenBy(s => s.Time).ToList();
        }

        /// <summary>Windows by "hp" (the duration): 0 today, 1 the last 7 days, 2 the last 30 days, else all time.</summary>
        private static DateTime WindowStart(int duration)
        {
            DateTime now = DateTime.UtcNow;
            switch (duration)
            {
                case 0: return now.Date;
                case 1: return now.AddDays(-7);
                case 2: return now.AddDays(-30);
                default: return DateTime.MinValue;
            }
        }

        private int Reward(int rank)
        {
            List<JSONObject> rewards = _catalogue.List("leaderboard_rewards");
            return rank >= 1 && rank <= rewards.Count ? rewards[rank - 1].iVal : 0;
        }

        private JSONObject Entry(Score s, int rank)
        {
            User user = Users[s.UserId];
            return J.Obj("rank", rank, "fbid", user.FbToken == null ? string.Empty : "fb" + user.Id, "user_name", user.Name,
                "score", s.Value.ToString(), "last_chara", 0, "leaderboard_reward", Reward(rank));
        }

        /// <summary>"ep" is the period (-1 the running one), "hp" the duration, "page" counts from 0. The Facebook
        /// board holds the players tied to Facebook, and the caller.</summary>
        private JSONObject Leaderboard(Call c, bool facebook)
        {
            int ep = J.Int(c.Input, "ep", -1);
            User me = c.User;
            List<Score> board = Board(ep < 0 ? CurrentPeriod() : ep, WindowStart(J.Int(c.Input, "hp", 3)), DateTime.MaxValue,
                u => !facebook || u.FbToken != null || u == me);
            int myIndex = board.FindIndex(s => s.UserId == me.Id);
            int size = _settings.LeaderboardPageSize;
            int page = Math.Max(0, J.Int(c.Input, "page", 0));
            return J.Obj("my_rank", myIndex < 0 ? "-" : (myIndex + 1).ToString(), "my_last_chara", 0,
                "my_diamond_reward", myIndex < 0 ? 0 : Reward(myIndex + 1), "my_score", myIndex < 0 ? 0L : board[myIndex].Value,
                "leaderboard_data", J.Arr(board.Skip(page * size).Take(size).Select((s, i) => Entry(s, page * size + i + 1))));
        }

        /// <summary>Yesterday's daily board with the reward of each rank, and the caller's rank there (0 if absent).</summary>
        private JSONObject DailyRewardRecap(Call c)
        {
            DateTime today = DateTime.UtcNow.Date;
            List<Score> board = Board(-1, today.AddDays(-1), today, u => true);
            int myIndex = board.FindIndex(s => s.UserId == c.User.Id);
            return J.Obj("leaderboard_data", J.Arr(board.Take(_settings.LeaderboardPageSize).Select((s, i) => Entry(s, i + 1))),
                "rank", myIndex + 1);
        }

        #endregion

        #region Shop

        private JSONObject ShopItem(int id)
        {
            JSONObject item = _catalogue.List("shop_items").FirstOrDefault(i => J.Int(i, "id", -1) == id);
            if (item == null) throw new ApiError(1001);
            return item;
        }

        private JSONObject ShopItems(Call c)
        {
            JSONObject tagsNode = c.Input.GetField("tags");
            List<string> tags = tagsNode == null ? new List<string>() : tagsNode.list.Select(t => t.str).ToList();
            IEnumerable<JSONObject> items = _catalogue.List("shop_items")
                .Where(i => tags.Count == 0 || Catalogue.Strings(i, "tags").Any(tags.Contains))
                .Select(i =>
                {
                    int id = J.Int(i, "id", -1);
                    int owned;
                    c.User.Items.TryGetValue(id, out owned);
                    return J.Obj("id", id, "name", J.Str(i, "name"), "amount", owned, "tags", J.Strs(Catalogue.Strings(i, "tags")),
                        "additional_data", J.Str(i, "additional_data") ?? string.Empty);
                });
            return J.Obj("item_list", J.Arr(items), "coin", c.User.Coin);
        }

        private JSONObject ShopPacks(Call c)
        {
            int itemId = J.Int(ShopItem(J.Int(c.Input, "item_id", -1)), "id", -1);
            return J.Obj("pkg_list", J.Arr(_catalogue.List("shop_packs").Where(p => J.Int(p, "item_id", -1) == itemId)
                .Select(p => J.Obj("id", J.Int(p, "id", -1), "name", J.Str(p, "name"), "desc", J.Str(p, "desc"),
                    "coin_cost", J.Int(p, "coin_cost", 0), "item_amount", J.Int(p, "item_amount", 0)))));
        }

        /// <summary>Refused as unpaid unless a test made purchases paid; a paid pack adds its items.</summary>
        private JSONObject PurchasePack(Call c)
        {
            int packId = J.Int(c.Input, "pack_id", -1);
            JSONObject pack = _catalogue.List("shop_packs").FirstOrDefault(p => J.Int(p, "id", -1) == packId);
            if (pack == null) throw new ApiError(1001);
            if (!PurchasesPaid) throw new ApiError(Unpaid);
            int itemId = J.Int(pack, "item_id", -1);
            int owned;
            c.User.Items.TryGetValue(itemId, out owned);
            c.User.Items[itemId] = owned + J.Int(pack, "item_amount", 0);
            return J.Obj("coin", c.User.Coin);
        }

        /// <summary>Only an item the account owns may be downloaded.</summary>
        private JSONObject ItemUrl(Call c)
        {
            int id = J.Int(ShopItem(J.Int(c.Input, "item_id", -1)), "id", -1);
            int owned;
            if (!c.User.Items.TryGetValue(id, out owned) || owned <= 0) throw new ApiError(Unpaid);
            return J.Obj("url", BaseUrl + "shop/item/" + id);
        }

        #endregion
    }
}
