/*
 * Drives the app's start sequence in tests against the game server that the fixture starts
 * in-process. Most tests load the splash scene, run engine frames until a condition holds, then
 * assert on the active scene, the popups and the saved UpdateRequired pref. The server's version
 * and maintenance switches pick the branch the version check takes. Scenes.RegisterAll comes
 * before each scene load. The last test builds a loading object by hand to check the step order
 * and the progress text.
 */
using System;
using GARRETRA.Start;
using GARRETRA.Utility;
using LansaRen.Core.Util;
using Talaan;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace GARRETRA.Tests
{
    /// <summary>The start: splash, version check against the server, loading screen with a quote, main menu.</summary>
    public class StartTests : ServerFixture
    {
        /// <summary>
        /// Used as a RunUntil condition: true once the active scene's name equals Scenes.MainMenu.
        /// </summary>
        private static bool MainMenuLoaded() { return SceneManager.GetActiveScene().name == Scenes.MainMenu; }

        [Fact]
        public void SplashChecksTheVersionShowsAQuoteAndLoadsTheMainMenu()
        {
            Scenes.RegisterAll();
            SceneManager.LoadScene("SplashScreen");

            // The quote is read only once loading has begun, then checked against the entries
            // parsed from Quotes.txt.
            Assert.True(Engine.RunUntil(() => UIGeneral.Instance.Loading.IsLoading));
            string quote = Engine.GetField<UnityEngine.UI.Text>(UIGeneral.Instance.Loading, "_quoteHolder").text;
            Assert.Contains(quote, TextParser.ExtractContentFromPointList(Scenes.DataFile("GARRETRA/Resources/Quotes.txt")));
            Assert.True(Engine.RunUntil(MainMenuLoaded));
            // Matching versions leave UpdateRequired at 0, while a server version one higher
            // stores 1, as the update test below shows.
            Assert.Equal(0, PlayerPrefs.GetInt("UpdateRequired"));
        }

        [Fact]
        public void WithoutTheServerTheConnectionPopupShowsAndRetryChecksAgain()
        {
            // With the server stopped before the splash loads, the version check gets no answer
            // and the connection popup opens.
            Server.Stop();
            Scenes.RegisterAll();
            SceneManager.LoadScene("SplashScreen");

            Assert.True(Engine.RunUntil(() => UIGeneral.Instance.Connection.IsOpen));
            Server.Start();
            // Called again so ServerSetting holds the Url of the restarted server before retry is
            // clicked.
            PointAtServer();
            EventSystem.Click(Engine.GetField<UnityEngine.UI.Button>(UIGeneral.Instance.Connection, "_retryBtn").gameObject);
            // The popup closes on the click itself, before any further frame runs.
            Assert.False(UIGeneral.Instance.Connection.IsOpen);
            Assert.True(Engine.RunUntil(MainMenuLoaded));
        }

        private VersionManager.VersionErrorType CheckVersion()
        {
            var go = new GameObject("Version");
            var manager = go.AddComponent<VersionManager>();
            // Nullable, so "no answer yet" differs from every enum value, None included.
            VersionManager.VersionErrorType? result = null;
            manager.OnVersionChecked = (type) => result = type;
            manager.StartCoroutine(manager.CheckVersion());
            Assert.True(Engine.RunUntil(() => result != null));
            return result.Value;
        }

        [Fact]
        public void VersionCheckComparesTheServerVersionAndSeesMaintenance()
        {
            Assert.Equal(VersionManager.VersionErrorType.None, CheckVersion());
            // A server version one above the client's serverVersion gives NeedUpdate, and
            // maintenance then wins over that mismatch.
            Server.SetServerVersion(ServerSetting.Instance.serverVersion + 1);
            Assert.Equal(VersionManager.VersionErrorType.NeedUpdate, CheckVersion());
            Server.SetMaintenance(true);
            Assert.Equal(VersionManager.VersionErrorType.MaintenanceMode, CheckVersion());

            // In maintenance the splash shows its maintenance panel and stays: no main menu is loaded.
            Scenes.RegisterAll();
            SceneManager.LoadScene("SplashScreen");
            GameObject maintenancePanel = Engine.GetField<GameObject>(UnityEngine.Object.FindObjectOfType<SplashScreenManager>(), "_maintenancePanel");
            // Waits for whichever comes first, and the five-second run after it shows that the
            // panel stays and loading never starts.
            Assert.True(Engine.RunUntil(() => maintenancePanel.activeSelf || UIGeneral.Instance.Loading.IsLoading));
            Engine.RunFor(5f);
            Assert.True(maintenancePanel.activeSelf);
            Assert.False(UIGeneral.Instance.Loading.IsLoading || MainMenuLoaded());
        }

        [Fact]
        public void AnUpdateNeededStillLoadsTheMainMenuAndMarksIt()
        {
            Server.SetServerVersion(ServerSetting.Instance.serverVersion + 1);
            Scenes.RegisterAll();
            SceneManager.LoadScene("SplashScreen");
            Assert.True(Engine.RunUntil(MainMenuLoaded));
            Assert.Equal(1, PlayerPrefs.GetInt("UpdateRequired"));
        }

        [Fact]
        public void TheLoadingScreenStaysForItsMinimumDuration()
        {
            Scenes.RegisterAll();
            float start = Time.time;
            UIGeneral.Instance.Loading.LoadScene(Scenes.MainMenu);
            Assert.True(Engine.RunUntil(MainMenuLoaded));
            // Even though the main menu is ready earlier, the loading screen holds for at least 3
            // s of game time.
            Assert.True(Time.time - start >= 3f, "loaded after " + (Time.time - start) + " s");
        }
    
        /// <summary>
        /// Records the step's name with the progress text as the step starts, then yields so the
        /// step spans one frame.
        /// </summary>
        private static System.Collections.IEnumerator Step(System.Collections.Generic.List<string> seen, UnityEngine.UI.Text percent, string name)
        {
            seen.Add(name + " at " + percent.text);
            yield return null;
        }

        [Fact]
        public void LoadingStepsRunInOrderAndShowTheShareDoneAfterEach()
        {
            GameObject go = Scenes.Node("Loading", null);
            UnityEngine.UI.Text percent = Scenes.Text("Percent", go.transform);
            UILoading view = Scenes.Wire(go.AddComponent<UILoading>(), "_progressText", percent);
            var loading = Scenes.Wire(go.AddComponent<AllDataLoadingManager>(), "_UILoading", view, "_loadSceneOnComplete", "Next");
            var seen = new System.Collections.Generic.List<string>();
            loading.RegisterProcess(Step(seen, percent, "first"));
            loading.RegisterProcess(Step(seen, percent, "second"));
            // Both steps are registered before the object is activated, so the loader starts with
            // a list of two.
            go.SetActive(true);

            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Next"));
            // With two steps, the first sees empty text, the second sees 50% (one of two done),
            // and 100% shows after both.
            Assert.Equal(new[] { "first at ", "second at 50%" }, seen);
            Assert.Equal("100%", percent.text);
        }
    }
}
