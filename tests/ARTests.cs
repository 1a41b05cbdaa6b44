/*
 * Tests of the AR features build each scene in code, set private fields by name, and then play the
 * camera themselves. They call the Vuforia stub's ReportFound, ReportLost, ReportResult and
 * ReportUpdateError, advance the engine with Frame, RunFor or RunUntil, and then check visible
 * objects, texts, playing voices and opened popups. BuildCardScene builds the scene for both card
 * tests, which find targets with Target and check voices with Playing. The colouring and cloud
 * tests build their own smaller scenes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARRETRA.AR;
using GARRETRA.ColoringAR;
using GARRETRA.Start;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

namespace GARRETRA.Tests
{
    /// <summary>AR cards (free scan, quiz round), AR colouring, and cloud recognition; the test plays the camera.</summary>
    public class ARTests : EngineTest
    {
        /// <summary>
        /// Six cards but only the first five become quiz questions, so "salam" is a card that
        /// answers no question and serves as the wrong scan in the quiz test.
        /// </summary>
        private static readonly string[] Cards = { "wudhu", "tayamum", "adzan", "iqamah", "takbir", "salam" };

        /// <summary>
        /// xUnit makes a new instance for each test, so the popups and the "UI General" prefab are
        /// registered again before every test.
        /// </summary>
        public ARTests()
        {
            Scenes.RegisterPopups();
            Engine.RegisterPrefab("UI General", Scenes.BuildUIGeneral());
        }

        /// <summary>The AR cards scene: one image target per card (named by its id), the card models and the UI.</summary>
        private static ARMinigameController BuildCardScene()
        {
            GameObject canvas = Scenes.Node("Canvas", null, typeof(Canvas));
            Transform ui = canvas.transform;
            GameObject ar = Scenes.Node("AR", ui);
            var db = ar.AddComponent<MinigameCardDatabase>();
            // Each card's title is its id in capitals, its text is "about " plus the id, its model
            // is a node named id plus " model", and its voice is a blank clip. The free scan test
            // checks these exact values, and the quiz test finds models by their names.
            db.ARCardData = Cards.Select(id => new CardData
            {
                MetaData = id, CardTitle = id.ToUpper(), TextContent = "about " + id, RelatedObject = Scenes.Node(id + " model", ui),
                PropObjects = new List<GameObject>(), VoiceAudio = new AudioDetail { Clip = AudioClip.Blank(id + " voice") }
            }).ToList();
            // The image targets are root objects named by card id, which is how Target finds them.
            // They are switched on at once, while the canvas waits until everything is wired.
            foreach (string id in Cards) Scenes.Node(id, null, typeof(ImageTargetBehaviour), typeof(CardTrackableEventHandler)).SetActive(true);

            var game = ar.AddComponent<ARMinigameController>();
            GameObject panel = Scenes.Node("Game Panel", ui);
            game.GamePanel = panel;
            foreach (string f in new[] { "StartSplash", "PlayModeIndicator", "ScanIndicator" }) Engine.SetField(game, f, Scenes.Node(f, ui));
            foreach (string f in new[] { "QuestionNumberIndicator", "TopicText", "QuestionText", "AnswerText", "ProgressText" })
                Engine.SetField(game, f, Scenes.Text(f, panel.transform));
            foreach (string f in new[] { "MinigameModeButton", "NormalModeButton", "NormalModeButtonAlt", "SkipQuestionButton", "SkipAnimationButton", "ExitARButton", "ExitMinigameButton" })
                Engine.SetField(game, f, Scenes.Button(f, ui));
            foreach (string f in new[] { "CorrectIndicator", "WrongIndicator" }) Engine.SetField(game, f, Scenes.Node(f, ui, typeof(Image)).GetComponent<Image>());
            game.CategoryNames = new List<string> { "Bersuci" };
            // One simple question per card for the first five cards. Each is answered by the
            // single card whose id is its label, and each starts unanswered with one answer
            // required.
            game.QuestionTemplates = Cards.Take(5).Select(id => new ARMinigameController.ARQuestions
            {
                Label = id, Category = "Bersuci", QuestionText = "Mana kartu " + id + "?", QuestionType = ARMinigameController.QuestionType.Simple,
                AnswerIds = new List<string> { id }, IsAnswered = new List<bool> { false }, RequiredAnswerAmount = 1
            }).ToList();

            var view = ar.AddComponent<ObjectAppearanceHandler>();
            GameObject info = Scenes.Node("Info Panel", ui);
            Scenes.Text("Info", info.transform);
            // The arguments after the component are pairs of a field name and its value.
            Scenes.Wire(view, "AppearanceObject", Scenes.Node("Appearance", ui), "InfoPanelObject", info, "ExitButtonObject", Scenes.Node("Exit", ui),
                "PopupModalObject", Scenes.Node("Popup", ui), "NameTextObject", Scenes.Node("Name", ui, typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>(),
                "BackButton", Scenes.Button("Back", ui), "FlashButton", Scenes.Button("Flash", ui));
            // Activated last, after every field is set, and then one frame runs before any target
            // is reported.
            canvas.SetActive(true);
            Engine.Frame();
            return game;
        }

        private static ImageTargetBehaviour Target(string id) { return GameObject.Find(id).GetComponent<ImageTargetBehaviour>(); }

        private static bool Playing(AudioDetail voice)
        {
            // A voice counts as playing only if some AudioSource on the audio manager holds that
            // exact clip and is playing it.
            return AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.clip == voice.Clip && s.isPlaying);
        }

        [Fact]
        public void FreeScanShowsTheCardsObjectNameAndVoiceAndLosingItHidesThem()
        {
            ARMinigameController game = BuildCardScene();
            var view = game.GetComponent<ObjectAppearanceHandler>();
            var db = game.GetComponent<MinigameCardDatabase>();
            GameObject model = db.GetCard("wudhu").RelatedObject;
            // Card models start hidden and show only while their card is tracked.
            Assert.False(model.activeSelf);

            Target("wudhu").ReportFound();
            Assert.True(model.activeSelf);
            Assert.Equal("WUDHU", view.NameTextObject.text);
            Assert.Equal("about wudhu", view.InfoPanelObject.GetComponentInChildren<Text>(true).text);
            Assert.True(Playing(db.GetCard("wudhu").VoiceAudio));

            Target("wudhu").ReportLost();
            Assert.False(model.activeSelf);
            // Losing the card clears the name text to an empty string rather than leaving the last
            // title.
            Assert.Equal("", view.NameTextObject.text);
            Assert.False(Playing(db.GetCard("wudhu").VoiceAudio));

            // The info panel was hidden by the first scan; the next card still shows.
            Target("adzan").ReportFound();
            Assert.True(db.GetCard("adzan").RelatedObject.activeSelf);
            Assert.Equal("about adzan", view.InfoPanelObject.GetComponentInChildren<Text>(true).text);

            // Losing it brings the normal controls back, with the one back action that opens the exit popup.
            Target("adzan").ReportLost();
            Assert.False(view.PopupModalObject.activeSelf);
            Assert.True(view.InfoPanelObject.activeSelf);
            Assert.False(view.ExitButtonObject.activeSelf);
            // Exactly one back action stays registered after two scans and two losses, so a
            // repeated find and lose adds no extra actions.
            Assert.Single(Engine.GetField<List<UnityEngine.Events.UnityAction>>(HardButtonManager.Instance, "_actions"));
            Input.ReleaseKey(KeyCode.Escape);
            Engine.Frame();
            Engine.Frame();
            // Escape is released and two frames run before the exit popup is expected open.
            Assert.True(UIGeneral.Instance.Exit.IsOpen);
        }

        [Fact]
        public void QuizRoundScoresRightCardsOnlyAndEndsWithTheScorePopup()
        {
            ARMinigameController game = BuildCardScene();
            // One voice is a file, loaded when the round is prepared.
            AudioDetail voice = game.GetComponent<MinigameCardDatabase>().GetCard("wudhu").VoiceAudio;
            // The clip is cleared and a three-byte file is written as its path, so the voice can
            // only reappear if preparing the round loads it from disk.
            voice.Clip = null;
            voice.AudioPath = Path.Combine(DataPath, "wudhu.mp3");
            Directory.CreateDirectory(DataPath);
            File.WriteAllBytes(voice.AudioPath, new byte[] { 1, 2, 3 });
            // The voices set in the scene are unloaded; preparing the round loads them again.
            MinigameCardDatabase db = game.GetComponent<MinigameCardDatabase>();
            db.UnloadAudioClips();
            // Waits until every voice is either gone or reports Unloaded, so the load checked
            // below is a fresh one.
            Assert.True(Engine.RunUntil(() => db.ARCardData.All(c => c.VoiceAudio.Clip == null || c.VoiceAudio.Clip.loadState == AudioDataLoadState.Unloaded)));
            game.PrepareMinigame();
            Assert.True(Engine.RunUntil(() => game.IsMinigameStarted));
            Assert.True(Engine.RunUntil(() => voice.Clip != null, 5f));
            // "(1/5)": the first of the five questions built from the templates.
            Assert.Equal("(1/5)", game.QuestionNumberIndicator.text);

            // First question: a card of no question is marked wrong and scores nothing; the question is skipped.
            Target("salam").ReportFound();
            Assert.True(game.WrongIndicator.gameObject.activeSelf);
            Engine.RunFor(2.1f);
            // Skipping after the wrong scan moves on to question 2 without a score, which is why
            // the final message counts four answers.
            game.SkipQuestion();

            // The other four: the right card plays its visuals, then the next question comes.
            for (int q = 1; q < 5; q++)
            {
                // Questions are read from QuestionSets, not from the templates, so the test works
                // whatever order the round puts them in.
                Assert.Equal(game.QuestionSets[q].QuestionText, game.QuestionText.text);
                string answer = game.QuestionSets[q].AnswerIds[0];
                Target(answer).ReportFound();
                Assert.True(game.CorrectIndicator.gameObject.activeSelf);
                // A right answer shows its model, plays its voice and then removes the model
                // before the next question is expected.
                Assert.True(Engine.RunUntil(() => GameObject.Find(answer + " model") != null));
                Assert.True(Engine.RunUntil(() => Playing(db.GetCard(answer).VoiceAudio), 1f));
                Assert.True(Engine.RunUntil(() => GameObject.Find(answer + " model") == null));
            }

            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<UISelamatMeriah>() != null, 1f));
            string message = Engine.GetField<Text>(Object.FindObjectOfType<UISelamatMeriah>(), "_messageHolder").text;
            // Five questions minus the one skipped gives "menjawab 4 soal".
            Assert.Contains("menjawab 4 soal", message);
            Assert.Contains("Bersuci", message);

            // After the end a card scanned (the skipped first question's) is ignored: no sixth question, the popup stays.
            Target(game.QuestionSets[0].AnswerIds[0]).ReportFound();
            Engine.RunFor(2.1f);
            // Neither indicator is shown, so the late scan is not judged.
            Assert.False(game.CorrectIndicator.gameObject.activeSelf || game.WrongIndicator.gameObject.activeSelf);
            Assert.Single(Object.FindObjectsOfType<UISelamatMeriah>());
        }

        [Fact]
        public void ColouringFlattensTheScannedPageOntoTheModelAndTheDecorationSceneAppliesIt()
        {
            // The model that shows the page's colours on its renderer (kept active while the model is hidden).
            GameObject model = Scenes.Node("Masjid model", null);
            // The mesh is a separate root object, so hiding the model does not switch off its
            // renderer.
            GameObject mesh = Scenes.Node("Mesh", null, typeof(MeshRenderer));
            var trackable = Scenes.Wire(model.AddComponent<TrackableObject>(), "_renderer", mesh,
                "_pivotX", Scenes.Node("X", model.transform).transform, "_pivotY", Scenes.Node("Y", model.transform).transform);
            var data = new TargetData();
            Scenes.Wire(data, "_id", "Masjid", "_trackbleObject", trackable);

            GameObject manager = Scenes.Node("Coloring AR", null);
            Scenes.Wire(manager.AddComponent<ColoringARManager>(), "_backButton", Scenes.Button("Back", manager.transform), "_targetDataList", new[] { data });
            GameObject cameras = Scenes.Node("Cameras", null, typeof(Camera));
            GameObject second = Scenes.Node("Second Camera", cameras.transform, typeof(Camera), typeof(Capturer));
            GameObject scan = Scenes.Node("Scan", null, typeof(SlideInputHandler), typeof(QuadrilateralTransformation));
            var scanner = scan.AddComponent<ScanController>();
            scanner.arCamera = cameras.GetComponent<Camera>();
            scanner.secondCamera = second.GetComponent<Camera>();
            Scenes.Wire(scanner, "_objectCamera", cameras.GetComponent<Camera>(), "_slideInputHandler", scan.GetComponent<SlideInputHandler>(),
                "_capturedImageHolder", Scenes.Node("Captured", manager.transform, typeof(RawImage)).GetComponent<RawImage>());

            // The printed page (named as its target data), 5 units wide and 3.5 high, tilted on the screen.
            GameObject page = Scenes.Node("Masjid", null, typeof(ImageTargetBehaviour), typeof(GARRETRA.ColoringAR.TrackableEventHandler));
            // A 20 by 14 target scaled by 5 gives the page the 5 by 3.5 size named above, the same
            // 20:14 proportions.
            Engine.SetField(page.GetComponent<ImageTargetBehaviour>(), "size", new Vector2(20, 14));
            page.transform.localScale = Vector3.one * 5;
            // The -90 degree turn about X lays the page flat, and the 20 degree turn about Z tilts
            // it on the screen, so the flattening must undo the tilt.
            page.transform.rotation = Quaternion.Euler(0, 0, 20) * Quaternion.Euler(-90, 0, 0);
            foreach (GameObject go in new[] { model, mesh, manager, cameras, scan, page }) go.SetActive(true);
            Engine.Frame();

            // The camera picture: the page's quarters in four colours (top left red, top right blue, bottom left green, bottom right yellow).
            Camera camera = second.GetComponent<Camera>();
            Texture2D picture = camera.targetTexture.Content;
            for (int y = 0; y < picture.height; y++)
                for (int x = 0; x < picture.width; x++)
                {
                    // Each pixel centre is mapped through the camera into the page's local space.
                    // Local x below 0 is the left half and z above 0 is the top half, so a point
                    // at local (-1, 0, 2) is painted red.
                    Vector3 p = page.transform.InverseTransformPoint(camera.ScreenToWorldPoint(new Vector3(x + 0.5f, y + 0.5f, 0)));
                    picture.SetPixel(x, y, p.x < 0 ? (p.z > 0 ? Color.red : Color.green) : (p.z > 0 ? Color.blue : Color.yellow));
                }

            page.GetComponent<ImageTargetBehaviour>().ReportFound();
            Engine.Frame();

            Texture2D flat = GameData.Instance.ColoringARTexture;
            // The width is checked within a few pixels rather than exactly.
            Assert.InRange(flat.width, 358, 361);
            // Texture y grows upward, so (width/4, height*3/4) is the top left quarter. Red there
            // shows the page came out upright despite the 20 degree tilt.
            Assert.Equal(Color.red, flat.GetPixel(flat.width / 4, flat.height * 3 / 4));
            Assert.Equal(Color.blue, flat.GetPixel(flat.width * 3 / 4, flat.height * 3 / 4));
            Assert.Equal(Color.green, flat.GetPixel(flat.width / 4, flat.height / 4));
            Assert.Equal(Color.yellow, flat.GetPixel(flat.width * 3 / 4, flat.height / 4));
            Assert.True(model.activeSelf);
            // The very texture held by GameData is the material's main texture, not a copy.
            Assert.Same(flat, mesh.GetComponent<MeshRenderer>().materials[0].mainTexture);

            // The decoration scene puts the coloured page on its decorations.
            GameObject decoration = Scenes.Node("Decoration", null);
            decoration.tag = "Decoration";
            GameObject inner = Scenes.Node("Dome", decoration.transform, typeof(MeshRenderer));
            Scenes.Wire(decoration.AddComponent<SceneLoadController>(), "_backButton", Scenes.Button("Back", decoration.transform));
            decoration.SetActive(true);
            Engine.Frame();
            // One frame after the tagged decoration becomes active, its child renderer shares the
            // same flattened texture.
            Assert.Same(flat, inner.GetComponent<MeshRenderer>().sharedMaterial.mainTexture);
        }

        [Fact]
        public void CloudResultTracksANewTargetAndAnUpdateErrorShowsThePopup()
        {
            GameObject canvas = Scenes.Node("Canvas", null, typeof(Canvas));
            GameObject template = Scenes.Node("Template", null, typeof(ImageTargetBehaviour));
            GameObject cards = Scenes.Node("Cloud Cards", canvas.transform, typeof(CloudRecoBehaviour));
            // Two handler classes share the name SimpleCloudHandler, one in the global namespace
            // for cards and one in GARRETRA.ColoringAR for pages, and both copy the same template.
            var cardHandler = Scenes.Wire(cards.AddComponent<global::SimpleCloudHandler>(), "ImageTargetTemplate", template.GetComponent<ImageTargetBehaviour>());
            GameObject pages = Scenes.Node("Cloud Pages", null, typeof(CloudRecoBehaviour));
            var pageHandler = Scenes.Wire(pages.AddComponent<GARRETRA.ColoringAR.SimpleCloudHandler>(), "_imageTargetTemplate", template.GetComponent<ImageTargetBehaviour>());
            canvas.SetActive(true);
            pages.SetActive(true);
            // The frame lets the CloudRecoBehaviours run Start, which marks them initialised and
            // tells their handlers.
            Engine.Frame();

            cards.GetComponent<CloudRecoBehaviour>().ReportResult("wudhu", "wudhu-card");
            Assert.Equal("wudhu-card", cardHandler.TargetMetadata);
            Assert.NotNull(GameObject.Find("wudhu").GetComponent<ImageTargetBehaviour>());
            // After a card result the handler switches cloud recognition off, so later results on
            // this behaviour would be ignored.
            Assert.False(cards.GetComponent<CloudRecoBehaviour>().CloudRecoEnabled);

            // A page result carries empty metadata, and its tracked copy is named by the target
            // name and is active.
            pages.GetComponent<CloudRecoBehaviour>().ReportResult("masjid", "");
            Assert.Equal("masjid", pageHandler.TargetName);
            Assert.Equal("masjid", pageHandler.ImageTarget.name);
            Assert.True(pageHandler.ImageTarget.gameObject.activeInHierarchy);

            cards.GetComponent<CloudRecoBehaviour>().ReportUpdateError(TargetFinder.UpdateState.UPDATE_ERROR_NO_NETWORK_CONNECTION);
            // A "no network" update error stops the camera and opens an info popup whose message
            // says so.
            Assert.False(CameraDevice.Instance.IsRunning);
            var popup = Object.FindObjectOfType<UIInfo>();
            Assert.Contains("kamera dinonaktifkan", Engine.GetField<Text>(popup, "_message").text);
        }
    }
}
