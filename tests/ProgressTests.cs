/*
 * Tests player progress from start to end against a server fixture. LoadContent fills
 * ContentDataManager first, because progress is unlocked and read against its arcs and mini-games.
 * The tests drive the singletons PlayerDataManager, GameData and AssetBundleManager, and the
 * static SerializationManager. They check outcomes through PlayerPrefs, through private fields
 * read by Engine.GetField, and through the server via LogIn and Answer. Several tests simulate a
 * new run with Restart, or with Engine.Reset and PlayerPrefs.Reload, so that later assertions read
 * back what earlier steps wrote to storage.
 */
using System;
using System.IO;
using GARRETRA.AssetBundleSystem;
using GARRETRA.Data;
using GARRETRA.Data.PlayerProgress;
using GARRETRA.MiniGame;
using GARRETRA.PAC;
using GARRETRA.Start;
using LansaRen.PHPServerConn.HttpRequest.User;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace GARRETRA.Tests
{
    /// <summary>Player progress: the user and child, unlocks, the temporary progress, saved files; and the asset bundles.</summary>
    public class ProgressTests : ServerFixture
    {
        /// <summary>
        /// Registers the catalogue built from the data file under the marketing content path, then
        /// loads the arcs and pumps the engine until OnLoadArcsCompleted fires. The Assert fails
        /// the test if RunUntil gives up first. The singleton is returned so that callers can look
        /// up arcs and mini-games.
        /// </summary>
        private static ContentDataManager LoadContent()
        {
            Resources.Register(ResourcePaths.AssetMarketingContentPath, MainMenuScene.BuildContent(Scenes.DataFile("catalogue.json")));
            bool done = false;
            // The handler is attached before LoadArcs so that a completion raised during that call
            // is still caught.
            ContentDataManager.Instance.OnLoadArcsCompleted += () => done = true;
            ContentDataManager.Instance.LoadArcs();
            Assert.True(Engine.RunUntil(() => done));
            return ContentDataManager.Instance;
        }

        [Fact]
        public void PlayerData_LoadsTheUserAndTheChildWithProgressFromTheContent()
        {
            LoadContent();
            PlayerDataManager players = PlayerDataManager.Instance;
            // Each success event adds one, so a count of 2 means both the user and the child
            // loaded.
            int loaded = 0;
            players.OnLoadUserSuccess += () => loaded++;
            players.OnLoadChildSuccess += () => loaded++;
            players.LoadUser();
            players.LoadChild(0);

            Assert.Equal(2, loaded);
            Assert.True(players.Parent.UnlockAllArcs);
            PlayerData child = players.Parent.PlayingChild;
            Assert.Equal("Anak Sholeh", child.Name);
            Assert.False(child.GetArcProgress("arc_03").IsLock);
            EpisodeProgress episode = child.GetArcProgressOfEpisodeProgress("Ep02");
            Assert.False(episode.IsLock);
            Assert.True(episode.BookTrophyCompleted);
            Assert.Equal(50, child.GetMiniGameGrindingProgress("mg_02").GrindingStar);
            // Loading child 0 is expected to store its index under ChildIndex; the default of -1
            // makes a missing key fail the check.
            Assert.Equal(0, PlayerPrefs.GetInt("ChildIndex", -1));
        }

        [Fact]
        public void NextEpisode_IsUnlocked_InTheArcAndAcrossArcs_AndTheCompletionIsQueued()
        {
            ContentDataManager content = LoadContent();
            PlayerDataManager players = PlayerDataManager.Instance;
            // A fresh parent with child 0 playing. Arc 1's progress is then built from the content
            // with Ep02 still locked, as the next assert shows.
            players.CreateParent("ibu");
            players.Parent.SetPlayingChild(0);
            ArcData arc1 = content.GetArc("arc_01"), arc2 = content.GetArc("arc_02");
            players.AddArcProgressPlayingChildDataFromContent(arc1);
            PlayerData child = players.Parent.PlayingChild;
            Assert.True(child.GetArcProgress("arc_01").GetEpisodeProgress("Ep02").IsLock);

            // PlayDuration is seeded as a start time twelve minutes back. The unlock consumes it,
            // so the key is gone afterwards.
            PlayerPrefs.SetString("PlayDuration", DateTime.Now.AddMinutes(-12).ToString());
            // The arguments are the finished arc and episode, then the next arc and episode; here
            // all of them are in arc 1.
            players.UnlockNextEpisodeProgressOf(arc1, arc1.Episodes[0], arc1, arc1.Episodes[1]);
            Assert.False(child.GetArcProgress("arc_01").GetEpisodeProgress("Ep02").IsLock);
            Assert.False(PlayerPrefs.HasKey("PlayDuration"));

            // Into the next arc: its progress is made from the content, locked (the parent has no
            // "all arcs" flag); only its first episode opens, and the finished arc gets its date.
            PlayerPrefs.SetString("PlayDuration", DateTime.Now.AddMinutes(-5).ToString());
            players.UnlockNextEpisodeProgressOf(arc1, arc1.Episodes[1], arc2, arc2.Episodes[0]);
            Assert.True(child.GetArcProgress("arc_02").IsLock);
            Assert.False(child.GetArcProgress("arc_02").GetEpisodeProgress(0).IsLock);
            Assert.True(child.GetArcProgress("arc_01").IsArcHasCompleted);
            // The key of the new episode being played joins the arc id and episode id with an
            // underscore: arc_02 and Ep01 give arc_02_Ep01.
            Assert.Equal("arc_02_Ep01", PlayerPrefs.GetString(PlayerPrefsKey.EpisodeBeingPlayedNewEpisode()));

            // _cache is the manager's queue of pending progress entries. Each of the two unlocks
            // added one, and the second entry, for the cross-arc step, names Ep01 as its next
            // episode and has the EpisodeCompleted type.
            JSONObject queue = Engine.GetField<JSONObject>(players, "_cache");
            Assert.Equal(2, queue.Count);
            Assert.Equal("Ep01", queue[1].GetField("next_episode_id").str);
            Assert.Equal((int)PlayerDataManager.ProgressType.EpisodeCompleted, queue[1].GetField("type").iVal);
        }

        /// <summary>The start's main menu with the first child chosen; the playing child.</summary>
        private static PlayerData OpenMainMenu()
        {
            // All scenes are registered so that the main menu can load by name, then the engine
            // runs until the menu reports itself shown.
            Scenes.RegisterAll();
            SceneManager.LoadScene(Scenes.MainMenu);
            Assert.True(MainMenuScene.RunUntilShown());
            return PlayerDataManager.Instance.Parent.PlayingChild;
        }

        [Fact]
        public void Progress_SavedIsStored_ComesBackAfterARestart_AndReachesTheServerWithAnAccount()
        {
            PlayerData child = OpenMainMenu();
            PlayerDataManager players = PlayerDataManager.Instance;
            // A mini-game as the mini-game menu opens it; Continue on its result panel.
            GameData.Instance.CurrentMiniGame = ContentDataManager.Instance.GetMiniGame("mg_02");
            GameData.Instance.CurrentMiniGameGrindingProgress = child.GetMiniGameGrindingProgress("mg_02");
            GameData.Instance.NextSceneLoaded = Scenes.MainMenu;
            GameObject panel = Scenes.Node("Result", null);
            // Scenes.Wire takes pairs of private field name and value, giving the result panel the
            // Text and Button it needs for Open and for the Continue click.
            var result = Scenes.Wire(panel.AddComponent<UIStarScoreResult>(), "_scoreText", Scenes.Text("Score", panel.transform), "_continueBtn", Scenes.Button("Continue", panel.transform));
            panel.SetActive(true);
            // Opens the panel with a score of 90 and 3 stars; the 53 read after the restart is 3
            // above the 50 the first test reads for mg_02.
            result.Open(90, 3);
            EventSystem.Click(Engine.GetField<Button>(result, "_continueBtn").gameObject);
            // The episode's end: its book trophy, and the episode completed (the last of arc 1).
            var done = new DateTime(2024, 3, 5, 10, 0, 0);
            players.SaveBookTrophyCompleted("arc_01", "Ep01");
            players.SaveEpisodeCompleted("arc_01", "Ep02", 600, done, "arc_02", "Ep01");
            // Queuing these saves leaves IsSync true; it reads false only after Save(true).
            Assert.True(players.IsSync);
            players.Save(true);
            Assert.False(players.IsSync);

            // Offline (no account), the server refuses the first entry: all stay queued, in order.
            Assert.Null(Restart());
            child = OpenMainMenu();
            players = PlayerDataManager.Instance;
            Assert.Equal(53, child.GetMiniGameGrindingProgress("mg_02").GrindingStar);
            Assert.Equal(done, Engine.GetField<DateTime>(child.GetArcProgress("arc_01"), "_completedDate"));
            // The manager may still be trying to send after the restart, so the stored queue is
            // read only once it is no longer busy.
            Assert.True(Engine.RunUntil(() => !players.IsBusy));
            JSONObject queue = new JSONObject(PlayerPrefs.GetString("LocalDataProgress"));
            // Three stored entries, with their types in the order the saves were made.
            Assert.Equal(new[] { 9, 0, 10 }, queue.list.ConvertAll(e => e.GetField("type").iVal));

            // With the account's parent and child, the queue reaches the server and empties.
            string childId = LogIn();
            // The user data is fetched again under the account. The wait ends once child 0 carries
            // the logged-in child's id, and LoadChild(0) then reloads that child until the queue
            // has gone out and IsSync is true.
            Engine.GetField<GetUserDataRequest>(players, "_getUserData").SendRequest();
            Assert.True(Engine.RunUntil(() => players.Parent.Childs[0].Id == childId));
            players.LoadChild(0);
            Assert.True(Engine.RunUntil(() => players.IsSync));
            // One mini-game result was saved above, so the counter reads 1.
            Assert.Equal(1, players.Parent.PlayingChild.GetMiniGameGrindingProgress("mg_02").GrindingCounter);
            // Answer turns the callback request into a value: the lambda gets the completion
            // delegate d, assigns it and sends. ChildData is the server's copy, used to check the
            // saved trophy and the unlocked first episode of arc 2.
            var data = Answer<ChildDataActionResult>(d => { var q = new GetChildDataRequest(); q.OnChildDataActionCompleted = d; q.SendRequest(childId); }).ChildData;
            Assert.True(data.Arcs[0].Episodes[0].BookTrophyCompleted);
            Assert.False(data.Arcs[1].Episodes[0].IsLock);
        }

        /// <summary>
        /// Sets up offline data with child 0 playing and gives GameData's shared TempProgress a new
        /// arc progress for arc_01. The same TempProgress instance is reused across tests, which is
        /// why the throwing test clears it first.
        /// </summary>
        private static GameData.TemporaryProgress NewTempProgress()
        {
            PlayerDataManager.Instance.CreateOfflineData();
            PlayerDataManager.Instance.Parent.SetPlayingChild(0);
            GameData.TemporaryProgress progress = GameData.Instance.TempProgress;
            progress.ArcProgress = new ArcProgress("arc_01", false, true, default(DateTime));
            return progress;
        }

        [Fact]
        public void TempProgress_CommitWritesPlayerPrefs_AndAFreshRunReadsThemBack()
        {
            GameData.TemporaryProgress progress = NewTempProgress();
            progress.EpisodeData = new EpisodeData { ArcId = "arc_01", EpisodeId = "Ep01" };
            progress.TrophyCompleted = 2;
            progress.RecordBGMData("bgm_rumah", 0.5f);
            progress.RecordCharacterData("Ali", "Room01", new Vector3(1f, 2f, 0f), true);
            progress.RecordDoorObjectData("Pintu", "Room01", true, true, 0, TwoWayInteractionObject.ActionType.Door);
            progress.RecordMissionObjectData("Bola", "Room01", false, true, "misi_1", 1, TwoWayInteractionObject.ActionType.MainMission);
            progress.RecordEquipData("Ali", "hat", "topi", 15f);
            progress.RecordEquipData("Ali", "bag", "tas", 0f);
            // A null item for a slot that is already recorded removes that slot, so the committed
            // equipment count is 1.
            progress.RecordEquipData("Ali", "hat", null, 0f);
            progress.ArcProgress.AddEvaluationAnswer("EvA1Q1", true);
            // The energy is set on the child rather than on the temp progress; the commit still
            // carries it, as the later load shows.
            PlayerDataManager.Instance.Parent.PlayingChild.EnergiKebaikan = 7;
            // The commit writes everything to PlayerPrefs and then clears what was recorded, so
            // looking up the character returns null.
            progress.Commit();
            Assert.Null(progress.GetCharacterData("Ali", "Room01"));

            // Resetting the engine and reloading the prefs drops in-memory state, so each value
            // below must come from the committed write.
            Engine.Reset();
            PlayerPrefs.Reload();
            Assert.Equal(1f, PlayerPrefs.GetFloat(PlayerPrefsKey.CharacterPositionX("Ali", "Room01")));
            // This key takes the room before the name, unlike the position key; facing right is
            // stored as 1.
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKey.CharacterFaceDirectionRight("Room01", "Ali")));
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKey.DoorLock("Room01", "Pintu")));
            Assert.Equal("misi_1", PlayerPrefs.GetString(PlayerPrefsKey.MissionObjectObjectMissionId("Room01", "Bola")));
            // The mission object was recorded inactive and is stored as 0; the default of -1
            // catches a missing key.
            Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsKey.TwoWayInteractionObjectActive("Room01", "Bola"), -1));
            Assert.Equal("arc_01_Ep01", PlayerPrefs.GetString(PlayerPrefsKey.EpisodeBeingPlayedId()));
            Assert.Equal(2, PlayerPrefs.GetInt(PlayerPrefsKey.EpisodeBeingPlayedTrophy()));
            Assert.Equal("bgm_rumah", PlayerPrefs.GetString(PlayerPrefsKey.BGM()));
            // The removed slot moved the bag down to index 0.
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKey.EquipCount("Ali")));
            Assert.Equal("tas", PlayerPrefs.GetString(PlayerPrefsKey.EquipItemSprite("Ali", 0)));

            // Loading the child reads back its energy and evaluation answers.
            LoadContent();
            PlayerDataManager.Instance.LoadUser();
            PlayerDataManager.Instance.LoadChild(0);
            PlayerData child = PlayerDataManager.Instance.Parent.PlayingChild;
            Assert.Equal(7, child.EnergiKebaikan);
            Assert.True(child.GetArcProgress("arc_01").Answers[0].Correct);
        }

        [Fact]
        public void TempProgress_CommitWithoutAnEpisode_ThrowsBeforeTheFlush()
        {
            GameData.TemporaryProgress progress = NewTempProgress();
            // With the shared progress cleared, no episode is set, so Commit throws. The recorded
            // character is still gone afterwards, yet the reload shows nothing reached the prefs.
            progress.ClearProgress();
            progress.RecordCharacterData("Ali", "Room01", Vector3.one, false);
            Assert.Throws<NullReferenceException>(() => progress.Commit());
            Assert.Null(progress.GetCharacterData("Ali", "Room01"));

            PlayerPrefs.Reload();
            Assert.False(PlayerPrefs.HasKey(PlayerPrefsKey.CharacterPositionX("Ali", "Room01")));
        }

        [Fact]
        public void SerializationManager_SavesLoadsAndDeletesAFile()
        {
            // The folder is fixed when the class is first used (as persistentDataPath is for a run).
            string root = (string)typeof(SerializationManager).GetField("_root", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            Directory.CreateDirectory(root);
            var list = new PlayerDataList();
            list.PlayerList.Add(3);
            SerializationManager.Save("players", list);
            Assert.True(File.Exists(root + "players.dat"));
            Assert.Equal(new[] { 3 }, SerializationManager.Load<PlayerDataList>("players").PlayerList);

            SerializationManager.Delete("players");
            // Loading a missing file gives null and logs a message that names the file.
            Assert.Null(SerializationManager.Load<PlayerDataList>("players"));
            Assert.True(Logged("File players.dat Not Found"));
        }

        [Fact]
        public void AssetBundles_LoadInTurn_AndClearingWipesTheAppData()
        {
            ContentDataManager content = LoadContent();
            AssetBundleManager bundles = AssetBundleManager.Instance;
            // An offline game (its scene ships in the app) needs only the commons; an online one
            // also its main, level configuration and scene bundles.
            bundles.LoadMiniGame(content.GetMiniGame("mg_01"), true, false);
            // An online game built inline, whose main and configuration identifiers add bundles to
            // the queue alongside those of the offline game.
            bundles.LoadMiniGame(new MiniGameData { MainIdentifier = "memory", ConfigurationIdentifier = "memory_config", Online = true }, true, false);
            bool loaded = false;
            bundles.StartDownload(() => loaded = true, null, null, true);
            // Both games together make seven tasks. The completed count is a float, and it reaches
            // the same 7 once the callback has run.
            Assert.Equal(7, Engine.GetField<int>(bundles, "_totalTask"));
            Assert.True(Engine.RunUntil(() => loaded));
            Assert.False(bundles.IsDownloading);
            Assert.Equal(7f, Engine.GetField<float>(bundles, "_completedTask"));

            // The loading scene asks for a clear once: prefs and the files of the app go.
            PlayerPrefs.SetInt("ChildIndex", 0);
            // The key is saved so that the clear has to remove it from storage, not only from
            // memory.
            PlayerPrefs.Save();
            GameData.Instance.ClearData = true;
            GameObject loading = Make("Loading");
            // _loadSceneOnComplete names the scene that opens once loading ends.
            Engine.SetField(loading.AddComponent<AllDataLoadingManager>(), "_loadSceneOnComplete", "Next");
            // Activating the loader acts on ClearData at once: the flag is reset and the prefs and
            // the files in the data folder are removed. The scene switch only happens after one
            // more frame.
            loading.SetActive(true);
            Assert.False(GameData.Instance.ClearData);
            Assert.False(PlayerPrefs.HasKey("ChildIndex"));
            Assert.Empty(Directory.GetFiles(DataPath));
            Engine.Frame();
            Assert.Equal("Next", SceneManager.GetActiveScene().name);
        }
    }
}
