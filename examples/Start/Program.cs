/*
 * Runs the headless start and turns its outcome into the exit code: 0 when the main menu scene
 * loads and shows, 1 otherwise. Main chooses the server address, registers all builders through
 * Scenes.RegisterAll and loads the splash. Run then steps frames through the loading screen and
 * the connection popup, and MainMenuScene.RunUntilShown finishes the start.
 */
using System;
using System.Linq;
using LansaRen.Core.Util;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GARRETRA.Start
{
    /// <summary>
    /// Starts the game headless: the game server stand-in on this machine (unless --no-server, or
    /// GARRETRA_SERVER_URL names a running one), the splash scene, then frames until the main menu shows
    /// or the connection popup shows. With --retry, Retry is pressed once on the connection popup.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool withServer = !args.Contains("--no-server");
            GameServer.Server server = null;
            string url = Environment.GetEnvironmentVariable("GARRETRA_SERVER_URL");
            // A local server is started only when servers are allowed and the environment gives no
            // address. If the variable is set, that address is used as it is.
            if (withServer && url == null)
            {
                server = new GameServer.Server();
                url = server.Start();
                Console.WriteLine("Game server stand-in at " + url);
            }

            Scenes.RegisterAll();
            SceneManager.LoadScene("SplashScreen");
            if (url != null)
                ServerSetting.Instance.serverUrl = ServerSetting.Instance.baseUrl = url;
            // With --no-server this fixed address is assigned last, so it overrides even an
            // address from GARRETRA_SERVER_URL.
            if (!withServer)
                ServerSetting.Instance.serverUrl = ServerSetting.Instance.baseUrl = "http://127.0.0.1:9/";

            bool loaded = Run(args.Contains("--retry"));
            // Stop is called only on a server this process started.
            server?.Stop();
            return loaded ? 0 : 1;
        }

        private static bool Run(bool retry)
        {
            Func<bool> mainMenu = () => SceneManager.GetActiveScene().name == Scenes.MainMenu;
            Func<bool> offline = () => UIGeneral.Instance.Connection.IsOpen;
            // The first wait also ends on the loading screen, so its quote can be logged. Its
            // result is not checked, because the next wait covers the same cases.
            Engine.RunUntil(() => mainMenu() || offline() || UIGeneral.Instance.Loading.IsLoading, 60f);
            if (UIGeneral.Instance.Loading.IsLoading)
                Console.WriteLine("[start] loading screen: " + Engine.GetField<UnityEngine.UI.Text>(UIGeneral.Instance.Loading, "_quoteHolder").text);
            Engine.RunUntil(() => mainMenu() || offline(), 60f);
            if (offline())
            {
                Console.WriteLine("[start] connection popup shown");
                // Without --retry the connection popup ends the start as a failure. With it, Retry
                // is clicked once, and a second popup is also a failure.
                if (!retry) return false;
                Console.WriteLine("[start] Retry");
                UnityEngine.EventSystems.EventSystem.Click(Engine.GetField<UnityEngine.UI.Button>(UIGeneral.Instance.Connection, "_retryBtn").gameObject);
                Engine.RunUntil(() => mainMenu() || offline(), 60f);
                if (offline()) { Console.WriteLine("[start] connection popup shown again"); return false; }
            }
            if (!mainMenu()) return false;
            Console.WriteLine("[start] scene " + Scenes.MainMenu + " loaded");
            return MainMenuScene.RunUntilShown();
        }
    }
}
