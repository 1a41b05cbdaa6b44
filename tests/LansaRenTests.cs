/*
 * Drives the LansaRen client's managers and request classes against a locally run game server,
 * then checks both the client's state and the server's record counts. Each test logs in or starts
 * the client through shared helpers. It then sends requests either through Run, which carries a
 * manager call through to its callbacks, or through Answer, which hands a completion delegate to a
 * request and yields the result that delegate receives. Login state lives in statics such as
 * AuthBaseRequest.SessionId and RegisterBaseRequest.RegCode and in secure save data, so tests that
 * change them put them back or replace them before the next step. Server settings and answer
 * filters set mid-test shape only the answers that follow.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;
using LansaRen.PHPServerConn.HttpRequest.Auth;
using LansaRen.PHPServerConn.HttpRequest.Episode;
using LansaRen.PHPServerConn.HttpRequest.Evaluation;
using LansaRen.PHPServerConn.HttpRequest.GARRETRA;
using LansaRen.PHPServerConn.HttpRequest.Minigame;
using LansaRen.PHPServerConn.HttpRequest.Notification;
using LansaRen.PHPServerConn.HttpRequest.Payment;
using LansaRen.PHPServerConn.HttpRequest.Shop;
using LansaRen.PHPServerConn.HttpRequest.User;
using LansaRen.PHPServerConn.Manager;
using UnityEngine;
using Xunit;

namespace GARRETRA.Tests
{
    /// <summary>The LansaRen client against the game server stand-in.</summary>
    public class LansaRenTests : ServerFixture
    {
        /// <summary>
        /// The account address shared by every email login in these tests; the season unlock and
        /// the expired-session login reuse it.
        /// </summary>
        private const string Email = "ibu@contoh.id";

        [Fact]
        public void AuthManager_RegistersLogsInBindsGuestsAndLogsOut()
        {
            // InitServerManager yields null when the start succeeds and a reason string otherwise,
            // as "ServerError 3" and "VersionToOld 0" show further down.
            Assert.Null(InitServerManager());
            AuthManager auth = AuthManager.Instance;
            // ok has three states: null until a callback fires, true for a successful registration
            // or login, and false for a failed login. It is set back to null before the Facebook
            // login so that a true left over from an earlier step cannot pass that check.
            bool? ok = null;
            int failure = 0;
            auth.OnRegisterSuccess = () => ok = true;
            auth.OnLoginSuccess = () => ok = true;
            // The failure handler keeps the code, so the wrong-password case can check which error
            // the client reported.
            auth.OnLoginFailed = code => { ok = false; failure = code; };
            BaseActionResult bound = null;
            auth.OnBindGuestComplete = r => bound = r;

            Run(() => auth.RegisterEmail(Email, "rahasia1", "Ibu"));
            Assert.True(ok);
            Run(() => auth.ResendActivationEmail(Email));
            Run(() => auth.ResetPassword(Email));
            // Two activation mails are counted: the registration sends one and the resend a
            // second. The reset adds a single password_resets record.
            Assert.Equal(2, Server.Count("activation_mails"));
            Assert.Equal(1, Server.Count("password_resets"));

            // A wrong password ends in OnLoginFailed with code 5, while the log shows the server's
            // own code 2012 from the reg layer. The client stays logged out.
            Run(() => auth.LoginEmail(Email, "salah"));
            Assert.False(ok);
            Assert.Equal(5, failure);
            Assert.True(Logged("Reg request error (2012)"));
            Assert.False(auth.IsLoggedIn);

            Run(() => auth.LoginEmail(Email, "rahasia1"));
            Assert.True(ok);
            Assert.Equal(AuthManager.LoginType.Email, auth.LoginState);
            Assert.Equal(1, auth.DailyLoginDayCount);
            // The manager reports the same session that the request layer holds statically. Logout
            // empties that static, so a later signed request would go out without a session.
            Assert.Equal(AuthBaseRequest.SessionId, auth.SessionId);
            auth.Logout();
            Assert.False(auth.IsLoggedIn);
            Assert.Equal(string.Empty, AuthBaseRequest.SessionId);

            // A guest binds an email; a second guest binds Facebook, whose token later logs in to that same account.
            ProfileActionResult profile = null;
            // The profile callback is kept so the chained GetProfile below can be waited for.
            auth.OnGetProfileCompleted = r => profile = r;
            // The success handler is replaced so that each later login also fetches the profile.
            // RunUntil then waits until that chained request has answered.
            auth.OnLoginSuccess = () => { ok = true; auth.GetProfile(); };   // a success handler may start the next request
            // A guest login needs no credentials, so the method group is passed straight to Run.
            Run(auth.LoginAsGuest);
            Assert.True(Engine.RunUntil(() => profile != null) && profile.IsSuccess);
            Assert.Equal(AuthManager.LoginType.Guest, auth.LoginState);
            // Binding turns the guest account into an email account in place: LoginState moves
            // from Guest to Email, and OnBindGuestComplete reports success.
            Run(() => auth.BindGuestWithEmail("ayah@contoh.id", "rahasia2"));
            Assert.True(bound.IsSuccess);
            Assert.Equal(AuthManager.LoginType.Email, auth.LoginState);
            auth.Logout();
            Run(auth.LoginAsGuest);
            // A second guest, created after the logout above, binds a Facebook token instead. The
            // same token is used by LoginFB below.
            Run(() => auth.BindGuestWithFB("fb-token"));
            Assert.Equal(AuthManager.LoginType.FB, auth.LoginState);
            auth.Logout();
            ok = null;
            Run(() => auth.LoginFB("fb-token"));
            Assert.True(ok);
            // There are three users: the first email account and the two guests, one bound to
            // email and one to Facebook. The Facebook login finds the bound account and adds none.
            Assert.Equal(3, Server.Count("users"));
        }

        [Fact]
        public void AuthManager_NextStartChecksTheSavedSessionThenLogsTheDay()
        {
            // Logging in through AuthManager saves the session where the next start reads it.
            LogInWithAuthManager();
            string session = AuthManager.Instance.SessionId;

            // Restart starts the client again and, like InitServerManager, yields null on success.
            // The fresh AuthManager.Instance then checks the saved session with the server.
            Assert.Null(Restart());
            AuthManager auth = AuthManager.Instance;
            Assert.True(auth.IsLoggedIn);
            Assert.Equal(session, auth.SessionId);
            Assert.Equal(AuthManager.LoginType.Email, auth.LoginState);
            // The day the restart logs still leaves the count at 1.
            Assert.Equal(1, auth.DailyLoginDayCount);
        }

        [Fact]
        public void SessionsThatEndedAreRefused()
        {
            // Unknown: the server restarted and forgot the saved session; the check at the next start logs the user out.
            LogInWithAuthManager();
            // A new Server instance knows none of the sessions the old one issued, so the saved
            // session is unknown to it at the next start.
            Server.Stop();
            Server = new GameServer.Server();
            Server.Start();
            Assert.Null(Restart());
            Assert.False(AuthManager.Instance.IsLoggedIn);
            Assert.Equal(AuthManager.LoginType.None, AuthManager.Instance.LoginState);
            // The "?" default would come back if the key were missing, so an empty result shows
            // the client wrote the key empty when it logged out.
            Assert.Equal(string.Empty, SaveData.GetSecureString(Constant.DataKeyLoginSessionId, "?"));

            // Expired: the server still knows the session, signs with it and answers its auth error.
            LogIn();
            // With SessionSeconds at 0, the next login hands out a session that IsSessionValid
            // already rejects, yet the client still holds it to sign with.
            Server.Settings.SessionSeconds = 0;
            Answer<LoginActionResult>(d => { var q = new LoginRequest(); q.OnLoginRequestComplete = d; q.SendRequestEmail(Email, "rahasia1"); });
            Assert.False(AuthBaseRequest.IsSessionValid());
            // The profile request still goes out with the expired session. The server answers with
            // its auth error, which the client reports as code 6 and logs as 2004.
            Assert.Equal(6, Answer<ProfileActionResult>(d => { var q = new ProfileRequest(); q.OnProfileRequestComplete = d; q.SendRequest(); }).ErrorCode);
            Assert.True(Logged("Auth request error (2004)"));
        }

        [Fact]
        public void AnswersThatDoNotVerifyAreRefused()
        {
            // Changed on the way: the app layer's checksum fails, and the start reports a server error.
            Server.AnswerFilter = a => a.Replace("\"server_version\":1", "\"server_version\":0");
            Assert.Equal("ServerError 3", InitServerManager());
            Assert.True(Logged("App Level checksum is not Valid!"));
            // Clearing the filter lets the login below receive unchanged answers.
            Server.AnswerFilter = null;

            // A registration code the server did not issue: the reg layer of its answer does not verify.
            LogIn();
            // The real code is kept so it can be put back before the session step; otherwise that
            // step would fail on the reg layer first.
            string regCode = RegisterBaseRequest.RegCode;
            RegisterBaseRequest.RegCode = "stale";
            Assert.Equal(3, Answer<LoginActionResult>(d => { var q = new LoginRequest(); q.OnLoginRequestComplete = d; q.SendRequestEmail(Email, "rahasia1"); }).ErrorCode);
            Assert.True(Logged("Reg Level checksum is not Valid!"));

            // A session the server never issued: it cannot sign its answer with it.
            RegisterBaseRequest.RegCode = regCode;
            // A well-formed session whose expiry is an hour ahead passes the client's own validity
            // check. The request is therefore sent, and only the answer's auth-layer checksum
            // fails, again as code 3.
            AuthBaseRequest.SetSession("00112233445566778899aabbccddeeff", DateTime.UtcNow.AddHours(1));
            Assert.Equal(3, Answer<ProfileActionResult>(d => { var q = new ProfileRequest(); q.OnProfileRequestComplete = d; q.SendRequest(); }).ErrorCode);
            Assert.True(Logged("Auth Level checksum is not Valid!"));
        }

        [Fact]
        public void EncryptedAuthDataTravelsBothWays()
        {
            // With encryptAuthData on, auth_data travels as a single string value instead of a
            // JSON object, and the two log checks tell these forms apart.
            ServerSetting.Instance.encryptAuthData = true;
            // LogIn returns the id of the child used by child requests. A non-empty id shows that
            // the client still read the login answer with the setting on.
            string child = LogIn();

            Assert.False(string.IsNullOrEmpty(child));
            Assert.True(Logged("\"auth_data\":\""));
            Assert.False(Logged("\"auth_data\":{"));
        }

        [Fact]
        public void PHPServerManager_ChecksVersionRegistersAndValidatesTheDevice()
        {
            // A server version of 2 makes this client too old, so the start reports "VersionToOld
            // 0".
            Server.SetServerVersion(2);
            Assert.Equal("VersionToOld 0", InitServerManager());
            Server.SetServerVersion(1);
            Assert.Null(InitServerManager());
            // A successful start yields a registration code, keeps it in secure save data and
            // records one device on the server.
            Assert.NotEmpty(RegisterBaseRequest.RegCode);
            Assert.Equal(RegisterBaseRequest.RegCode, SaveData.GetSecureString(Constant.DataKeyManagerRegCode, string.Empty));
            Assert.Equal(1, Server.Count("devices"));

            // One device per account: this one registers its login; another device is then not valid.
            Server.Settings.MaxDevicesPerUser = 1;
            Run(() => AuthManager.Instance.RegisterEmail(Email, "rahasia1", "Ibu"));
            Run(() => AuthManager.Instance.LoginEmail(Email, "rahasia1"));
            // valid sends a fresh ValidateDeviceRequest on each call, so it reflects whichever
            // device id SystemInfo reports at that moment.
            Func<bool> valid = () => Answer<ValidateDeviceResult>(d => { var q = new ValidateDeviceRequest(); q.OnCompleted = d; q.SendRequest(); }).IsValid;
            Assert.True(Answer<BaseActionResult>(d => { var q = new RegisterDeviceLoginRequest(); q.OnCompleted = d; q.SendRequest(); }).IsSuccess);
            Assert.True(valid());
            string own = SystemInfo.deviceUniqueIdentifier;
            // Changing the reported device id makes the next requests come from a second device.
            // The finally block restores the own id so that later requests use it again.
            SystemInfo.deviceUniqueIdentifier = "tablet-2";
            try
            {
                // The second device registers itself but not a login. Under the limit of one
                // device, it is not valid.
                Answer<RegisterDeviceActionResult>(d => { var q = new RegisterDeviceRequest(); q.OnRegDeviceRequestComplete = d; q.SendRequest(); });
                Assert.False(valid());
            }
            finally
            {
                SystemInfo.deviceUniqueIdentifier = own;
            }
        }

        [Fact]
        public void UserAndChildData_ShowWhatTheChildUnlocked()
        {
            string child = LogIn();
            // A fresh account has five VIP flags, all false, which is what new bool[5] compares
            // against.
            GARRETRAUserData user = Answer<UserDataActionResult>(d => { var q = new GetUserDataRequest(); q.OnUserDataActionCompleted = d; q.SendRequest(); }).UserData;
            Assert.Equal("Ibu", user.Name);
            Assert.Equal(new bool[5], user.VipStatus);
            Assert.Equal("Ibu", Answer<ProfileActionResult>(d => { var q = new ProfileRequest(); q.OnProfileRequestComplete = d; q.SendRequest(); }).UserProfile.Name);

            // Each unlock names the child, arc and episode; the child data read at the end shows
            // every one of them.
            Assert.True(Answer<SetCharaUnlockResult>(d => { var q = new SetCharaUnlockRequest(); q.OnCompleted = d; q.SendRequest(child, "Arc1", "Ep01", "Hero02"); }).IsSuccess);
            Assert.True(Answer<EncyUnlockResult>(d => { var q = new SetEncyUnlockRequest(); q.OnCompleted = d; q.SendRequest(child, "Arc1", "Ep01", "Ency01"); }).IsSuccess);
            Assert.True(Answer<BaseActionResult>(d => { var q = new SetKartuKebaikanUnlockRequest(); q.OnCompleted = d; q.SendRequest(child, "Arc1", "Ep01"); }).IsSuccess);
            Assert.True(Answer<BaseActionResult>(d => { var q = new SetComicUnlockedRequest(); q.OnCompleted = d; q.SendRequest(child, "Arc1", "Ep01"); }).IsSuccess);
            // Unlocking the trivium of Ep02 answers with that trivium's id.
            Assert.Equal("trivia_01", Answer<TriviumCompletedResult>(d => { var q = new SetTriviumUnlockRequest(); q.OnCompleted = d; q.SendRequest(child, "Arc1", "Ep02"); }).TriviumId);
            // unlockArc returns the error code, which is 0 when the arc opens. Arc3 gives 6 until
            // a season opens it.
            Func<string, int> unlockArc = arc => Answer<BaseActionResult>(d => { var q = new UnlockArcRequest(); q.OnCompleted = d; q.SendRequest(child, arc); }).ErrorCode;
            Assert.Equal(0, unlockArc("Arc2"));
            Assert.Equal(6, unlockArc("Arc3"));

            // A season opened for the account (as a voucher does) opens its premium arc, and is listed until read.
            Server.UnlockSeason(Email, "S2");
            // unlockedSeasons asks the server afresh on each call. The season opened on the server
            // side is listed under its server id until SetUnlockSeasonsReadRequest marks it read;
            // after that the list is empty.
            Func<string[]> unlockedSeasons = () => Answer<GetUnlockedSeasonListResult>(d => { var q = new GetUnlockedSeasonListRequest(); q.OnCompleted = d; q.SendRequest(); }).UnlockedSeasons;
            Assert.Equal(new[] { "season_02" }, unlockedSeasons());
            Assert.Equal(0, unlockArc("Arc3"));
            Assert.True(Answer<BaseActionResult>(d => { var q = new SetUnlockSeasonsReadRequest(); q.OnCompleted = d; q.SendRequest(); }).IsSuccess);
            Assert.Empty(unlockedSeasons());

            // The arcs come in catalogue order (Arc1, Arc2, Arc3), so Arcs[0].Episodes[0] is Arc1
            // Ep01, and Arcs[1] and Arcs[2] show the two unlocked arcs.
            GARRETRAChildData data = Answer<ChildDataActionResult>(d => { var q = new GetChildDataRequest(); q.OnChildDataActionCompleted = d; q.SendRequest(child); }).ChildData;
            EpisodeProgressData episode = data.Arcs[0].Episodes[0];
            Assert.False(episode.FoundCharacters[0].IsLock);
            Assert.True(episode.IslamicEncyclopedia[0].IsFound);
            Assert.False(episode.Kartukebaikan.IsLock);
            Assert.True(episode.Comic.IsFound);
            Assert.True(data.Arcs[0].Episodes[1].Trivium.IsFound);
            Assert.False(data.Arcs[1].IsLock);
            Assert.False(data.Arcs[2].IsLock);
        }

        [Fact]
        public void CatalogueRequests_ReadTheServersCatalogue()
        {
            // The catalogue holds three arcs, converted here to their client ids. The counts below
            // are the sizes of the server's catalogue lists.
            Assert.Equal(new[] { "Arc1", "Arc2", "Arc3" }, Array.ConvertAll(Answer<GetArcsResult>(d => { var q = new GetArcsRequest(); q.OnGetArcsRequestCompleted = d; q.SendRequest(); }).Arcs, a => a.ClientId));
            Assert.Equal(3, Answer<GetCharactersResult>(d => { var q = new GetCharactersRequest(); q.OnGetCharactersRequestCompleted = d; q.SendRequest(); }).Characters.Length);
            Assert.Equal(2, Answer<GetComicsResult>(d => { var q = new GetComicsRequest(); q.OnGetComicsRequestCompleted = d; q.SendRequest(); }).Comics[0].QuizQuestions.Length);
            Assert.Equal(2, Answer<GetCommonsResult>(d => { var q = new GetCommonsRequest(); q.OnGetCommonsRequestCompleted = d; q.SendRequest(); }).Commons.Length);
            Assert.Equal(3, Answer<GetIslamicEncyclopediasResult>(d => { var q = new GetIslamicEncyclopediasRequest(); q.OnGetIslamicEncyclopediasRequestCompleted = d; q.SendRequest(); }).IslamicEncyclopedias.Length);
            Assert.Equal(2, Answer<GetKartuKebaikansResult>(d => { var q = new GetKartuKebaikansRequest(); q.OnGetKartuKebaikansRequestCompleted = d; q.SendRequest(); }).KartuKebaikans.Length);
            Assert.NotNull(Answer<GetMiniGameQuizResult>(d => { var q = new GetMiniGameQuizRequest(); q.OnGetMiniGameQuizRequestCompleted = d; q.SendRequest(); }).Quiz);
            Assert.Equal(3, Answer<GetMiniGamesResult>(d => { var q = new GetMiniGamesRequest(); q.OnGetMiniGamesRequestCompleted = d; q.SendRequest(); }).MiniGames.Length);
            Assert.Equal(3, Answer<GetTriviaResult>(d => { var q = new GetTriviaRequest(); q.OnGetTriviaRequestCompleted = d; q.SendRequest(); }).Trivia.Length);
            // Rooms can be asked for in either id form, "Room01" or "room_03", and both come back
            // under their client ids.
            var rooms = Answer<GetRoomsResult>(d => { var q = new GetRoomsRequest(); q.OnGetRoomsRequestCompleted = d; q.SendRequest(new[] { "Room01", "room_03" }); }).Rooms;
            Assert.Equal(new[] { "Room01", "Room03" }, Array.ConvertAll(rooms, r => r.ClientId));
        }

        [Fact]
        public void EpisodeQuizAndEvaluationResults_AreKeptForTheChild()
        {
            string child = LogIn();
            // Completing Ep01 unlocks Ep02. The answer names it, and the child data later shows it
            // unlocked. The 120 is passed as given.
            EpisodeCompletedActionResult done = Answer<EpisodeCompletedActionResult>(d => { var q = new SetEpisodeCompletedRequest(); q.OnEpisodeCompletedActionComplete = d; q.SendRequest(child, "Arc1", "Ep01", 120); });
            Assert.Equal("Ep02", done.NextUnlockEpisodeId);
            // Each trophy adds one energy point: the book trophy gives 1, and the additional
            // trophy brings the total to 2, the value the child data reports.
            Assert.Equal(1, Answer<BookTrophyCompletedActionResult>(d => { var q = new SetBookTrophyCompletedRequest(); q.OnBookTrophyCompletedActonComplete = d; q.SendRequest(child, "Arc1", "Ep01"); }).EnergiKebaikan);
            Assert.Equal(2, Answer<AdditionalTrophyCompletedActionResult>(d => { var q = new SetAdditionalTrophyCompletedRequest(); q.OnAdditionalTrophyCompletedActionComplete = d; q.SendRequest(child, "Arc1", "Ep01"); }).EnergiKebaikan);
            // The same one right and one wrong answer are sent as the comic's quiz and as the
            // arc's evaluation.
            AnswerData[] answers = { new AnswerData("Q1", true), new AnswerData("Q2", false) };
            Assert.True(Answer<BaseActionResult>(d => { var q = new SetQuizAnswerRequest(); q.OnSetQuizAnswerActionCompleted = d; q.SendRequest(child, "Comic01", answers); }).IsSuccess);
            Assert.True(Answer<BaseActionResult>(d => { var q = new SetEvaluationAnswerRequest(); q.OnSetEvaluationAnswerActionCompleted = d; q.SendRequest(child, "Arc1", answers); }).IsSuccess);
            // A grinding star of 3 for the Memory game is the child's first grinding entry, so
            // GrindingCount is 1 and the child data later reads GrindingStar 3.
            Assert.Equal(1, Answer<SetMinigameStarActionResult>(d => { var q = new SetMinigameStarRequest(); q.OnSetMinigameStarActionCompleted = d; q.SendRequest(child, "Memory", 3); }).GrindingCount);
            // Mini-game index 0 of Ep01 gets 2 stars, which are read back as
            // Minigames[0].EpisodeStar.
            Assert.True(Answer<SetMinigameEpisodeStarActionResult>(d => { var q = new SetMinigameEpisodeStarRequest(); q.OnSetMiniGameEpisodeStarActionCompleted = d; q.SendRequest(child, "Arc1", "Ep01", 0, 2); }).IsSuccess);
            // Marking the arc as played answers with a date later than now, and HasPlayed turns
            // true.
            Assert.True(Answer<MarkArcAsPlayedResult>(d => { var q = new MarkArcAsPlayedRequest(); q.OnCompleted = d; q.sendRequest(child, "Arc1"); }).NextArcDate > DateTime.Now);

            GARRETRAChildData data = Answer<ChildDataActionResult>(d => { var q = new GetChildDataRequest(); q.OnChildDataActionCompleted = d; q.SendRequest(child); }).ChildData;
            EpisodeProgressData episode = data.Arcs[0].Episodes[0];
            Assert.Equal(2, data.EnergiKebaikan);
            Assert.True(episode.BookTrophyCompleted && episode.AdditionalTrophyCompleted);
            Assert.Equal(2, episode.QuizStar);
            Assert.Equal(2, episode.Minigames[0].EpisodeStar);
            Assert.False(data.Arcs[0].Episodes[1].IsLock);
            Assert.Equal(3, data.MiniGames[0].GrindingStar);
            Assert.True(data.Arcs[0].HasPlayed);
        }

        [Fact]
        public void RealLifeQuestsAndParentNews_AreReadAndDeleted()
        {
            string child = LogIn();
            // Finishing Ep01 creates an unread real-life quest and also sends news to the parent;
            // both are checked below.
            Answer<EpisodeCompletedActionResult>(d => { var q = new SetEpisodeCompletedRequest(); q.OnEpisodeCompletedActionComplete = d; q.SendRequest(child, "Arc1", "Ep01", 60); });
            // quests reads the list afresh on each call, so each read reflects the activate,
            // complete and read steps between them.
            Func<GetRealLifeQuestProgressListResult> quests = () => Answer<GetRealLifeQuestProgressListResult>(d => { var q = new GetRealLifeQuestProgressListRequest(); q.OnCompleted = d; q.SendRequest(child); });
            Assert.Equal(1, quests().UnreadRealLifeQuestLength);
            Assert.True(Answer<BaseActionResult>(d => { var q = new SetActiveRealLifeQuestRequest(); q.OnCompleted = d; q.SendRequest(child, "Arc1", "Ep01"); }).IsSuccess);
            // The server completes the quest directly. This moves its status to 2 and lists it as
            // unread and completed.
            Server.CompleteRealLifeQuest(child, "Arc1", "Ep01");
            GetRealLifeQuestProgressListResult list = quests();
            Assert.Equal(2, list.RealLifeProgressList[0].Status);
            Assert.Equal(new[] { "rlq_01" }, list.UnreadCompletedRealLifeQuestList);
            // One read request clears both the unread quest count and the unread completed list.
            Assert.True(Answer<BaseActionResult>(d => { var q = new SetRealLifeQuestReadRequest(); q.OnCompleted = d; q.SendRequest(child); }).IsSuccess);
            list = quests();
            Assert.Equal(0, list.UnreadRealLifeQuestLength);
            Assert.Empty(list.UnreadCompletedRealLifeQuestList);

            // The finished episode told the parent; the news is read, then deleted.
            Func<ParentNewsResult> news = () => Answer<ParentNewsResult>(d => { var q = new GetParentNewsRequest(); q.OnCompleted = d; q.SendRequest(child); });
            // The first read is kept so that its news id is still at hand for the delete after the
            // read flag is set.
            ParentNewsResult first = news();
            Assert.Single(first.NewsList);
            Assert.Equal(1, first.TotalNewMessages);
            Assert.True(Answer<BaseActionResult>(d => { var q = new SetParentNewsReadRequest(); q.OnCompleted = d; q.SendRequest(child); }).IsSuccess);
            Assert.Equal(0, news().TotalNewMessages);
            // Deleting by id removes the only item, so the list comes back empty.
            Assert.True(Answer<BaseActionResult>(d => { var q = new DeleteParentNewsRequest(); q.OnCompleted = d; q.SendRequest(child, first.NewsList[0].Id); }).IsSuccess);
            Assert.Empty(news().NewsList);
        }

        [Fact]
        public void LeaderboardManager_LoadsPeriodsAndRuleSubmitsAndRanks()
        {
            LogIn();
            LeaderboardManager board = LeaderboardManager.Instance;
            // Init loads the rule text and the two periods before any score is submitted.
            Assert.True(Answer<BaseActionResult>(d => { board.OnInitComplete = d; board.Init(); }).IsSuccess);
            Assert.Contains("skor tertinggi", board.Rule);
            Assert.Equal(2, board.PeriodList.Length);

            // The first submitted score of 500 puts this player at rank "1". Ranks and scores
            // arrive as strings.
            Assert.True(Answer<BaseActionResult>(d => { board.OnSubmitScoreComplete = d; board.SubmitScore(500); }).IsSuccess);
            Assert.Equal("1", board.MyRank);
            // UpdateLeaderboard(0) reads the board of the first period.
            Assert.True(Answer<BaseActionResult>(d => { board.OnGetLeaderboardDataComplete = d; board.UpdateLeaderboard(0); }).IsSuccess);
            Assert.Equal("Ibu", board.LeaderboardList[0].UserName);
            Assert.Equal("500", board.LeaderboardList[0].Score);

            // A second player who scored 0 is on the server's board; the list handed on leaves that entry out, with no empty slot.
            LogIn("ayah@contoh.id");
            // The second account scores 0 and ranks "2" on the server.
            Assert.True(Answer<BaseActionResult>(d => { board.OnSubmitScoreComplete = d; board.SubmitScore(0); }).IsSuccess);
            Assert.Equal("2", board.MyRank);
            Assert.True(Answer<BaseActionResult>(d => { board.OnGetLeaderboardDataComplete = d; board.UpdateLeaderboard(0); }).IsSuccess);
            // Assert.Single shows that the 0 entry is dropped without leaving a null or empty slot
            // beside the 500 entry.
            Assert.Equal("500", Assert.Single(board.LeaderboardList).Score);
        }

        [Fact]
        public void NotificationManager_ReadsStatusThenRegistersAndUnregisters()
        {
            // Logging in through AuthManager saves the session, so the restart can read push
            // status as a logged-in user.
            LogInWithAuthManager();
            // The push service gave this device a token; the next start reads the status of the saved token.
            SaveData.SetSecureString(Constant.DataKeyNotifPushToken, "push-1");
            // The restart brings up the notification manager, which reads the status of the saved
            // token. That token was never registered, so IsActive settles to false.
            Assert.Null(Restart());
            NotificationManager notif = NotificationManager.Instance;
            Assert.True(notif.IsInitialized);
            Assert.True(Engine.RunUntil(() => !notif.IsActive));

            // SetActive answers later, so RunUntil waits for IsActive to follow. A direct status
            // request then confirms what the server recorded.
            notif.SetActive(true);
            Assert.True(Engine.RunUntil(() => notif.IsActive));
            Assert.True(Answer<PushNotifStatusActionResult>(d => { var q = new PushNotifStatusRequest(); q.OnNotifStatusRequestComplete = d; q.SendRequest(); }).IsRegistered);
            notif.SetActive(false);
            Assert.True(Engine.RunUntil(() => !notif.IsActive));
            Assert.False(Answer<PushNotifStatusActionResult>(d => { var q = new PushNotifStatusRequest(); q.OnNotifStatusRequestComplete = d; q.SendRequest(); }).IsRegistered);
        }

        [Fact]
        public void ShopAndVipRequest_AnswerUnpaidUntilPaid()
        {
            string child = LogIn();
            ShopItemsActionResult items = Answer<ShopItemsActionResult>(d => { var q = new GetShopItemListRequest(); q.OnGetShopItemsRequestComplete = d; q.SendRequest(); });
            Assert.Equal(2, items.Items.Length);
            // GetShopItemPackRequest takes its callback as an argument rather than a property. The
            // pack for item 1 starts with id 11, the id bought below.
            Assert.Equal(11, Answer<GetShopItemActionResult>(d => new GetShopItemPackRequest().SendRequest(1, d)).DataList[0].Id);
            // buy and url send new requests on each call, so they show the state both before and
            // after SetPurchasesPaid.
            Func<PurchaseItemPackActionResult> buy = () => Answer<PurchaseItemPackActionResult>(d => new PurchaseItemPackRequest().SendRequest(11, d));
            Func<ItemDownloadUrlActionResult> url = () => Answer<ItemDownloadUrlActionResult>(d => { var q = new GetItemDownloadUrlRequest(); q.OnItemDownloadUrlActionComplete = d; q.SendRequest(1); });
            // While unpaid, the purchase is refused with code 6 and no download url is given.
            Assert.Equal(6, buy().ErrorCode);
            Assert.False(url().IsSuccess);

            Server.SetPurchasesPaid(true);
            Assert.True(buy().IsSuccess);
            // Once paid, the url is the server's base url followed by the item path.
            Assert.Equal(Server.Url + "shop/item/1", url().Url);

            // A VIP request only tells the parent: the account stays without VIP.
            Assert.True(Answer<BaseActionResult>(d => { var q = new SendVipRequest(); q.OnCompleted = d; q.SendRequest(child); }).IsSuccess);
            // The VIP request is recorded once, yet the five flags stay false.
            Assert.Equal(1, Server.Count("vip_requests"));
            Assert.Equal(new bool[5], Answer<UserDataActionResult>(d => { var q = new GetUserDataRequest(); q.OnUserDataActionCompleted = d; q.SendRequest(); }).UserData.VipStatus);
        }
    }
}
