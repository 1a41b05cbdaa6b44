/*
 * Builds mini-game scenes in code, runs them frame by frame and checks the score and stars that
 * the result panel shows. Each test makes inactive roots, sets private serialized fields by name
 * through Wire, registers the prefabs the games load, and fills GameData as the mini-game menu
 * would. Only then does it activate the root, so the components start with every field in place.
 * Frame adds the shared count-down, result and tutorial parts and sets the star thresholds. Input
 * comes from EventSystem.Click, Tap and a held mouse position, and Engine.RunUntil advances frames
 * until a condition holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARRETRA.MiniGame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace GARRETRA.Tests
{
    /// <summary>
    /// Mini-games, part one: the shared frame, Memory, CariBeda, TebakHuruf, PenglihatanSuper, AntarBarang.
    /// Each test builds what the game's scene holds and fills GameData as the mini-game menu does.
    /// </summary>
    public class MiniGamesPartOneTests : EngineTest
    {
        // ---- what the scenes hold ------------------------------------------------------------------------

        private static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            // The component is added while its object is inactive, so its fields are wired before
            // it runs.
            return Wire(go.AddComponent<T>(), fields);
        }

        private static T Wire<T>(T target, params object[] fields)
        {
            // fields alternates a field name with its value, so the loop steps by two and sets
            // each named field on target.
            for (int i = 0; i < fields.Length; i += 2) Engine.SetField(target, (string)fields[i], fields[i + 1]);
            return target;
        }

        /// <summary>A scene root, inactive until wired.</summary>
        private static GameObject Root(string name, bool ui = true)
        {
            // The root is inactive so that no component on it starts before Wire and GameData are
            // set; the later SetActive(true) starts them all.
            GameObject go = Make(name, null, ui);
            go.SetActive(false);
            return go;
        }

        private static GameObject Prefab(GameObject go)
        {
            // Registers the object as a prefab under a "Test/" path and returns it, so the games
            // can instantiate copies of it.
            return Engine.RegisterPrefab("Test/" + go.name, go);
        }

        private static Text Txt(Transform parent) { return Make("Text", parent).AddComponent<Text>(); }

        private static Image Img(Transform parent) { return Make("Image", parent).AddComponent<Image>(); }

        private static T Part<T>(string name, Transform parent, bool ui = true) where T : Component { return Make(name, parent, ui).AddComponent<T>(); }

        private static ParticleSystem Fx() { return Prefab(Make("FX", null, false)).AddComponent<ParticleSystem>(); }

        private static Camera Cam()
        {
            // The camera is not a UI object, so it gets a plain transform.
            Camera camera = Part<Camera>("Main Camera", null, false);
            // At z -10 the default camera looks along +z, so world points at z 0 lie in view for
            // WorldToScreenPoint and taps.
            camera.transform.position = new Vector3(0, 0, -10);
            return camera;
        }

        /// <summary>
        /// The frame: count-down and result prefabs, the how-to-play panel (open or closed), stars at 30/60/90 %;
        /// and GameData as the mini-game menu leaves it (the game, its grinding progress, the menu to go back to).
        /// </summary>
        private static T Frame<T>(GameObject go, bool tutorialOpen = false) where T : BaseGameManager
        {
            // The mini-game id matches the grinding progress id, and that progress starts at 10
            // stars. The save after a result adds to these 10.
            GameData.Instance.CurrentMiniGame = new MiniGameData { MongoId = "mg1" };
            GameData.Instance.CurrentMiniGameGrindingProgress = new Data.PlayerProgress.MiniGameGrindingProgress("mg1", 10, 2, DateTime.Now);
            // NextSceneLoaded is where the result's continue button goes back to.
            GameData.Instance.NextSceneLoaded = Start.Scenes.MainMenu;
            GameObject countDown = Root("Count Down");
            Add<UICountDown>(countDown, "_countText", Txt(countDown.transform));
            // The count-down and result prefabs are registered at their resource paths, so the
            // frame can instantiate them when a round starts and when it ends.
            Engine.RegisterPrefab(ResourcePaths.UICountDownPath, countDown);
            GameObject result = Root("Result");
            Add<UIStarScoreResult>(result, "_scoreText", Txt(result.transform), "_continueBtn", Part<Button>("Continue", result.transform),
                "_stars", new[] { Make("Star 1", result.transform), Make("Star 2", result.transform), Make("Star 3", result.transform) });
            Engine.RegisterPrefab(ResourcePaths.UIResultPath, result);

            GameObject tutorial = Make("Tutorial", go.transform);
            GameObject panel = Make("Panel", tutorial.transform);
            // An open panel holds the count-down until Play is clicked; a closed one lets it start
            // at once.
            panel.SetActive(tutorialOpen);
            // Only scoring components already on go get these thresholds, so each test adds them
            // before calling Frame. With 0.3, 0.6 and 0.9, a score of 5 of 6 (0.83) earns two
            // stars and 6 of 6 earns three.
            foreach (BaseScoringSystem scoring in go.GetComponents<BaseScoringSystem>())
            {
                scoring.StarConverter.OneStarThresholder = 0.3f;
                scoring.StarConverter.TwoStarThresholder = 0.6f;
                scoring.StarConverter.ThreeStarThresholder = 0.9f;
            }
            // The canvas and tutorial are wired into the manager last, after the tutorial panel
            // and Play button exist.
            return Wire(go.GetComponent<T>(), "_UICanvas", Part<Canvas>("Canvas", go.transform), "_tutorial", Add<UITutorial>(tutorial, "_panel", panel, "_playBtn", Part<Button>("Play", tutorial.transform)));
        }

        private static UIStarTracker StarTracker(Transform parent)
        {
            GameObject go = Make("Star Tracker", parent);
            // The tracker gets a slider and three star objects, one for each star threshold.
            return Add<UIStarTracker>(go, "_slider", Part<Slider>("Slider", go.transform),
                "_stars", new[] { Make("1", go.transform), Make("2", go.transform), Make("3", go.transform) });
        }

        private static UIStarScoreResult Result() { return Object.FindObjectOfType<UIStarScoreResult>(); }

        /// <summary>What the result panel shows: the score and the lit stars.</summary>
        private static string Shown()
        {
            // Produces text such as "5, 2 stars": the score text, then the number of result stars
            // that are active.
            return Engine.GetField<Text>(Result(), "_scoreText").text + ", " + Engine.GetField<GameObject[]>(Result(), "_stars").Count(s => s.activeSelf) + " stars";
        }

        /// <summary>A tap on the screen where the camera sees the world point.</summary>
        private static void Tap(Camera camera, Vector3 world)
        {
            // The world point is turned into the screen position the input reads.
            Vector3 screen = camera.WorldToScreenPoint(world);
            Input.SetMouse(screen, true);
            // Press and release fall on separate frames, so a game that reads the press on one
            // frame and the release on the next sees both.
            Engine.Frame();
            Input.SetMouse(screen, false);
            Engine.Frame();
        }

        // ---- Memory ------------------------------------------------------------------------------------------

        [Fact]
        public void MemoryTurnsAMissBackRecyclesFoundPairsForTheNextStageAndEndsWithScoreAndStars()
        {
            GameObject card = Root("Card");
            // The Flip clip fires UpdateCard halfway through, and Remove fires DestroyCard at its
            // end. These are the events that change a card's face and remove a found pair.
            card.AddComponent<Animator>().ClipEvents.AddRange(new[] { ("Flip", "UpdateCard", 0.5f), ("Remove", "DestroyCard", 1f) });
            Add<MiniGame.Memory.UICard>(card, "CardImage", Img(card.transform), "_flipImage", Img(card.transform), "_button", card.AddComponent<Button>());
            Prefab(card);

            GameObject go = Root("Memory");
            go.AddComponent<Timer>();
            go.AddComponent<NormalScoringSystem>();
            var manager = Add<MiniGame.Memory.GameManager>(go, "_cardHolder", Make("Cards", go.transform).transform, "_cardSize", new Vector2(100, 150),
                "_cardPrefab", card, "_particleMatch", Make("Match", go.transform), "_comboGameObject", Make("Combo", go.transform),
                "_nextTextGameObject", Make("Next", go.transform), "_starTracker", StarTracker(go.transform), "_flipText", Txt(go.transform),
                "_levelText", Txt(go.transform), "_UITimer", Txt(go.transform),
                "_score", Add<DefaultScoreView>(Make("Score", go.transform), "_scoreText", Txt(go.transform)));
            Frame<MiniGame.Memory.GameManager>(go);
            var config = ScriptableObject.CreateInstance<MiniGame.Memory.LevelConfiguration>();
            // Two pairs, a and b, each with two different sprites. Their cards carry IDs 0 and 1.
            config.PairCardsData = new[] { "a", "b" }.Select(n => new MiniGame.Memory.PairCardData { Card1 = Sprite.Blank(n + 1), Card2 = Sprite.Blank(n + 2) }).ToArray();
            // The first stage deals two pairs (four cards); the second deals one pair (two cards)
            // taken from the first stage's cards.
            config.PairNumberPerStageList = new[] { 2, 1 };
            config.CardBackSprite = Sprite.Blank("back");
            GameData.Instance.LevelConfiguration = config;
            go.SetActive(true);

            var cards = Engine.GetField<List<MiniGame.Memory.UICard>>(manager, "_cards");
            // _enabled turns true whenever the cards take taps again: after the count-down, after
            // a miss is turned back, and after a stage change.
            Func<bool> ready = () => Engine.GetField<bool>(manager, "_enabled");
            Assert.True(Engine.RunUntil(ready));                      // count-down, then the cards shown and turned down
            Assert.Equal(4, cards.Count);
            Assert.DoesNotContain(cards, c => c.IsOpen);
            Func<MiniGame.Memory.UICard, string> face = c => Engine.GetField<Image>(c, "CardImage").sprite.name;
            // Each ID is on two cards, so First and Last give the two cards of one pair.
            MiniGame.Memory.UICard a1 = cards.First(c => c.ID == 0), a2 = cards.Last(c => c.ID == 0), b1 = cards.First(c => c.ID == 1), b2 = cards.Last(c => c.ID == 1);
            Timer timer = go.GetComponent<Timer>();

            // Reading the timer before the miss lets the penalty be measured.
            float before = timer.GetCurrentTimer();
            EventSystem.Click(a1.Button.gameObject);
            EventSystem.Click(b1.Button.gameObject);
            Assert.True(a1.IsOpen && b1.IsOpen);
            Assert.True(Engine.RunUntil(ready));
            Assert.False(a1.IsOpen || b1.IsOpen);                      // a miss turns both back
            Assert.Equal("back back", face(a1) + " " + face(b1));    // face hidden by the flip's event
            Assert.True(timer.GetCurrentTimer() < before - 2f);        // and costs two seconds
            Assert.Equal("19", Engine.GetField<Text>(manager, "_flipText").text);   // and one of the twenty flips

            EventSystem.Click(a1.Button.gameObject);
            EventSystem.Click(a2.Button.gameObject);
            Assert.True(Engine.RunUntil(ready));
            Assert.False(a1.gameObject.activeSelf || a2.gameObject.activeSelf);   // a found pair leaves
            EventSystem.Click(b1.Button.gameObject);
            EventSystem.Click(b2.Button.gameObject);

            // A copy of the first stage's list, because _cards is refilled in place for the second
            // stage.
            var first = cards.ToList();
            // Waits until the list has been refilled and the cards take taps again.
            Assert.True(Engine.RunUntil(() => ready() && !first.SequenceEqual(cards)));   // the second stage
            Assert.All(cards, c => Assert.Contains(c, first));         // its cards are the recycled ones
            // A card outside the second stage ignores the click and stays shut.
            EventSystem.Click(first.First(c => !cards.Contains(c)).Button.gameObject);   // a first-stage card left out
            Assert.DoesNotContain(cards, c => c.IsOpen);
            EventSystem.Click(cards[0].Button.gameObject);
            EventSystem.Click(cards[1].Button.gameObject);

            // 38 units of 263: 5 a pair, 1 and 2 for the second and third match in a row, 10 a stage.
            Assert.True(Engine.RunUntil(() => Result() != null));
            Assert.Equal("9994, 3 stars", Shown());
        }

        // ---- CariBeda ----------------------------------------------------------------------------------------

        [Fact]
        public void CariBedaBuildsBothPicturesMarksATapInBothAndEndsWhenAllAreFound()
        {
            GameObject hidden = Root("Hidden Objects", false);
            // Four objects one unit apart, from x -1.5 to 1.5, each tagged for tapping, with a
            // half-unit collider and an id from id0 to id3.
            for (int i = 0; i < 4; i++)
            {
                GameObject o = Make("Object " + i, hidden.transform, false);
                o.tag = "Tap Object";
                o.transform.localPosition = new Vector3(i - 1.5f, 0);
                o.AddComponent<SpriteRenderer>();
                o.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
                Add<MiniGame.CariBeda.HiddenObject>(o, "_id", "id" + i);
            }
            // differenceCount 2 sets how many objects are missing from the right picture, and the
            // hidden-object root serves as the level's object prefab.
            var config = Wire(ScriptableObject.CreateInstance<MiniGame.CariBeda.LevelConfiguration>(), "duration", 60f, "differenceCount", 2,
                "title", "Kamar", "cleanImage", Sprite.Blank("clean"), "cleanHiddenObjectPrefab", Prefab(hidden));
            GameData.Instance.LevelConfiguration = config;

            Camera camera = Cam();
            SpriteRenderer left = Part<SpriteRenderer>("Target Image", null, false), right = Part<SpriteRenderer>("Game Image", null, false);
            // The pictures sit six units apart, so an object's right position is its left position
            // plus (6, 0).
            left.transform.position = new Vector3(-3, 0);
            right.transform.position = new Vector3(3, 0);
            GameObject go = Root("Cari Beda");
            go.AddComponent<Timer>();
            go.AddComponent<NormalScoringSystem>();
            Canvas markers = Part<Canvas>("Markers", go.transform);
            var pairs = Part<MiniGame.CariBeda.PairObjects>("Pairs", go.transform);
            Add<MiniGame.CariBeda.GameManager>(go, "_pairManager", pairs, "_minigameCamera", camera, "_UITimer", Txt(go.transform),
                "_UITitle", Txt(go.transform), "_backgroundHolder", Img(go.transform), "_targetImageHolder", left, "_gameImageHolder", right,
                "_markerCanvas", markers, "_markerPrefab", Prefab(Make("Marker", null)), "_tutorialImageHolder", Img(go.transform),
                "_titleTextAnim", Part<Animator>("Title", go.transform), "_targetImageHolderAnim", Part<Animator>("Left Frame", go.transform),
                "_gameImageHolderAnim", Part<Animator>("Right Frame", go.transform), "_correctFX", Fx(), "_checklistFX", Fx(),
                "_checkObject", new[] { 1, 2, 3 }.Select(i => Part<Animator>("Check " + i, go.transform).gameObject).ToArray());
            Frame<MiniGame.CariBeda.GameManager>(go);
            go.SetActive(true);

            // Both pictures hold the level's objects at the same places; the first two are missing on the right.
            Assert.Equal(4, pairs.LeftObject.Length);
            Assert.All(pairs.LeftObject, o => Assert.True(o.GetComponent<SpriteRenderer>().enabled));
            // These two objects with their renderer off are the differences to find.
            Assert.Equal(2, pairs.RightObject.Count(o => !o.GetComponent<SpriteRenderer>().enabled));
            Assert.Equal(pairs.GetLeftObjectPosition("id2") + new Vector3(6, 0), pairs.GetRightObjectPosition("id2"));
            Assert.Equal("Kamar", Engine.GetField<Text>(go.GetComponent<MiniGame.CariBeda.GameManager>(), "_UITitle").text);
            NormalScoringSystem scoring = go.GetComponent<NormalScoringSystem>();
            // The timer turns active when the count-down ends; taps only score after that.
            Assert.True(Engine.RunUntil(() => go.GetComponent<Timer>().IsActive));

            // Tapping a missing spot on the right scores 5000, half of the 10000 for two
            // differences.
            Tap(camera, pairs.RightObject[0].transform.position);
            Assert.Equal(5000, scoring.Score);
            // The first marker sits on the left picture at the same object's position.
            Assert.Equal(2, markers.transform.childCount);             // marked on both pictures
            Assert.Equal(pairs.GetLeftObjectPosition(pairs.RightObject[0].Id), markers.transform.GetChild(0).position);
            // The left object's collider is switched off, so the found difference cannot be scored
            // from the left either.
            Assert.False(pairs.LeftObject.First(o => o.Id == pairs.RightObject[0].Id).GetComponent<Collider2D>().enabled);
            Tap(camera, pairs.RightObject[0].transform.position);      // found already: no second score
            Assert.Equal(5000, scoring.Score);

            // The second difference is tapped on the left picture, so either picture counts. With
            // both differences found, the round ends at 10000 and three stars.
            Tap(camera, pairs.LeftObject.First(o => o.Id == pairs.RightObject[1].Id).transform.position);
            Assert.True(Engine.RunUntil(() => Result() != null));
            Assert.Equal("10000, 3 stars", Shown());
        }

        // ---- TebakHuruf ---------------------------------------------------------------------------------------

        /// <summary>Three letters, three questions, three option buttons.</summary>
        private static MiniGame.TebakHuruf.GameManager TebakHuruf(bool tutorialOpen = false)
        {
            // Three letters, three questions per round, 60 seconds.
            var config = Wire(ScriptableObject.CreateInstance<MiniGame.TebakHuruf.LevelConfiguration>(), "duration", 60f, "jumlahPertanyaan", 3,
                "questions", new[] { "Alif", "Ba", "Ta" }.Select(n => Wire(ScriptableObject.CreateInstance<MiniGame.TebakHuruf.Huruf>(),
                    "hurufName", n, "hurufSprite", Sprite.Blank(n))).ToArray());
            GameData.Instance.LevelConfiguration = config;

            GameObject go = Root("Tebak Huruf");
            // With IsCountDown set, the timer runs down from the duration.
            go.AddComponent<Timer>().IsCountDown = true;
            go.AddComponent<TebakGambarScoringSystem>();
            // OptionButton is a nonpublic nested type, so the array of three is made by
            // reflection, and each element is wired like a component.
            Type optionType = typeof(MiniGame.TebakHuruf.GameManager).GetNestedType("OptionButton", System.Reflection.BindingFlags.NonPublic);
            Array options = Array.CreateInstance(optionType, 3);
            for (int i = 0; i < 3; i++)
            {
                object option = Activator.CreateInstance(optionType);
                Wire(option, "Button", Part<Animator>("Option " + i, go.transform).gameObject.AddComponent<Button>(),
                    "Image", Part<Animator>("Letter " + i, go.transform).gameObject.AddComponent<Image>());
                options.SetValue(option, i);
            }
            Add<MiniGame.TebakHuruf.GameManager>(go, "_answerButtonList", options, "_questionText", Txt(go.transform),
                "_answerStatusList", new[] { 1, 2, 3 }.Select(i => Part<Animator>("Status " + i, go.transform).gameObject.AddComponent<Image>()).ToArray(),
                "_spriteHolder", Img(go.transform), "_backgroundHolder", Img(go.transform), "_starTracker", StarTracker(go.transform),
                "_UITimerHolder", Part<Animator>("Timer", go.transform).gameObject.AddComponent<Image>(), "_UITimer", Txt(go.transform),
                "_answerBlackTint", Part<Animator>("Tint", go.transform), "_answerOnTint", Img(go.transform), "_tintFX", Part<ParticleSystem>("FX", go.transform));
            return Frame<MiniGame.TebakHuruf.GameManager>(go, tutorialOpen);
        }

        /// <summary>The option button of the right answer, once the options take taps again.</summary>
        private static Button RightAnswer(MiniGame.TebakHuruf.GameManager manager)
        {
            var options = (Array)Engine.GetField<object>(manager, "_answerButtonList");
            // right reads _currentAnswerIndex again on each call, because the right option changes
            // with every question.
            Func<Button> right = () => Engine.GetField<Button>(options.GetValue(Engine.GetField<int>(manager, "_currentAnswerIndex")), "Button");
            // Waits until the right button is enabled and interactable and the timer is running,
            // which is when a click counts.
            Assert.True(Engine.RunUntil(() => right().enabled && right().interactable && manager.GetComponent<Timer>().IsActive));
            return right();
        }

        [Fact]
        public void TebakHurufAsksScoresARightAndAWrongAnswerAndEndsTheRound()
        {
            var manager = TebakHuruf();
            manager.gameObject.SetActive(true);
            Text question = Engine.GetField<Text>(manager, "_questionText");
            var scoring = manager.GetComponent<TebakGambarScoringSystem>();
            Button right = RightAnswer(manager);
            Assert.StartsWith("Coba cari huruf \"", question.text);

            // Any other button whose name starts with "Option" is a wrong answer.
            EventSystem.Click(manager.GetComponentsInChildren<Button>().First(b => b != right && b.name.StartsWith("Option")).gameObject);
            Assert.StartsWith("Bukan itu", question.text);
            EventSystem.Click(RightAnswer(manager).gameObject);        // after one miss: 2 - 1 points
            Assert.Equal(1, scoring.Score);
            Assert.Equal("Betul! Pintar sekali!", question.text);
            // Answering the last two questions at the first try brings the score to 1 + 2 + 2 = 5.
            for (int i = 0; i < 2; i++)
                EventSystem.Click(RightAnswer(manager).gameObject);    // at the first try: 2 points

            Assert.True(Engine.RunUntil(() => Result() != null));
            Assert.Equal("Kuis selesai!", question.text);
            Assert.Equal("5, 2 stars", Shown());                      // of 6
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ResultContinueSavesTheStarsToGrindingOrToTheEpisodeTrophyAndGoesBack(bool inEpisode)
        {
            // Registered before the round so that the result's continue step can find it.
            Engine.RegisterPrefab("UI General", Start.Scenes.BuildUIGeneral());
            var manager = TebakHuruf();
            if (inEpisode)                                                // as an episode opens its second mini-game
            {
                // mg1 is the second of the episode's mini-games, which is why the saved entry's
                // mini_game_index is 1.
                GameData.Instance.TempProgress.EpisodeData = new Data.EpisodeData { Title = "Hari Pertama", MiniGames = new[] { "mg0", "mg1" } };
                GameData.Instance.CurrentMiniGame.ArcId = "arc1";
                GameData.Instance.CurrentMiniGame.EpisodeId = "ep1";
                GameData.Instance.NextSceneLoaded = "Episode Room";
            }
            string back = GameData.Instance.NextSceneLoaded;
            // The scene to go back to is registered empty, so its load can finish and it becomes
            // the active scene.
            UnityEngine.SceneManagement.SceneManager.RegisterScene(back, () => { });
            manager.gameObject.SetActive(true);
            for (int i = 0; i < 3; i++)
                EventSystem.Click(RightAnswer(manager).gameObject);

            Assert.True(Engine.RunUntil(() => Result() != null));
            // Three right answers at the first try give 6 of 6 points, a ratio of 1.0, and three
            // stars.
            Assert.Equal("6, 3 stars", Shown());
            EventSystem.Click(Engine.GetField<Button>(Result(), "_continueBtn").gameObject);
            Assert.Equal(3, GameData.Instance.LastMiniGameStar);
            // _cache holds the progress entries that PlayerDataManager has recorded; one continue
            // writes exactly one entry.
            var saved = Engine.GetField<JSONObject>(PlayerDataManager.Instance, "_cache");
            Assert.Equal(1, saved.Count);
            // In an episode, the entry is type 1 with arc, episode, mini-game index and star.
            // Otherwise it is type 9, which carries the grinding total of 10 + 3 = 13.
            if (inEpisode)
                Assert.Equal("{\"type\":1,\"arc_id\":\"arc1\",\"episode_id\":\"ep1\",\"mini_game_index\":1,\"star\":3}", saved[0].ToString());
            else                                                          // 10 stars before, 3 more
                Assert.Equal("{\"type\":9,\"mini_game_id\":\"mg1\",\"star\":13}", saved[0].ToString());

            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == back));
        }

        [Fact]
        public void FrameHoldsTheCountDownForTheHowToPlayPanelAndPausesOnTheBackButton()
        {
            var manager = TebakHuruf(tutorialOpen: true);
            manager.gameObject.SetActive(true);
            Timer timer = manager.GetComponent<Timer>();
            // Five seconds pass with the panel open and still no count-down appears.
            Engine.RunFor(5f);
            Assert.Null(Object.FindObjectOfType<UICountDown>());      // waits while the panel is open

            EventSystem.Click(manager.GetComponentInChildren<UITutorial>().transform.Find("Play").gameObject);
            // One frame after Play, the count-down shows its first number.
            Engine.Frame();
            Assert.Equal("3", Object.FindObjectOfType<UICountDown>().GetComponentInChildren<Text>().text);
            // At 2.9 seconds the round has not begun, and within 0.2 seconds more it has.
            Engine.RunFor(2.9f);
            Assert.False(timer.IsActive);
            Assert.True(Engine.RunUntil(() => timer.IsActive, 0.2f));   // the round begins after three seconds
            Assert.Null(Object.FindObjectOfType<UICountDown>());

            // The first Escape pauses the game. The second one resumes it, and after that a second
            // of running lowers the timer.
            Input.PressKey(KeyCode.Escape);
            Engine.Frame();
            float left = timer.GetCurrentTimer();
            Engine.RunFor(2f);
            Assert.Equal(left, timer.GetCurrentTimer());                // paused: game time stands still
            Input.PressKey(KeyCode.Escape);
            Engine.Frame();
            Engine.RunFor(1f);
            Assert.True(timer.GetCurrentTimer() < left);
        }

        // ---- PenglihatanSuper ---------------------------------------------------------------------------------

        [Fact]
        public void PenglihatanSuperPlacesItemsApartFindsTheTargetByATapAndScoresTheWaves()
        {
            GameObject item = Root("Item", false);
            // The collider makes the spawned items tappable; each item gets its sprite when it is
            // spawned.
            item.AddComponent<BoxCollider2D>();
            item.AddComponent<TargetItem>();
            GameData.Instance.LevelConfiguration = Wire(ScriptableObject.CreateInstance<MiniGame.PenglihatanSuper.LevelConfiguration>(),
                "_background", Sprite.Blank("park"), "_items", new[] { "cat", "kite", "ball", "hat" }.Select(Sprite.Blank).ToArray());

            Camera camera = Cam();
            GameObject go = Root("Penglihatan Super");
            go.AddComponent<Timer>();
            var scoring = go.AddComponent<NormalScoringSystem>();
            Transform lowerLeft = Make("Lower Left", go.transform, false).transform, upperRight = Make("Upper Right", go.transform, false).transform;
            // The items spawn between these two corners, an area 12 units wide and 8 high.
            lowerLeft.position = new Vector3(-6, -4);
            upperRight.position = new Vector3(6, 4);
            Image target = Img(go.transform);
            // Two waves of four items, with 60 seconds for the whole round.
            var manager = Add<MiniGame.PenglihatanSuper.GameManager>(go, "_minigameCamera", camera, "_targetItemPrefab", Prefab(item).GetComponent<TargetItem>(),
                "_background", Img(go.transform), "_bottomLeftPoint", lowerLeft, "_upperRightPoint", upperRight, "_UITimer", Txt(go.transform),
                "_starTracker", StarTracker(go.transform), "_targetImage", target, "_waveCount", 2, "_duration", 60f,
                "_onCorrectFX", Prefab(Make("Correct FX", null, false)), "_stageVFX", Part<ParticleSystem>("Stage FX", go.transform));
            Frame<MiniGame.PenglihatanSuper.GameManager>(go);
            go.SetActive(true);

            var items = Engine.GetField<List<TargetItem>>(manager, "_spawnedItems");
            Timer timer = go.GetComponent<Timer>();
            // Each wave ends when its target is found, adding 4000 to the score.
            for (int wave = 1; wave <= 2; wave++)
            {
                Assert.True(Engine.RunUntil(() => timer.IsActive));
                Assert.Equal(4, items.Count);
                foreach (TargetItem a in items)                          // nothing within a unit of another item
                    Assert.DoesNotContain(items, b => b != a && Vector2.Distance(a.transform.position, b.transform.position) <= 1f);
                // Exactly one item shows the sprite of the target image.
                TargetItem sought = items.Single(i => i.GetComponent<SpriteRenderer>().sprite == target.sprite);

                Tap(camera, items.First(i => i != sought).transform.position);
                Assert.Equal((wave - 1) * 4000, scoring.Score);          // a wrong tap scores nothing
                Tap(camera, sought.transform.position);
                Assert.Equal(wave * 4000, scoring.Score);
            }

            Assert.True(Engine.RunUntil(() => Result() != null));
            Assert.Equal((int)(8000 + timer.GetCurrentTimer() * 50f) + ", 3 stars", Shown());   // the seconds left count 50 each
        }

        // ---- AntarBarang --------------------------------------------------------------------------------------

        [Fact]
        public void AntarBarangSteersPicksUpDeliversAtTheTargetAndEndsWithTheResult()
        {
            GameObject field = Root("Field", false);
            // The drop zone sits 4 units right of the field's centre, and the parcel goal is
            // placed on it.
            GameObject dropZone = Make("Drop Zone", field.transform, false);
            dropZone.tag = "Drop Zone";
            dropZone.transform.localPosition = new Vector3(4, 0);
            GameObject goal = Root("Parcel Goal", false);
            goal.tag = "Goal";
            goal.AddComponent<BoxCollider2D>().isTrigger = true;
            var parcel = Add<MiniGame.AntarBarang.Target>(goal, "_type", "Parcel", "_silhouette", Make("Silhouette", goal.transform, false));
            GameData.Instance.LevelConfiguration = Wire(ScriptableObject.CreateInstance<MiniGame.AntarBarang.LevelConfiguration>(),
                "_boundaryPrefabs", new GameObject[0], "_fieldPrefabs", new[] { Prefab(field) }, "_goalCount", 1, "_duration", 60f,
                "_goalPrefabs", new[] { Wire(new GoalPrefab(), "_prefab", Prefab(goal).GetComponent<MiniGame.AntarBarang.Target>()) },
                "_goalPopup", new[] { Wire(new GoalPopup(), "_type", "parcel", "_sprite", Sprite.Blank("parcel")) });

            Camera camera = Cam();
            GameObject tracker = Root("Tracker Arrow", false);
            tracker.AddComponent<SpriteRenderer>();
            GameObject player = Root("Player", false);
            player.tag = "Player";
            player.AddComponent<CircleCollider2D>();
            Add<MiniGame.AntarBarang.PlayerController>(player, "minigameCamera", camera, "swipeFX", Fx());
            // The tracker arrow points toward objects tagged Goal.
            Add<MiniGame.Maze.Tracker>(player, "_targetTag", "Goal", "_trackerObject", Prefab(tracker));

            GameObject go = Root("Antar Barang");
            go.AddComponent<Timer>();
            go.AddComponent<MazeScoringSystem>();
            Image buff = Img(go.transform), progress = Img(go.transform), popup = Img(go.transform);
            Sprite speedUp = Sprite.Blank("speed up");
            Text progressText = Txt(go.transform);
            Add<MiniGame.AntarBarang.GameManager>(go, "_minigameCamera", camera.transform, "_UITimer", Txt(go.transform), "_UIProgress", progressText,
                "_progressBar", Add<MiniGame.Maze.ProgressBar>(progress.gameObject, "_fill", progress), "_buffSlotActive", buff,
                "_buffSlotInactive", Img(go.transform), "_speedUpActiveSprite", speedUp, "_onGoalPickup", popup, "_onGoalParticleEffect", Part<ParticleSystem>("FX", go.transform));
            Transform spawnPoint = Make("Spawn Point", go.transform, false).transform;
            // Long spawn intervals keep random power-ups out of this short run, so the only pickup
            // is the one placed by hand below.
            Add<MiniGame.AntarBarang.SpawnManager>(go, "_spawnPoints", new[] { spawnPoint },
                "_speedUpSpawnInterval", 100f, "_speedDownSpawnInterval", 100f);
            Frame<MiniGame.AntarBarang.GameManager>(go);
            player.SetActive(true);                                      // the scene's player: no other is spawned
            go.SetActive(true);

            Engine.Frame();
            parcel = Object.FindObjectOfType<MiniGame.AntarBarang.Target>();
            // The absolute value allows for a mirrored field, which puts the parcel at x -4; the
            // check is to three decimal places.
            Assert.Equal(4f, Mathf.Abs(parcel.transform.position.x), 3);   // on the field's drop zone, the field maybe mirrored
            GameObject star = Make("Speed Up", null, false);                // a pickup on the way
            star.tag = "Power Up";
            // The pickup is halfway between the origin, where the player starts, and the parcel,
            // so it lies on the path taken when steering toward the parcel.
            star.transform.position = parcel.transform.position / 2f;
            star.AddComponent<CircleCollider2D>().isTrigger = true;
            Add<MiniGame.AntarBarang.Pickable>(star, "_duration", 30f, "_onPickupFX", Fx());
            Assert.True(Engine.RunUntil(() => go.GetComponent<Timer>().IsActive));

            // Holding the mouse over the parcel's screen point steers the player toward it until
            // the button is released.
            Input.SetMouse(camera.WorldToScreenPoint(parcel.transform.position), true);   // held toward the parcel's place
            Assert.True(Engine.RunUntil(() => star == null, 5f));
            Assert.Same(speedUp, buff.sprite);
            // After the pickup, the player's speed reads 4.5, and the buff slot shows the speed-up
            // sprite.
            Assert.Equal(4.5f, Engine.GetField<float>(player.GetComponent<MiniGame.AntarBarang.PlayerController>(), "speed"));
            Assert.True(Engine.RunUntil(() => popup.sprite != null, 5f));
            Input.SetMouse(Vector3.zero, false);
            // One of one goals has been delivered, and the progress bar is full.
            Assert.Equal("1 dari 1", progressText.text);
            Assert.Equal(1f, progress.fillAmount);
            Assert.Equal("Untagged", parcel.tag);                          // delivered once

            Assert.True(Engine.RunUntil(() => Result() != null));
            // The score is 8000 for the delivered goal plus 50 for each whole second left on the
            // timer.
            Assert.Equal(8000 + 50 * (int)go.GetComponent<Timer>().GetCurrentTimer() + ", 3 stars", Shown());
        }
    }
}
