/*
 * Tests drive the start's main menu scene and its content catalogue through the test engine,
 * clicking UI objects and reading private fields by name to check their state. Most tests load the
 * scene through OpenMainMenu, which waits for either the child picker or the enabled menu. Setting
 * PlayerPrefs "ChildIndex" before loading decides which of those two states a test meets. The last
 * two tests call ContentDataManager directly, once to build the catalogue from a data file and
 * once to load the rooms of an online and an offline episode.
 */
using System.Linq;
using GARRETRA.Data;
using GARRETRA.Start;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace GARRETRA.Tests
{
    /// <summary>The main menu scene of the start, and the content catalogue it loads.</summary>
    public class MainMenuTests : ServerFixture
    {
        /// <summary>
        /// The field name is a plain string, so renaming a serialized field breaks these lookups at
        /// run time, not at compile time.
        /// </summary>
        private static T Field<T>(object target, string name) { return Engine.GetField<T>(target, name); }

        /// <summary>Loads the start's main menu scene and runs until it waits for the child or shows the menu.</summary>
        private static MainMenuManager OpenMainMenu()
        {
            // Runs before LoadScene so that the main menu scene name can be resolved when it is
            // loaded.
            Scenes.RegisterAll();
            SceneManager.LoadScene(Scenes.MainMenu);
            // The wait accepts either of two end states, so one helper serves both the first-run
            // path (picker shown) and the path with a remembered child (menu enabled). The assert
            // fails if RunUntil gives up before either appears.
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<UISelectChild>() != null || MainMenuManager.Instance.EnabledAction));
            return MainMenuManager.Instance;
        }

        /// <summary>
        /// Takes any component and clicks its GameObject, so a Button, an item script or a child
        /// transform can be passed as it is.
        /// </summary>
        private static void Click(Component c) { EventSystem.Click(c.gameObject); }

        [Fact]
        public void MainMenu_LoadsContentAndUser_AsksForTheChild_ThenShows()
        {
            // No "ChildIndex" is stored here, so the scene stops at the child picker with the menu
            // panel still hidden, after content loading has finished.
            MainMenuManager menu = OpenMainMenu();
            UISelectChild picker = Object.FindObjectOfType<UISelectChild>();
            Assert.False(UIGeneral.Instance.Loading.IsLoading);
            Assert.False(Field<GameObject>(menu, "_mainMenuPanel").activeSelf);
            Assert.Equal(3, ContentDataManager.Instance.Arcs.Count);

            // The first row of the picker's content is the first child; clicking it fills the
            // confirmation prompt with that child's name before anything is stored.
            Click(Field<RectTransform>(picker, "_content").GetChild(0));
            Assert.Equal("Apakah benar namamu Anak Sholeh?", Field<Text>(picker, "_selectedChildName").text);
            Click(Field<Button>(picker, "_confirmationBtn"));
            // Gives the picker half a second to close before the menu state is checked.
            Engine.RunFor(0.5f);

            Assert.True(menu.EnabledAction);
            Assert.True(Field<GameObject>(menu, "_mainMenuPanel").activeSelf);
            Assert.Null(Object.FindObjectOfType<UISelectChild>());
            Assert.Equal("Anak Sholeh", PlayerDataManager.Instance.Parent.PlayingChild.Name);
            // The default of -1 makes a missing key fail this check instead of reading as index 0.
            Assert.Equal(0, PlayerPrefs.GetInt("ChildIndex", -1));
        }

        [Fact]
        public void MainMenu_WithAChildChosenBefore_ShowsAtOnce()
        {
            // Storing child index 0 before loading makes the picker step get skipped.
            PlayerPrefs.SetInt("ChildIndex", 0);
            MainMenuManager menu = OpenMainMenu();
            Assert.True(menu.EnabledAction);
            Assert.Null(Object.FindObjectOfType<UISelectChild>());
            Assert.True(PlayerDataManager.Instance.IsChildDataInitialized);
        }

        [Fact]
        public void PlayButton_ListsSeasons_ASeasonShowsItsEpisodes()
        {
            PlayerPrefs.SetInt("ChildIndex", 0);
            MainMenuManager menu = OpenMainMenu();
            Click(Field<Button>(menu, "_playBtn"));
            UISelectSeason seasons = Object.FindObjectOfType<UISelectSeason>();
            // GetComponentsInChildren returns the items in hierarchy order, so the titles are
            // compared in the order the list shows them.
            UISeasonItem[] items = Field<ScrollRect>(seasons, "_itemListScrollRect").content.GetComponentsInChildren<UISeasonItem>();
            Assert.Equal(new[] { "Musim 1", "Musim 2" }, items.Select(i => Field<Text>(i, "_titleHolder").text));
            Assert.Equal("2", Field<Text>(items[1], "_numberHolder").text);
            // Menu actions stay disabled while the season popup is open.
            Assert.False(menu.EnabledAction);

            Click(Field<Button>(items[0], "_button"));
            UIEpisodeWorld world = Object.FindObjectOfType<UIEpisodeWorld>();
            // Season 1: arc 1 has two episodes, arc 2 one; numbering runs through the season.
            Assert.Equal(new[] { "1", "2", "3", "" }, world.UIEpisodeItems.Take(4).Select(i => Field<Text>(i, "_numberText").text));
            // The trophy Text is found with includeInactive set to true, so the label is read even
            // if its object is hidden.
            Assert.Equal("1/7", Field<RectTransform>(world.UIEpisodeItems[0], "_trophy").GetComponentInChildren<Text>(true).text);
            Assert.True(Field<Button>(world.UIEpisodeItems[2], "_openAchievementButton").interactable);

            // The first button inside the first episode item is the one that opens the achievement
            // panel.
            Click(world.UIEpisodeItems[0].GetComponentInChildren<Button>());
            Assert.True(UIGeneral.Instance.Achievement.IsOpen);

            Click(world.NextSeasonButton);
            // One frame lets the next season's view replace the current one, so the view is looked
            // up again instead of reusing the old reference.
            Engine.Frame();
            world = Object.FindObjectOfType<UIEpisodeWorld>();
            // Season 2 holds one episode, numbered from 1 again, and as the last season it hides
            // its next-season button.
            Assert.Single(world.UIEpisodeDict);
            Assert.Equal("1", Field<Text>(world.UIEpisodeItems[0], "_numberText").text);
            Assert.False(world.NextSeasonButton.gameObject.activeSelf);
        }

        [Fact]
        public void NewlyUnlockedSeasons_AreAnnouncedOnce()
        {
            PlayerPrefs.SetInt("ChildIndex", 0);
            MainMenuManager menu = OpenMainMenu();
            // Adding "season_02" as newly unlocked and then calling CheckUnlockedSeasonInfo shows
            // the congratulation popup and empties the list, so a second check would announce
            // nothing.
            PlayerDataManager.Instance.Parent.AddUnlockSeasons(new[] { "season_02" });
            menu.CheckUnlockedSeasonInfo();
            UISelamatMeriah popup = Object.FindObjectOfType<UISelamatMeriah>();
            Assert.Equal("Selamat! Musim 2 sudah terbuka.", Field<Text>(popup, "_messageHolder").text);
            Assert.Empty(PlayerDataManager.Instance.Parent.UnlockedSeasons);
        }

        [Fact]
        public void BackKey_ClosesTheTopPanel_DoesNothingWhenNoneIsOpen()
        {
            PlayerPrefs.SetInt("ChildIndex", 0);
            MainMenuManager menu = OpenMainMenu();
            // The announcement popup is open on entering the menu; its animator is kept so its
            // open state can be checked after each back press.
            PopupAnimator announcements = Object.FindObjectOfType<StoryBook.UIAnnouncementCenterPopup>().GetComponent<PopupAnimator>();
            UIGeneral.Instance.Achievement.OpenPanel();
            // The key is held for one frame and released in the next, so a single key-down is seen
            // per call.
            System.Action back = () => { Input.PressKey(KeyCode.Escape); Engine.Frame(); Input.ReleaseKey(KeyCode.Escape); Engine.Frame(); };
            // Back presses close panels from the top down: the achievement panel opened last goes
            // first, then the announcements. A third press with nothing open must leave the menu
            // enabled and log no NullReferenceException.
            back();
            Assert.False(UIGeneral.Instance.Achievement.IsOpen);
            Assert.True(announcements.IsOpen);
            back();
            Assert.False(announcements.IsOpen);
            back();
            Assert.True(menu.EnabledAction && Field<GameObject>(menu, "_mainMenuPanel").activeSelf);
            Assert.False(Logged("NullReferenceException"));
        }

        [Fact]
        public void ParentalGate_OpensAndReportsTheRightAnswer()
        {
            Scenes.RegisterAll();
            Transform holder = Make("Holder").transform;
            // The gate is shown under a new holder and needs no scene load, only the registered
            // scenes.
            Experimental.UIParentalGate gate = MainMenuManager.ShowParentalGate(holder);
            bool correct = false;
            gate.OnCorrectAnswer = () => correct = true;
            string[] words = { "Satu", "Dua", "Tiga", "Empat", "Lima", "Enam", "Tujuh", "Delapan", "Sembilan" };
            var dial = Field<System.Collections.Generic.List<Button>>(gate, "DialButtons");
            // The question lists number words joined by ", ". Each word's index in words plus one
            // picks its dial button, so dial[0] is never pressed; for example "Dua" is index 1 and
            // clicks dial[2].
            foreach (string word in Field<Text>(gate, "_questionText").text.Split(", "))
                Click(dial[System.Array.IndexOf(words, word) + 1]);
            Assert.True(correct);
            Assert.Same(holder, gate.transform.parent);
        }

        [Fact]
        public void Content_BuildsTheCatalogueWithNumbersAndLinks()
        {
            // The built catalogue is registered at the marketing content path, which is where
            // LoadArcs reads it from.
            Resources.Register(ResourcePaths.AssetMarketingContentPath, MainMenuScene.BuildContent(Scenes.DataFile("catalogue.json")));
            ContentDataManager content = ContentDataManager.Instance;
            bool done = false;
            // The handler is attached before LoadArcs, so a completion raised at once is still
            // caught.
            content.OnLoadArcsCompleted += () => done = true;
            content.LoadArcs();
            Assert.True(Engine.RunUntil(() => done));

            Assert.Equal(new[] { "Musim 1", "Musim 2" }, content.Seasons.Select(s => s.Title));
            // Episodes[1] is the second episode of arc_01, so its EpisodeNumber is 2: numbering
            // starts at 1. It also carries its season title and extra trophy type.
            EpisodeData episode = content.GetArc("arc_01").Episodes[1];
            Assert.Equal(2, episode.EpisodeNumber);
            Assert.Equal("Musim 1", episode.SeasonTitle);
            Assert.Equal(TrophyType.Trivia, episode.AdditionalTrophyType);
            Assert.Equal("Maze", episode.GetMiniGame("mg_02").SceneName);
            Assert.Equal(1, content.GetMiniGame("mg_01").ArcNumber);
            // The card kartu_02 belongs to episode 2 of arc 1.
            Assert.Equal(new[] { 2, 1 }, new[] { content.GetKartuKebaikan("kartu_02").EpisodeNumber, content.GetKartuKebaikan("kartu_02").ArcNumber });
            Assert.Equal(3, content.GetTrivium("trivia_02").EpisodeNumber);
            Assert.Equal("arc_01_Ep01", content.GetCharacter("char_02").EpisodeId);
            Assert.Equal(new[] { "Adik", "Kucing", "Guru" }, content.GetComic("comic_01").QuizQuestions[0].Answers);
        }

        [Fact]
        public void Rooms_OfAnOnlineEpisodeComeFromTheServer_AnOfflineOneHasNone()
        {
            // An online episode lists two room ids. The rooms arrive through the callback, so
            // rooms stays null until the server answers and RunUntil waits for it.
            var episode = new EpisodeData { Online = true, Rooms = new[] { "Room01", "Room03" } };
            RoomData[] rooms = null;
            ContentDataManager.Instance.LoadRoom(episode, r => rooms = r, null);
            Assert.True(Engine.RunUntil(() => rooms != null));
            Assert.Equal(new[] { "Room01", "Room03" }, rooms.Select(r => r.Id));
            Assert.Equal(2, rooms[1].MainAssetBundleVersion);

            // For an offline episode the callback gets an empty array and the result is checked
            // without waiting, so this path answers within the call.
            episode.Online = false;
            ContentDataManager.Instance.LoadRoom(episode, r => rooms = r, null);
            Assert.Empty(rooms);
        }
    }
}
