/*
 * Holds the connection settings as public fields of a component singleton; request classes read
 * them through Instance, for example the registration layer's hash method or the delete-news path.
 * Because Unity serializes public fields, a ServerSetting placed in a scene can carry values that
 * differ from these initialisers, while one created on demand by SingletonX starts with them.
 */
using System;

namespace LansaRen.Core.Util
{
    /// <summary>
    /// Settings of the game server connection: its address, the secrets the envelopes are signed with and
    /// the path of every request. The address comes from the setting GARRETRA_SERVER_URL, else this machine.
    /// </summary>
    public class ServerSetting : SingletonX<ServerSetting>
    {
        /// <summary>
        /// The environment variable is read when the component is created; if it is unset, the
        /// fixed default applies. baseUrl repeats the same lookup, so both start equal.
        /// </summary>
        public string serverUrl = Environment.GetEnvironmentVariable("GARRETRA_SERVER_URL") ?? "http://127.0.0.1:5080/";
        public string baseUrl = Environment.GetEnvironmentVariable("GARRETRA_SERVER_URL") ?? "http://127.0.0.1:5080/";
        public int serverVersion = 1;

        public string appSecret = "garretra-app-secret";
        /// <summary>
        /// One hash method name for each CheckLevel layer: app, registration and auth.
        /// </summary>
        public string appHashMethod = "md5";
        /// <summary>
        /// RegisterBaseRequest uses this both to sign outgoing reg_data with RegCode and to check
        /// the answer's reg_checksum; if client and server differ, every answer fails at
        /// CheckLevel.Middle.
        /// </summary>
        public string regHashMethod = "md5";
        public string authHashMethod = "md5";
        public bool encryptAuthData = false;
        /// <summary>
        /// SecurityLib's 256-bit block needs an IV of exactly 32 UTF-8 bytes, or it returns null;
        /// this default is 32 ASCII characters.
        /// </summary>
        public string authEncryptIv = "garretra-auth-encrypt-iv-32bytes";

        /// <summary>
        /// Paths are relative and have no leading slash; the default base addresses end in one. The
        /// part before the slash names the server module.
        /// </summary>
        public string versionPath = "util/version";

        public string registerDevicePath = "auth/register_device";
        public string loginPath = "auth/login";
        public string loginAsGuestPath = "auth/login_guest";
        public string registerUserPath = "auth/register";
        public string forgotPasswordPath = "auth/forgot_password";
        public string emailActivationPath = "auth/email_activation";
        public string sessionCheckPath = "auth/session_check";
        public string bindGuestEmailPath = "auth/bind_guest_email";
        public string bindGuestFBPath = "auth/bind_guest_fb";

        public string pushNotifRegPath = "notification/register";
        public string pushNotifUnregPath = "notification/unregister";
        public string pushNotifStatusPath = "notification/status";

        public string profilePath = "user/profile";
        public string dailyLoginPath = "user/daily_login";

        /// <summary>
        /// From here on, most fields are named with a module prefix instead of a Path suffix; both
        /// kinds are plain relative paths.
        /// </summary>
        public string userdataGetUserData = "userdata/get_user_data";
        public string userdataGetChildData = "userdata/get_child_data";
        public string userGetParentNews = "user/get_parent_news";
        /// <summary>
        /// DeleteParentNewsRequest sends its child and news ids to this path.
        /// </summary>
        public string userDeleteParentNews = "user/delete_parent_news";
        public string userSetCharacterUnlocked = "user/set_character_unlocked";
        public string userSetIslamicEncyclopediaUnlocked = "user/set_islamic_encyclopedia_unlocked";
        public string userSetKartuKebaikanUnlocked = "user/set_kartu_kebaikan_unlocked";
        public string userSetTriviumUnlockedCompleted = "user/set_trivium_unlocked";
        public string userSendRequestUnlockArc = "user/send_request_unlock_arc";

        public string episodeSetAdditionalTrophyCompleted = "episode/set_additional_trophy_completed";
        public string episodeSetBookTrophyCompleted = "episode/set_book_trophy_completed";
        public string episodeSetEpisodeCompleted = "episode/set_episode_completed";
        public string evaluationSetEvaluationAnswer = "evaluation/set_evaluation_answer";
        public string evaluationSetQuizAnswer = "evaluation/set_quiz_answer";

        public string minigameSetMinigameStar = "minigame/set_minigame_star";
        public string minigameSetMinigameEpisodeStar = "minigame/set_minigame_episode_star";

        public string dailyRewardRecapPath = "event/daily_reward_recap";
        public string leaderboardFBPath = "event/leaderboard_fb";
        public string leaderboardPath = "event/leaderboard";
        public string periodListPath = "event/period_list";
        public string submitScorePath = "event/submit_score";
        public string eventRulePath = "event/rule";

        /// <summary>
        /// The garretra module covers game content lookups and per-child progress flags, such as
        /// marking an arc played or seasons read.
        /// </summary>
        public string garretraGetArcs = "garretra/get_arcs";
        public string garretraGetCharacters = "garretra/get_characters";
        public string garretraGetComics = "garretra/get_comics";
        public string garretraGetCommons = "garretra/get_commons";
        public string garretraGetIslamicEncyclopedias = "garretra/get_islamic_encyclopedias";
        public string garretraGetKartuKebaikans = "garretra/get_kartu_kebaikans";
        public string garretraGetMiniGameQuiz = "garretra/get_mini_game_quiz";
        public string garretraGetMiniGames = "garretra/get_mini_games";
        public string garretraGetRealLifeQuestProgressList = "garretra/get_real_life_quest_progress_list";
        public string garretraGetRooms = "garretra/get_rooms";
        public string garretraGetTrivia = "garretra/get_trivia";
        public string garretraGetUnlockedSeasonList = "garretra/get_unlocked_season_list";
        public string garretraMarkArcAsPlayed = "garretra/mark_arc_as_played";
        public string garretraRegisterDeviceLogin = "garretra/register_device_login";
        public string garretraSetActiveRealLifeQuest = "garretra/set_active_real_life_quest";
        public string garretraSetComicUnlocked = "garretra/set_comic_unlocked";
        public string garretraSetParentNewsRead = "garretra/set_parent_news_read";
        public string garretraSetRealLifeQuestRead = "garretra/set_real_life_quest_read";
        public string garretraSetUnlockSeasonsRead = "garretra/set_unlock_seasons_read";
        public string garretraValidateDevice = "garretra/validate_device";
        public string garretraSendVipRequest = "garretra/send_vip_request";

        /// <summary>
        /// Shop paths cover listing items and packs, fetching an item's URL and buying a pack.
        /// </summary>
        public string shopGetItemUrl = "shop/get_item_url";
        public string shopGetShopItemList = "shop/get_shop_item_list";
        public string shopGetShopItemPackList = "shop/get_shop_item_pack_list";
        public string shopPurchaseItemPack = "shop/purchase_item_pack";
    }
}
