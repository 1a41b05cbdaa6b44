/*
 * Exercises point-and-click episode play against the simulated engine. Each test builds its
 * objects inactive, sets their private serialized fields by name with Engine.SetField, activates
 * them, then drives frames, taps and clock time. It checks the results through Engine.GetField and
 * public state. EpisodeScene supplies the camera, game manager bounds, tap marker, tap input and
 * dust prefab that the walking, tapping and camera tests share. Tap turns a world point into a
 * one-frame press. Persistence is checked the same way throughout: Save(true), PlayerPrefs.Reload,
 * change the live state, then Load and assert the saved state returned.
 */
using System.Linq;
using GARRETRA.PAC;
using GARRETRA.Story;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GARRETRA.Start.Scenes;

namespace GARRETRA.Tests
{
    using UIEnsiklopedia = GARRETRA.PAC.UIEnsiklopedia;

    /// <summary>Episode play (point-and-click): GARRETRA.PAC and GARRETRA.Story.</summary>
    public class EpisodePlayTests : EngineTest
    {
        /// <summary>A component on a new object under the parent (else an inactive root), its serialized fields set: name, value...</summary>
        private static T Add<T>(string name, Transform parent, params object[] fields) where T : Component
        {
            GameObject go = Make(name, parent);
            // A root object is switched off here so the component added next cannot wake before
            // its fields are set; the caller must activate it. Under a parent the object is left
            // as the parent has it.
            if (parent == null) go.SetActive(false);
            T c = go.AddComponent<T>();
            // The field list alternates name and value, so it is read in pairs. For example
            // ("_speed", 10f) sets _speed to 10. An odd count would index past the end on the last
            // name.
            for (int i = 0; i < fields.Length; i += 2) Engine.SetField(c, (string)fields[i], fields[i + 1]);
            return c;
        }

        private static bool Playing(string clip)
        {
            // True when any AudioSource on the AudioManager singleton is playing a clip with that
            // name. Sounds are identified by name because the tests make blank clips named after
            // them.
            return AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.clip != null && s.clip.name == clip && s.isPlaying);
        }

        /// <summary>The camera, the episode's game manager (camera bounds x -20..20, y -5..5; scale 1 at y 0, 0.1 less a unit up, 0.5..1), the tap marker, tap input
        /// and the walk dust manager's prefab (its functions y = 10x + 1; a puff lasts 0.5 s).</summary>
        private static Camera EpisodeScene()
        {
            Camera cam = Make("Main Camera", null, false).AddComponent<Camera>();
            // The camera sits at z -10 in front of the z 0 plane, so WorldToScreenPoint in Tap
            // maps world tap points onto the screen.
            cam.transform.position = new Vector3(0, 0, -10);
            // _equips gets one blank sprite named Pedang, which the equipment test later equips by
            // that name.
            GameManager manager = Add<GameManager>("Game Manager", null, "_equips", new[] { Sprite.Blank("Pedang") });
            // A move bound of -20..20 stops the followed view at x 20. A height bound of 10 gives
            // the orthographic size of 5 that the camera test expects.
            Engine.SetField(manager.CameraSetting, "_cameraMoveBound", new RangeValueFloat(-20, 20));
            Engine.SetField(manager.CameraSetting, "_cameraHeightBound", new RangeValueFloat(-5, 5));
            // Scale falls 0.1 per unit above y 0 and is held within 0.5..1. At y 1 it is 0.9; at y
            // 3 it is 0.7; at y -4 it would be 1.4 and is held at 1; at y 9 it would be 0.1 and is
            // held at 0.5.
            Engine.SetField(manager.ZoomSetting, "_scaleRangeMultiplier", new RangeValueFloat(0.5f, 1f));
            Engine.SetField(manager.ZoomSetting, "_scaleSpeed", 0.1f);
            // Activated only after every setting is in place, so its wake-up reads the bounds set
            // above.
            manager.gameObject.SetActive(true);
            ClickMark mark = Add<ClickMark>("Click Mark", null);
            // _renderer is the child the marker shows and hides. The tap test reads it back to
            // check whether and where the marker appears.
            Engine.SetField(mark, "_renderer", Make("Mark", mark.transform, false));
            mark.gameObject.SetActive(true);
            Add<PlayerInteractionHandler>("Input", null).gameObject.SetActive(true);
            GameObject dust = Make("Dust", null, false);
            // A cycle of 0.5 s is the whole life of a puff, so the walking test expects a puff to
            // be gone after 0.6 s.
            dust.AddComponent<ParticleSystem>().duration = 0.5f;
            // Registered by path so anything that instantiates the dust by that path gets this
            // object.
            Engine.RegisterPrefab("P&C/Dust", dust);
            var dustManager = Add<WalkDustManager>("Walk Dust Manager", null, "_dustPrefab", dust);
            // Every dust curve is y = 10x + 1. Fed the walking speed 2, each gives 21, the
            // emission rate and start speed the walking test expects.
            foreach (var f in new[] { "_emissionFunction", "_startSpeedFuntion", "_startLifeTimeFunction", "_sizeOverLifeTimeFunction" })
                Engine.SetField(dustManager, f, new LinearFunction(10, 1));
            // The manager itself is also registered as a prefab, so it can be instanced by path as
            // well as used directly.
            Engine.RegisterPrefab("P&C/Walk Dust Manager", dustManager.gameObject);
            return cam;
        }

        private static void Tap(Camera cam, Vector3 world)
        {
            // Presses at the screen point of the world position and runs one frame so input sees
            // the press. The release is only seen on whatever frame the caller runs next.
            Input.SetMouse(cam.WorldToScreenPoint(world), true);
            Engine.Frame();
            Input.SetMouse(cam.WorldToScreenPoint(world), false);
        }

        private static TwoWayInteractionObject InteractionObject(string name, Vector3 position, Vector3 walkTarget)
        {
            // Builds an inactive tappable object. The BoxCollider2D lets taps hit it, and the walk
            // target is a separate point where the player stops.
            var obj = Add<TwoWayInteractionObject>(name, null);
            obj.transform.position = position;
            obj.gameObject.AddComponent<BoxCollider2D>();
            Transform walk = Make("Walk Target", null, false).transform;
            walk.position = walkTarget;
            Engine.SetField(obj, "_targetWalk", walk);
            // The camera trigger is a child, so its local scale can be set from the object's
            // height (0.9 at y 1); the caller activates the object.
            Engine.SetField(obj, "_cameraTrigger", Make("Camera Trigger", obj.transform, false).transform);
            return obj;
        }

        [Fact]
        public void TapOnTheGroundWalksThereAndATapOnAnObjectRunsItsActionOnArrival()
        {
            Camera cam = EpisodeScene();
            // Speed 10 makes the walks below short. The trip from the origin to (-3, -2) is about
            // 3.6 units, roughly 0.36 s.
            PlayerController player = Add<PlayerController>("Ali", null, "_speed", 10f);
            var character = player.gameObject.AddComponent<SpineCharacterController>();
            Engine.SetField(character, "_skeletonAnimation", Make("Skeleton", player.transform, false).AddComponent<Spine.Unity.SkeletonAnimation>());
            Engine.SetField(player, "_character", character);
            player.gameObject.SetActive(true);
            // The well stands at (6, 1), but the player is sent to its walk target at (4, -1),
            // which the arrival assertion checks.
            TwoWayInteractionObject well = InteractionObject("Well", new Vector3(6, 1, 0), new Vector3(4, -1, 0));
            TwoWayInteractionObject clicked = null;
            well.OnObjectClicked = o => clicked = o;
            well.gameObject.SetActive(true);
            // One frame lets the well set its depth and its trigger's scale from its height y 1.
            Engine.Frame();
            Assert.Equal(-4f, well.transform.position.z);       // depth from height: 1 - top bound 5
            Assert.Equal(0.9f, Engine.GetField<Transform>(well, "_cameraTrigger").localScale.x, 3);   // 1 less 0.1 a unit above 0

            GameObject mark = Engine.GetField<GameObject>(ClickMark.Instance, "_renderer");
            // A ground tap left of the player at the origin shows the marker at the tap point and
            // turns the character to face left.
            Tap(cam, new Vector3(-3, -2, 0));
            Assert.True(mark.activeSelf);
            Assert.Equal(new Vector3(-3, -2, -7), mark.transform.position);
            Assert.False(character.FaceRight);
            // RunUntil reports whether the condition came true, so a player that never reaches the
            // point fails here instead of hanging.
            Assert.True(Engine.RunUntil(() => player.transform.position == new Vector3(-3, -2, 0)));

            // Tapping the object itself hides the marker. The player then walks to the walk target
            // (4, -1), not to the tap point, and faces right because 4 is right of -3.
            Tap(cam, well.transform.position);
            Assert.False(mark.activeSelf);
            Assert.True(character.FaceRight);
            // The click callback fires only on arrival, after the walk, which is why it is awaited
            // with RunUntil.
            Assert.True(Engine.RunUntil(() => clicked == well));
            Assert.Equal(new Vector3(4, -1, 0), player.transform.position);
            clicked = null;
            Tap(cam, well.transform.position);                  // already there: at once
            Assert.Same(well, clicked);

            // Index 2 and inactive are the saved state. The live values are then changed to 1
            // active and index -1, so a passing Load must have read them from storage.
            well.CurrentIndex = 2;
            well.Active = false;
            well.Save(true);
            PlayerPrefs.Reload();
            well.Active = true;
            well.CurrentIndex = -1;
            well.Load();
            Assert.False(well.Active);
            Assert.Equal(2, well.CurrentIndex);
        }

        [Fact]
        public void LockedDoorAndToggledDecorationAreSavedAndLoaded()
        {
            Camera cam = EpisodeScene();
            // Door is a plain object here: it wraps an interaction object and carries the Lock
            // flag that is saved and loaded.
            var door = new Door { DoorObject = InteractionObject("Door", new Vector3(-6, 0, 0), new Vector3(-6, -1, 0)), Lock = true };
            door.DoorObject.gameObject.SetActive(true);

            // The lamp plays the first clip when switched on and the other clip when switched off,
            // as the taps below check.
            var lamp = Add<TwoStateAnimationDecorationObjectHandler>("Lamp", null,
                "_firstStateAudio", new AudioDetail { Clip = AudioClip.Blank("lamp on") }, "_otherStateAudio", new AudioDetail { Clip = AudioClip.Blank("lamp off") });
            lamp.Animator = lamp.gameObject.AddComponent<Animator>();
            lamp.gameObject.AddComponent<BoxCollider2D>();
            lamp.gameObject.SetActive(true);
            // Taps alternate the Animator's Enable flag: on, off, then on again with the third
            // tap.
            Tap(cam, lamp.transform.position);
            Assert.True(lamp.Animator.GetBool("Enable"));
            Assert.True(Playing("lamp on"));
            Tap(cam, lamp.transform.position);
            Assert.False(lamp.Animator.GetBool("Enable"));
            Assert.True(Playing("lamp off"));
            Tap(cam, lamp.transform.position);

            // Only the door is saved explicitly. The lamp's Load still restores the on state after
            // the reload, so its state reached PlayerPrefs through the taps or through this save.
            door.Save(true);
            PlayerPrefs.Reload();
            // The flag is cleared first so that the true read after Load can only come from stored
            // state.
            lamp.Animator.SetBool("Enable", false);
            lamp.Load();
            Assert.True(lamp.Animator.GetBool("Enable"));
            // A new Door sharing the same object, with Lock not set, shows that the lock comes
            // back from storage.
            var loaded = new Door { DoorObject = door.DoorObject };
            loaded.Load();
            Assert.True(loaded.Lock);
        }

        [Fact]
        public void CameraFollowsZoomsAndIsSavedForTheScene()
        {
            Camera cam = EpisodeScene();
            CameraController controller = Add<CameraController>("Camera Rig", null, "_camera", cam);
            controller.gameObject.SetActive(true);
            GameObject ali = Make("Ali", null, false);
            ali.AddComponent<SpineCharacterController>();
            Transform point = Make("Camera Point", ali.transform, false).transform;

            // Targeting sets the size to half the height bound of 10, which is 5.
            controller.SetTarget(point);
            Assert.Equal(5f, cam.orthographicSize);             // half the height bound
            // Centred on 18, the view's half-width of 5 × aspect would pass the bound of 20, so
            // the camera stops where its right edge meets 20.
            ali.transform.position = new Vector3(18, 0, 0);
            Engine.Frame();
            Assert.Equal(20 - 5 * cam.aspect, cam.transform.position.x, 3);   // right edge of the view on the bound

            bool zoomed = false;
            controller.OnZoomCompleted = () => zoomed = true;
            // Zooming to 0.5 of the size takes it from 5 to 2.5. OnZoomCompleted signals the end,
            // and the narrower view lets the clamped x move nearer 20.
            controller.Zoom(null, 0.5f, 1f);
            Assert.True(Engine.RunUntil(() => zoomed));
            Assert.Equal(2.5f, cam.orthographicSize, 3);
            Assert.Equal(20 - 2.5f * cam.aspect, cam.transform.position.x, 3);

            // The target is set again before saving. Load is then expected to restore size 2.5 and
            // to follow the same point.
            controller.SetTarget(point);
            controller.Save(true);
            PlayerPrefs.Reload();
            cam.orthographicSize = 5;
            // Ali is moved to x 1, well inside the bounds. After Load and a frame, the camera
            // centres on x 1, which proves it follows the saved character.
            ali.transform.position = new Vector3(1, 0, 0);
            controller.Load();
            Assert.Equal(2.5f, cam.orthographicSize, 3);
            Engine.Frame();
            Assert.Equal(1f, cam.transform.position.x, 3);      // follows the saved character
        }

        /// <summary>The trophy popup with its book, mini-game, quiz and trivia captions and the toy box.</summary>
        private static TrophyDisplayer BuildTrophyDisplayer(out UITextGetTrophy[] views, out GameObject toyBox, out Button close)
        {
            GameObject root = Popup("Trophy Displayer", null);
            Transform t = root.transform;
            // The four views are built in the order book, mini-game, quiz, trivia, each with its
            // own title Text. The tests index views[0..3] in that order.
            views = new[] { "Book", "Mini Game", "Quiz", "Trivia" }.Select(n => Add<UITextGetTrophy>(n, t, "_title", Text("Title", t))).ToArray();
            toyBox = Make("Toy Box", t);
            close = Button("Close", t);
            var displayer = root.AddComponent<TrophyDisplayer>();
            foreach (var f in new (string, object)[] { ("_closePanelButton", close), ("_getBookTrophy", views[0]), ("_getMiniGameTrophy", views[1]),
                ("_getQuizTrophy", views[2]), ("_getTriviaTrophy", views[3]), ("_toyBoxTrophy", toyBox) })
                Engine.SetField(displayer, f.Item1, f.Item2);
            // Activated only after the fields are wired, so the displayer wakes with all its views
            // in place.
            root.SetActive(true);
            return displayer;
        }

        [Fact]
        public void TrophyDisplayerShowsEachTrophyOnceUntilClosed()
        {
            TrophyDisplayer displayer = BuildTrophyDisplayer(out UITextGetTrophy[] views, out GameObject toyBox, out Button close);
            Transform root = displayer.transform;
            Assert.False(displayer.IsOpen);

            bool closed = false;
            displayer.OnClosed = () => closed = true;
            displayer.ShowTrophyBook("Hari Pertama");
            displayer.ShowQuizTrophy("Kuis");                   // ignored while open
            Assert.True(displayer.IsOpen);
            Assert.Equal("Hari Pertama", Engine.GetField<Text>(views[0], "_title").text);
            Assert.False(views[2].gameObject.activeSelf);
            // Opening registers a back-button action with HardButtonManager. Closing removes it
            // again, as the null peek after the click shows.
            Assert.NotNull(HardButtonManager.Instance.PeekLastAction());
            EventSystem.Click(close.gameObject);
            Assert.True(closed);
            Assert.False(displayer.IsOpen);
            Assert.Null(HardButtonManager.Instance.PeekLastAction());

            // After a close, a new trophy can show; only the matching view is active.
            displayer.ShowMiniGameTrophy("Memory");
            Assert.True(views[1].gameObject.activeSelf);
            Assert.Equal("Memory", Engine.GetField<Text>(views[1], "_title").text);
            HardButtonManager.Instance.PeekLastAction()();      // the back button closes it
            Assert.False(displayer.IsOpen);
            displayer.ShowQuizTrophy("Kuis");
            Assert.True(views[2].gameObject.activeSelf);
            displayer.CloseTrophyPanel();
            // Showing the toy box after the quiz hides the quiz view, and the trivia show below
            // hides the toy box. Each show leaves only its own view on.
            displayer.ShowToyBoxTrophy();
            Assert.True(toyBox.activeSelf);
            Assert.False(views[2].gameObject.activeSelf);
            displayer.CloseTrophyPanel();
            displayer.ShowTriviaTrophy("Unta");
            Assert.True(views[3].gameObject.activeSelf);
            Assert.False(toyBox.activeSelf);

            var stars = new[] { Make("S1"), Make("S2"), Make("S3") };
            // InitView(2, true) lights the first two of the three stars and leaves the third off.
            Add<UIMiniGameTrophy>("Stars", root, "_stars", stars.Select(s => (RectTransform)s.transform).ToArray()).InitView(2, true);
            Assert.Equal(new[] { true, true, false }, stars.Select(s => s.activeSelf));
            Image icon = Make("Icon").AddComponent<Image>();
            var toy = Add<UIToyBoxTrophy>("Toy", root, "_text", Text("Count", root), "_iconHolder", icon,
                "_activeIcon", Sprite.Blank("gold"), "_deactiveIcon", Sprite.Blank("grey"));
            // A count of 3 of 10 with false shows the text "3 / 10" and the grey icon.
            toy.InitView(3, 10, false);
            Assert.Equal("3 / 10", Engine.GetField<Text>(toy, "_text").text);
            Assert.Equal("grey", icon.sprite.name);
            var title = Add<UIGetMiniGameTrophy>("Get", root, "_miniGameTitle", Text("Title", root));
            // The mini-game title is wrapped in a rich-text size tag behind the word Minigame.
            title.InitView("Maze");
            Assert.Equal("Minigame <size=55>Maze</size>", Engine.GetField<Text>(title, "_miniGameTitle").text);
        }

        /// <summary>The grid dialog: a panel holding the speech bubble, its text, the speaker's name and the bubble's tail (curug).</summary>
        private static UIGridDialog BuildGridDialog()
        {
            GameObject root = Make("Grid Dialog", null);
            // The root is made inactive before the component is added, so the dialog cannot wake
            // before its fields are wired.
            root.SetActive(false);
            Transform t = root.transform;
            RectTransform panel = (RectTransform)Make("Panel", t).transform;
            var grid = root.AddComponent<UIGridDialog>();
            // The bubble, text, name and tail are children of the panel, so moving the panel moves
            // them together. The gizmos object hangs off the root.
            foreach (var f in new (string, object)[] { ("_panel", panel), ("_dialogPanel", Make("Bubble", panel).transform), ("_dialogText", Make("Text", panel).transform),
                ("_nameText", Make("Name", panel).transform), ("_curug", Make("Curug", panel).transform), ("_gridGizmos", Make("Gizmos", t)) })
                Engine.SetField(grid, f.Item1, f.Item2);
            return grid;
        }

        [Fact]
        public void GridDialogPlacesTheLineAndTheProfileGivesTheSpeakersIcon()
        {
            UIGridDialog grid = BuildGridDialog();
            RectTransform panel = Engine.GetField<RectTransform>(grid, "_panel"), bubble = Engine.GetField<RectTransform>(grid, "_dialogPanel"),
                text = Engine.GetField<RectTransform>(grid, "_dialogText"), curug = Engine.GetField<RectTransform>(grid, "_curug");
            GameObject root = grid.gameObject;
            // Grid, flip and tail corner are set before activation, so the first enabled frame
            // places everything from them.
            grid.GridPos = UIGridDialog.Grid.BottomRight;
            grid.Flip = true;
            grid.CurugPosition = UIGridDialog.CurugPos.TopLeft;
            root.SetActive(true);
            Engine.Frame();
            Assert.True(grid.IsOpen);
            Assert.Equal(new Vector2(226, -155), panel.anchoredPosition);
            // Flip mirrors the bubble by a negative x scale.
            Assert.Equal(-1f, bubble.localScale.x);
            Assert.Equal(-1f, text.localScale.x);               // the text is flipped back with its bubble
            // The tail's position for the top-left corner; its negative y scale below turns it to
            // point upward.
            Assert.Equal(new Vector2(-91, 59), curug.anchoredPosition);
            Assert.Equal(-1f, curug.localScale.y);              // pointing up at a speaker above
            // Turning Flip off takes effect by the next frame, which puts the bubble's x scale
            // back to 1.
            grid.Flip = false;
            Engine.Frame();
            Assert.Equal(1f, bubble.localScale.x);

            var profile = Add<CharacterProfile>("Profiles", null);
            // Each profile entry pairs an id with a normal icon and a grid dialog icon; lookups go
            // by that id.
            profile.Icons = new[] { "Ali", "Muza" }.Select(n => new CharacterProfile.IconInfo { Id = n, Icon = Sprite.Blank(n), GridDialogIcon = Sprite.Blank(n + " grid") }).ToArray();
            Assert.Equal("Muza", profile.GetIcon("Muza").name);
            Assert.Equal("Muza grid", profile.GetGridIcon("Muza").name);
            Assert.Equal("Ali", profile.GetIcon("Pak Guru").name);     // an unknown speaker gets the first icon
        }

        /// <summary>The encyclopedia popup with its character, good-deed card, trivium and Islamic entry views.</summary>
        private static UIEnsiklopedia BuildEnsiklopedia()
        {
            GameObject root = Popup("Ensiklopedia", null);
            Transform t = root.transform;
            // The holder receives an instance of the character's icon prefab, so its child count
            // shows whether an icon was placed.
            RectTransform holder = (RectTransform)Make("Icon Holder", t).transform;
            var character = Add<UINewCharacter>("Character", t, "_name", Text("Name", t), "_explanation", Text("Explanation", t), "_iconHolder", holder);
            var kartu = Add<UINewKartuKebaikan>("Kartu", t, "_name", Text("Name", t), "_explanation", Text("Explanation", t), "_icon", Make("Icon", t).AddComponent<Image>());
            var trivium = Add<UINewTrivium>("Trivium", t, "_name", Text("Name", t), "_explanation", Text("Explanation", t), "_icon", Make("Icon", t).AddComponent<Image>());
            ScrollRect scroll = Make("Scroll", t).AddComponent<ScrollRect>();
            var islamic = Add<UIIslamicEncyclopedia>("Islamic", t, "_name", Text("Name", t), "_explanation", Text("Explanation", t), "_scroll", scroll);
            var popup = root.AddComponent<UIEnsiklopedia>();
            // Each view has its own name and explanation Texts. The popup also needs a close
            // button and a splash particle system.
            foreach (var f in new (string, object)[] { ("_character", character), ("_kartuKebaikan", kartu), ("_trivium", trivium), ("_islamicEncyclopedia", islamic),
                ("_closePanelButton", Button("Close", t)), ("_splashHijau", Make("Splash", t).AddComponent<ParticleSystem>()) })
                Engine.SetField(popup, f.Item1, f.Item2);
            root.SetActive(true);
            return popup;
        }

        [Fact]
        public void EnsiklopediaPopupShowsEachNewEntryOnceUntilClosed()
        {
            UIEnsiklopedia popup = BuildEnsiklopedia();
            UINewCharacter character = Engine.GetField<UINewCharacter>(popup, "_character");
            UINewKartuKebaikan kartu = Engine.GetField<UINewKartuKebaikan>(popup, "_kartuKebaikan");
            UINewTrivium trivium = Engine.GetField<UINewTrivium>(popup, "_trivium");
            UIIslamicEncyclopedia islamic = Engine.GetField<UIIslamicEncyclopedia>(popup, "_islamicEncyclopedia");
            RectTransform holder = Engine.GetField<RectTransform>(character, "_iconHolder");
            ScrollRect scroll = Engine.GetField<ScrollRect>(islamic, "_scroll");
            // Entry views start hidden until a show call picks one.
            Assert.False(character.gameObject.activeSelf);
            // RegisterPrefab hands back the object it registered, which is passed straight to the
            // character show.
            GameObject iconPrefab = Engine.RegisterPrefab("Icons/Ali", Make("Ali Icon"));

            // Showing a character fills its name and explanation and puts one instance of the icon
            // prefab under the holder.
            popup.ShowCharacterEnsiklopedia("Ali", "Anak yang ceria", iconPrefab);
            popup.ShowTriviumEnsiklopedia("Unta", "", null);   // ignored while open
            Assert.True(character.gameObject.activeSelf);
            Assert.False(trivium.gameObject.activeSelf);
            Assert.Equal("Ali", Engine.GetField<Text>(character, "_name").text);
            Assert.Equal(1, holder.childCount);
            // ClosePanel hides the shown view as well as closing the popup, so the next show
            // starts clean.
            popup.ClosePanel();
            Assert.False(popup.IsOpen);
            Assert.False(character.gameObject.activeSelf);

            popup.ShowKartuKebaikanEnsiklopedia("Menolong", "Membantu teman", Sprite.Blank("tolong"));
            Assert.True(kartu.gameObject.activeSelf);
            Assert.Equal("tolong", Engine.GetField<Image>(kartu, "_icon").sprite.name);
            popup.ClosePanel();
            // A null explanation appears as an empty string in the Text.
            popup.ShowTriviumEnsiklopedia("Unta", null, Sprite.Blank("unta"));
            Assert.True(trivium.gameObject.activeSelf);
            Assert.Equal("", Engine.GetField<Text>(trivium, "_explanation").text);
            popup.ClosePanel();
            // The scroll is moved to the bottom first so the later return to the top is visible.
            scroll.normalizedPosition = Vector2.zero;
            popup.ShowIslamicEncyclopedia("Wudhu", "Bersuci sebelum salat");
            Assert.True(islamic.gameObject.activeSelf);
            Assert.Equal("Bersuci sebelum salat", Engine.GetField<Text>(islamic, "_explanation").text);
            // A little over 1 s after the Islamic entry shows, the scroll is back at the top, (0,
            // 1).
            Engine.RunFor(1.1f);
            Assert.Equal(new Vector2(0, 1), scroll.normalizedPosition);    // scrolled back to the top

            var effect = Add<UIKartuKebaikanEffect>("Effect", null, "_shine", Make("Shine").AddComponent<ParticleSystem>(), "_trail", Make("Trail").AddComponent<ParticleSystem>());
            // Shine and trail are separate systems. Stopping the trail leaves the shine playing.
            effect.ShowShine();
            effect.ShowTrailer();
            effect.StopTrailer();
            Assert.True(Engine.GetField<ParticleSystem>(effect, "_shine").isPlaying);
            Assert.False(Engine.GetField<ParticleSystem>(effect, "_trail").isPlaying);
        }

        private static FadeScreenCanvas FadeCanvas(string name, Transform parent)
        {
            Image image = Make(name, parent).AddComponent<Image>();
            // Each fade image starts as transparent white, so any alpha or colour read later comes
            // from a fade.
            image.color = new Color(1, 1, 1, 0);
            var canvas = image.gameObject.AddComponent<FadeScreenCanvas>();
            Engine.SetField(canvas, "_image", image);
            return canvas;
        }

        [Fact]
        public void FadeManagerFadesTheTopOrBottomScreenThenCallsBack()
        {
            var manager = Add<FadeManager>("Fade Manager", null);
            FadeScreenCanvas top = FadeCanvas("Top", manager.transform), bottom = FadeCanvas("Bottom", manager.transform);
            Engine.SetField(manager, "_fadeScreenTop", top);
            Engine.SetField(manager, "_fadeScreenBottom", bottom);
            manager.gameObject.SetActive(true);
            bool done = false;
            // True picks the top screen. It fades to alpha 1 of black over 0.5 s, so the callback
            // should come within the 1 s that RunUntil allows. The bottom screen is left
            // untouched.
            manager.Fade(true, 1f, 0.5f, Color.black, null, () => done = true);
            Assert.True(top.IsFading);
            Assert.True(Engine.RunUntil(() => done, 1f));
            Assert.False(top.IsFading);
            Assert.Equal(Color.black, top.GetComponent<Image>().color);
            Assert.Equal(0f, bottom.GetComponent<Image>().color.a);
            manager.Fade(false, 0.6f, 0f, Color.white, Sprite.Blank("kabut"));
            Assert.Equal(0.6f, bottom.GetComponent<Image>().color.a, 3);   // no duration: at once
            Assert.Equal("kabut", bottom.GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void WalkingRaisesDustPuffsAtTheFeetAndCharactersScaleWithHeight()
        {
            Camera cam = EpisodeScene();
            PlayerController player = Add<PlayerController>("Muza", null, "_speed", 2f);
            player.transform.position = new Vector3(-3, -2, 0);
            player.gameObject.SetActive(true);
            // A second of standing still must not raise any dust.
            Engine.RunFor(1f);
            Assert.Empty(Object.FindObjectsOfType<ParticleSystem>());     // standing still raises none

            // The walk from x -3 to x 3 is 6 units at speed 2, which takes 3 s. The first puff
            // appears at once, at the starting feet.
            Tap(cam, new Vector3(3, -2, 0));
            ParticleSystem puff = Object.FindObjectsOfType<ParticleSystem>().Single();
            Assert.Equal(new Vector3(-3, -2, 0), puff.transform.position);
            Assert.True(puff.isPlaying);
            // A puff does not loop; it plays its single 0.5 s cycle.
            Assert.False(puff.loop);
            Assert.Equal(21f, puff.emission.rate.constant);    // scaled by the walking speed 2
            Assert.Equal(21f, puff.startSpeed);
            // After 0.6 s, past the 0.5 s cycle, the first puff object has been destroyed, while
            // new puffs keep coming as long as the walk lasts.
            Engine.RunFor(0.6f);
            Assert.True(puff == null);                         // a puff lasts one cycle
            Assert.NotEmpty(Object.FindObjectsOfType<ParticleSystem>());     // more while it walks
            // By 4.1 s in all, well past the 3 s walk, the player stands at x 3 and no puffs
            // remain.
            Engine.RunFor(3.5f);
            Assert.Equal(3f, player.transform.position.x, 3);
            Assert.Empty(Object.FindObjectsOfType<ParticleSystem>());        // arrived: no more

            // A DepthScaler on its own uses the game manager's scale range from EpisodeScene.
            var ali = Add<DepthScaler>("Ali", null);
            ali.transform.position = new Vector3(0, 3, 0);
            ali.gameObject.SetActive(true);
            Engine.Frame();
            Assert.Equal(0.7f, ali.transform.localScale.x, 3);  // 1 less 0.1 a unit above 0
            ali.transform.position = new Vector3(0, -4, 0);
            Engine.Frame();
            Assert.Equal(1f, ali.transform.localScale.x, 3);    // no larger than the range
            ali.transform.position = new Vector3(0, 9, 0);
            Engine.Frame();
            // At y 9 the scale would be 1 - 0.9 = 0.1, which is held at the lower bound 0.5.
            Assert.Equal(0.5f, ali.transform.localScale.x, 3);
            // Disabling the scaler puts the scale back to one at once, without a frame.
            ali.enabled = false;
            Assert.Equal(Vector3.one, ali.transform.localScale);
        }

        [Fact]
        public void AnimationEventsPlayTheirSoundsAndABadIndexIsLogged()
        {
            // Each player gets a single clip at index 0.
            var door = Add<AudioPlayer>("Door", null, "_audios", new[] { new AudioDetail { Clip = AudioClip.Blank("creak") } });
            var lamp = Add<SFXPlayer>("Lamp", null, "_SFXList", new[] { new AudioDetail { Clip = AudioClip.Blank("click") } });
            door.gameObject.SetActive(true);
            lamp.gameObject.SetActive(true);
            door.PlaySFX(0);
            lamp.PlaySFX(0);
            Assert.True(Playing("creak"));
            Assert.True(Playing("click"));
            // Indices past the end are logged, not thrown, and the two classes log different
            // messages.
            door.PlaySFX(3);
            lamp.PlaySFX(1);
            Assert.True(Logged("Failed play sfx, out of bound at index 3"));
            Assert.True(Logged("Failed Play SFX index 1"));
        }

        [Fact]
        public void EquipmentGoesOnItsSlotAndIsSavedPerCharacter()
        {
            EpisodeScene();
            // The skeleton is built with one slot named weapon, which SetEquip addresses by name.
            var skeleton = Add<Spine.Unity.SkeletonAnimation>("Ali", null, "_slotNames", new[] { "weapon" });
            var equip = skeleton.gameObject.AddComponent<CharacterEquipManager>();
            Engine.SetField(equip, "_characterSkeletonAnimation", skeleton);
            skeleton.gameObject.SetActive(true);
            int done = 0;
            // The counter shows how many times a weapon was set.
            equip.OnSetWeaponDone = () => done++;
            Spine.Slot slot = skeleton.Skeleton.FindSlot("weapon");

            equip.SetEquip("weapon", "Pedang", 30f);
            Assert.Equal("Pedang", slot.Attachment.Name);
            Assert.Equal(30f, slot.Bone.Rotation);
            equip.Save(true);
            PlayerPrefs.Reload();
            // "<None>" clears the slot's attachment.
            equip.SetEquip("weapon", "<None>", 0f);
            Assert.Null(slot.Attachment);
            equip.Load();
            Assert.Equal("Pedang", slot.Attachment.Name);
            Assert.Equal(30f, slot.Bone.Rotation);
            // Three completions: two SetEquip calls and one from Load, so Load applies the saved
            // equipment through the same path.
            Assert.Equal(3, done);
        }

        private static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, System.Action after)
        {
            // Yielding the inner routine runs it to its end as a nested coroutine, so after runs
            // only once it has finished.
            yield return routine;
            after();
        }

        [Fact]
        public void AnimationStoryEventWaitsForItsAnimationToEnd()
        {
            var story = Add<AnimationStoryEvent>("Wave", null, "_triggerKey", "Wave");
            Animator animator = story.gameObject.AddComponent<Animator>();
            Engine.SetField(story, "_animator", animator);
            story.gameObject.SetActive(true);
            bool done = false;
            // ExecuteEvent sets its trigger at once, before any frame runs, and then waits on the
            // animation.
            story.StartCoroutine(Then(story.ExecuteEvent(), () => done = true));
            Assert.Contains("Wave", animator.Triggers);
            animator.Play("Wave");                              // the state the trigger leads to (the controller's part)
            // Half a second into the animation the event has not finished. It is expected to
            // finish within the next second.
            Engine.RunFor(0.5f);
            Assert.False(done);
            Assert.True(Engine.RunUntil(() => done, 1f));
        }

        [Fact]
        public void TapSequencesOnTheLogoAndCharactersRaiseTheirEvents()
        {
            string raised = null;
            // Each raised event name is recorded, so the tap sequences can be checked by name.
            FiniteStateMachine.Instance.OnEventRaises = e => raised = e;
            var buttons = new System.Collections.Generic.Dictionary<FiniteStateMachine.InputKey, GameObject>();
            // One button per input key, each with an Animator and a UIInteractable carrying its
            // key.
            foreach (FiniteStateMachine.InputKey key in System.Enum.GetValues(typeof(FiniteStateMachine.InputKey)))
            {
                GameObject go = Button(key.ToString(), null).gameObject;
                // Switched off while the UIInteractable is added and its key set, so it wakes
                // already knowing its key.
                go.SetActive(false);
                go.AddComponent<Animator>();
                Engine.SetField(go.AddComponent<UIInteractable>(), "_input", key);
                go.SetActive(true);
                buttons[key] = go;
            }
            System.Func<string, string> tap = keys =>
            {
                // raised is cleared first, then each space-separated key name is parsed and its
                // button clicked in turn. The returned value is the event raised by that sequence,
                // or null if none was raised.
                raised = null;
                foreach (string k in keys.Split(' ')) EventSystem.Click(buttons[(FiniteStateMachine.InputKey)System.Enum.Parse(typeof(FiniteStateMachine.InputKey), k)]);
                return raised;
            };
            Assert.Equal("UnlockEpisodeCheatActivated", tap("Ali Ali Muza Logo Logo Logo Muza Ali"));
            Assert.Equal("TurnOffEpisodeDateLockingSystem", tap("Ali Ali Muza Muza Ali Ali Logo Logo"));
            Assert.Equal("PlayerPlayTutorialAndAliMuza", tap("Tutorial AliMuza"));
            Assert.Null(tap("Ali Ali Logo Muza Logo Logo Logo Muza Ali"));     // a stray tap starts over
            // Tapping a button also fires an Interact trigger on that button's Animator.
            Assert.Contains("Interact", buttons[FiniteStateMachine.InputKey.Logo].GetComponent<Animator>().Triggers);

            PlayEpisodeAfterGiveUpFSM fsm = PlayEpisodeAfterGiveUpFSM.Instance;
            fsm.OnEventRaises = e => raised = e;
            raised = null;
            // Giving up, then Tutorial, then Play raises nothing: the tutorial between them breaks
            // the sequence.
            fsm.Input(PlayEpisodeAfterGiveUpFSM.InputKey.GiveUpEpisode);
            fsm.Input(PlayEpisodeAfterGiveUpFSM.InputKey.Tutorial);
            fsm.Input(PlayEpisodeAfterGiveUpFSM.InputKey.PlayEpisode);
            Assert.Null(raised);
            // Giving up followed directly by Play raises the event.
            fsm.Input(PlayEpisodeAfterGiveUpFSM.InputKey.GiveUpEpisode);
            fsm.Input(PlayEpisodeAfterGiveUpFSM.InputKey.PlayEpisode);
            Assert.Equal("PlayEpisodeAfterGiveUp", raised);
        }

        [Fact]
        public void EpisodeQuizHandsOnTheTappedAnswersAndMarksThemAndTheOverlayDimsUnderPopups()
        {
            // The grid dialog singleton exists with its panel hidden, and the trophy and
            // encyclopedia popups exist. This gives the overlay test below popups to react to.
            BuildGridDialog().gameObject.SetActive(true);
            Engine.GetField<RectTransform>(UIGridDialog.Instance, "_panel").gameObject.SetActive(false);
            TrophyDisplayer trophies = BuildTrophyDisplayer(out _, out _, out _);
            BuildEnsiklopedia();
            GameObject quizPrefab = Popup("UI Quiz", null);
            Button[] answers = new[] { "A", "B", "C" }.Select(n => Button(n, quizPrefab.transform)).ToArray();
            // Each answer button gets a child Text, which receives the answer shown on that
            // button.
            foreach (Button b in answers) Text("Label", b.transform);
            var quizView = quizPrefab.AddComponent<UIQuiz>();
            foreach (var f in new (string, object)[] { ("_panel", quizPrefab.GetComponent<PopupAnimator>()), ("_question", Text("Question", quizPrefab.transform)),
                ("_answerBtns", answers), ("_normalAnswerEffect", Sprite.Blank("normal")), ("_correctAnswerEffect", Sprite.Blank("correct")), ("_wrongAnswerEffect", Sprite.Blank("wrong")) })
                Engine.SetField(quizView, f.Item1, f.Item2);
            // The manager instantiates the quiz from this registered prefab.
            Engine.RegisterPrefab("P&C/UI Quiz", quizPrefab);
            CanvasGroup rightPanel = Make("Right Panel").AddComponent<CanvasGroup>();
            var manager = Add<UIPACManager>("UI PAC", null, "_settingBtn", Button("Setting", null), "_pauseButton", Button("Pause", null),
                "_quizHolder", (RectTransform)Make("Quiz Holder").transform, "_quizPanelPrefab", quizPrefab, "_toRightGroupPanel", rightPanel);
            manager.gameObject.SetActive(true);

            // Quiz creates the panel on first use and returns the same one while it lives.
            UIQuiz quiz = manager.Quiz;
            Assert.Same(quiz, manager.Quiz);
            Button[] buttons = Engine.GetField<Button[]>(quiz, "_answerBtns");
            var taps = new System.Collections.Generic.List<int>();
            // The callback receives the index of each tapped answer, in tap order.
            quiz.Show("Nabi terakhir?", new[] { "Musa", "Muhammad", "Isa" }, taps.Add);
            Assert.True(quiz.GetComponent<PopupAnimator>().IsOpen);
            Assert.Equal("Nabi terakhir?", Engine.GetField<Text>(quiz, "_question").text);
            Assert.Equal(new[] { "Musa", "Muhammad", "Isa" }, buttons.Select(b => b.GetComponentInChildren<Text>().text));
            EventSystem.Click(buttons[0].gameObject);           // a wrong answer, then the right one
            EventSystem.Click(buttons[1].gameObject);
            Assert.Equal(new[] { 0, 1 }, taps);
            quiz.ResetAllState();                               // before each question
            // Correct and wrong marks set the matching sprites; untouched buttons keep the normal
            // sprite.
            quiz.SetCorrectState(0);
            quiz.SetWrongState(1);
            quiz.SetEnableButton(false);
            Assert.Equal(new[] { "correct", "wrong", "normal" }, buttons.Select(b => b.image.sprite.name));
            Assert.All(buttons, b => Assert.False(b.enabled));
            quiz.ResetAllState();
            Assert.All(buttons, b => Assert.True(b.enabled && b.image.sprite.name == "normal"));
            quiz.Close();
            quiz.GetComponent<AnimationEventBroadcaster>().PublishEvent("Destroy");   // the end of the close animation
            // After the close animation's Destroy event, the panel is gone once a frame has
            // passed.
            Engine.Frame();
            Assert.True(quiz == null);
            Assert.NotNull(manager.Quiz);                       // the next question gets a new panel

            // The right panel is fully shown until a popup opens. After a frame with the toy box
            // trophy open, it dims to 0.5 and stops taking raycasts.
            Assert.Equal(1f, rightPanel.alpha);
            trophies.ShowToyBoxTrophy();
            Engine.Frame();
            Assert.Equal(0.5f, rightPanel.alpha);
            Assert.False(rightPanel.blocksRaycasts);
        }

        [Fact]
        public void DialogTypesEachLineWithItsSpeakerAndTheSkipButtonOrAutoDialogGoesOn()
        {
            GameObject root = Popup("Dialog", null);
            Button skip = Button("Skip", root.transform);
            Text line = Text("Line", root.transform), speaker = Text("Name", root.transform);
            Image icon = Node("Icon", root.transform, typeof(Image)).GetComponent<Image>();
            // The dialog uses the popup's PopupAnimator as its panel. The anonymous icon stands in
            // when a line comes without one.
            var dialog = Wire(root.AddComponent<DialogTextDisplayer>(), "_panel", root.GetComponent<PopupAnimator>(), "_skipButton", skip,
                "_textHolder", line, "_nameHolder", speaker, "_iconHolder", icon, "_anonymousIcon", Sprite.Blank("anonim"));
            root.SetActive(true);
            Assert.False(dialog.IsOpen);
            PlayerInteractionHandler.Instance.enabled = false;  // the player waits while a line shows
            dialog.Show("Ali", Sprite.Blank("ali"), "Assalamualaikum");    // 10 letters a second
            int next = 0;
            dialog.SetSkipButtonAction(() => next++);
            dialog.SetSkipButtonAction(() => next += 10);       // a new line replaces the action
            Assert.True(dialog.IsOpen);
            Assert.Equal(("Ali", "ali"), (speaker.text, icon.sprite.name));
            // At 10 letters a second, 0.5 s types 4 or 5 letters, depending on frame timing; what
            // is shown is always a prefix of the line.
            Engine.RunFor(0.5f);
            Assert.StartsWith(line.text, "Assalamualaikum");
            Assert.InRange(line.text.Length, 4, 5);
            // Skip completes the line at once, and IsDone is true after the next frame.
            dialog.Skip();
            Assert.Equal("Assalamualaikum", line.text);
            Engine.Frame();
            Assert.True(dialog.IsDone);
            // The skip button runs only the action set last, so next becomes 10, not 11.
            EventSystem.Click(skip.gameObject);
            Assert.Equal(10, next);
            Engine.RunFor(4f);
            Assert.Equal(10, next);                            // auto dialog off: the line waits

            GameData.Instance.AutoDialog = true;
            dialog.Show("Muza", null, "Halo", AudioClip.Blank("halo"));     // its voice lasts 1 s
            // A null icon falls back to the anonymous icon.
            Assert.Equal(("Muza", "anonim"), (speaker.text, icon.sprite.name));
            // This action bumps the count, shows the next line, then replaces itself with one that
            // adds 100.
            dialog.SetSkipButtonAction(() => { next++; dialog.Show("Ali", null, "Ya"); dialog.SetSkipButtonAction(() => next += 100); });
            // The 4 letters of Halo are typed in 0.4 s, so the full line shows by 0.6 s.
            Engine.RunFor(0.6f);
            Assert.Equal("Halo", line.text);
            Assert.False(dialog.IsDone);                       // typed, the voice still speaks
            // The voice ends at 1 s and auto dialog waits 3 s more, so it fires near 4 s. At 3.8 s
            // it has not fired; by 4.3 s it has.
            Engine.RunFor(3.2f);
            Assert.Equal(10, next);                            // auto dialog counts 3 s from the end of the line...
            Engine.RunFor(0.5f);
            Assert.Equal(11, next);
            Assert.Equal("Ali", speaker.text);                 // ...on to the next line
            // Ya is typed in 0.2 s and has no voice, so the next auto step comes about 3.2 s
            // later, near 7.5 s. That falls before the 7.8 s reached here.
            Engine.RunFor(3.5f);
            Assert.Equal(111, next);                           // ...and counts again
            // Closing turns PlayerInteractionHandler back on, even though the test switched it off
            // itself.
            dialog.Close();
            Assert.False(dialog.IsOpen);
            Assert.True(PlayerInteractionHandler.Instance.enabled);
        }

        [Fact]
        public void TitleCardCoversTheFadeInThenHidesItself()
        {
            GameObject root = Make("Title Screen");
            // Inactive while the fields are wired, so the title screen wakes with them set.
            root.SetActive(false);
            GameObject panel = Make("Panel", root.transform);
            FadeScreenCanvas fade = FadeCanvas("Fade", root.transform);
            var title = root.AddComponent<UITitleScreenEpisode>();
            foreach (var f in new (string, object)[] { ("_panel", panel), ("_fadeScreen", fade), ("_backgroundHolder", Make("Background", panel.transform).AddComponent<Image>()),
                ("_episodeTitleText", Text("Title", panel.transform)) })
                Engine.SetField(title, f.Item1, f.Item2);
            root.SetActive(true);
            // The panel starts hidden until Show.
            Assert.False(panel.activeSelf);

            title.Show(Sprite.Blank("arc 1"), new GARRETRA.Data.EpisodeData { Title = "Hari Pertama" });
            Assert.True(panel.activeSelf);
            // The episode title is shown inside double quotes.
            Assert.Equal("\"Hari Pertama\"", Engine.GetField<Text>(title, "_episodeTitleText").text);
            // Show puts the fade image at full alpha. It clears in a little over a second.
            Assert.Equal(1f, fade.GetComponent<Image>().color.a);
            Engine.RunFor(1.1f);
            Assert.Equal(0f, fade.GetComponent<Image>().color.a, 3);
            Assert.True(title.IsOpen);
            // The title then stays open for a while and hides itself within 4.2 s more, turning
            // its panel off.
            Assert.True(Engine.RunUntil(() => !title.IsOpen, 4.2f));
            Assert.False(panel.activeSelf);
        }
    }
}
