/*
 * Recreates in code the scene and prefab contents the start needs, and provides the helpers every
 * builder uses. Node makes a RectTransform object and deactivates it when it has no parent. Wire
 * sets serialized fields from name/value pairs, and Button, Text and Popup are Node with fixed
 * component sets. RegisterAll registers the general popups, the UI General prefab, the splash
 * builder and then the main menu before Program loads the first scene. Data files are read
 * relative to the app's base directory.
 */
using System;
using System.IO;
using GARRETRA.MiniGame;
using GARRETRA.Utility;
using Talaan;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARRETRA.Start
{
    /// <summary>
    /// The engine's part that is data in the game: what the scenes and the prefabs hold. Each builder creates
    /// the objects inactive, wires their serialized fields, then activates them, as the engine does on loading.
    /// </summary>
    public static class Scenes
    {
        public const string MainMenu = "MainMenuARStandalone";

        /// <summary>A new UI object under the parent, with the components given.</summary>
        public static GameObject Node(string name, Transform parent, params Type[] components)
        {
            // Every object gets a RectTransform at creation, so the builders' casts of transform
            // to RectTransform hold.
            var go = new GameObject(name, typeof(RectTransform));
            // Only a parentless object is deactivated; a child keeps its own active flag and is
            // inactive through its root. SetParent with false keeps the local layout rather than
            // the world position.
            if (parent == null) go.SetActive(false);
            else go.transform.SetParent(parent, false);
            // On a new root, components are added after deactivation, so they are added while it
            // is inactive.
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>Sets serialized fields: name, value, name, value...</summary>
        public static T Wire<T>(T target, params object[] fields)
        {
            // Steps two at a time: fields[i] must be a string name and fields[i + 1] its value. An
            // odd count makes the last read go past the array, and a non-string name fails the
            // cast.
            for (int i = 0; i < fields.Length; i += 2)
                Engine.SetField(target, (string)fields[i], fields[i + 1]);
            return target;
        }

        public static Button Button(string name, Transform parent) { return Node(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>(); }

        public static Text Text(string name, Transform parent) { return Node(name, parent, typeof(Text)).GetComponent<Text>(); }

        /// <summary>A popup object: animator, popup animator and animation events.</summary>
        public static GameObject Popup(string name, Transform parent)
        {
            return Node(name, parent, typeof(Animator), typeof(PopupAnimator), typeof(AnimationEventBroadcaster));
        }

        public static string DataFile(string relativePath)
        {
            // Paths resolve against AppContext.BaseDirectory, not the working directory, so data
            // files must sit next to the program.
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, relativePath));
        }

        /// <summary>The prefabs and scenes the start needs.</summary>
        public static void RegisterAll()
        {
            // Registration runs in this order: popups, then UI General, then the splash builder,
            // then the main menu, whose registration also reads catalogue.json.
            RegisterPopups();
            Engine.RegisterPrefab("UI General", BuildUIGeneral());
            UnityEngine.SceneManagement.SceneManager.RegisterScene("SplashScreen", BuildSplash);
            MainMenuScene.Register();
        }

        /// <summary>The general popups under Resources/UI.</summary>
        public static void RegisterPopups()
        {
            GameObject info = Popup("UI Info", null);
            Wire(info.AddComponent<UIInfo>(), "_message", Text("Message", info.transform), "_closeBtn", Button("Close", info.transform),
                "_anim", info.GetComponent<PopupAnimator>(), "_animationEvent", info.GetComponent<AnimationEventBroadcaster>());
            Engine.RegisterPrefab("UI/UI Info", info);

            GameObject meriah = Popup("UI Selamat Meriah", null);
            Wire(meriah.AddComponent<UISelamatMeriah>(), "_messageHolder", Text("Message", meriah.transform), "_closeBtn", Button("Close", meriah.transform));
            Engine.RegisterPrefab("UI/UI Selamat Meriah", meriah);

            GameObject confirm = Popup("UI Confirm", null);
            Wire(confirm.AddComponent<UIConfirm>(), "_message", Text("Message", confirm.transform),
                "_yesBtn", Button("Yes", confirm.transform), "_closeButton", Button("No", confirm.transform));
            Engine.RegisterPrefab("UI/UI Confirm", confirm);

            GameObject setting = Popup("UI Setting", null);
            Wire(setting.AddComponent<UISetting>(), "_autoDialogToggle", Node("Auto Dialog", setting.transform, typeof(Toggle)).GetComponent<Toggle>(),
                "_closeButton", Button("Close", setting.transform));
            Engine.RegisterPrefab("UI/UI Setting", setting);
        }

        /// <summary>The "UI General" prefab: loading screen, connection popup, exit, achievements, reminder.</summary>
        public static GameObject BuildUIGeneral()
        {
            GameObject root = Node("UI General", null, typeof(Canvas));
            RectTransform holder = (RectTransform)Node("UI Holder", root.transform).transform;

            // The Timer is added with the node, so SceneLoader's _timer can point at it.
            GameObject loading = Node("Loading", root.transform, typeof(Timer));
            GameObject loadingPanel = Node("Loading Panel", loading.transform);
            // Quotes.txt is read now, at prefab build time, and wrapped in a TextAsset named
            // Quotes.
            SceneLoader loader = Wire(loading.AddComponent<SceneLoader>(),
                "_loadingPanel", loadingPanel,
                "_quoteHolder", Text("Quote", loadingPanel.transform),
                "_quotesRawData", new TextAsset(DataFile("GARRETRA/Resources/Quotes.txt")) { name = "Quotes" },
                "_copyrightText", Text("Copyright", loadingPanel.transform),
                "_timer", loading.GetComponent<Timer>());

            GameObject connection = Node("Connection", root.transform);
            GameObject connectionPanel = Node("Connection Panel", connection.transform);
            // The connection panel starts hidden; the loading panel does not.
            connectionPanel.SetActive(false);
            ConnectionManager connectionManager = Wire(connection.AddComponent<ConnectionManager>(),
                "_panel", connectionPanel,
                "_retryBtn", Button("Retry", connectionPanel.transform),
                "_closeBtn", Button("Close", connectionPanel.transform));

            GameObject exit = Node("Exit", root.transform, typeof(Animator));
            UIExit uiExit = Wire(exit.AddComponent<UIExit>(), "_panel", exit.GetComponent<Animator>(),
                "_message", Text("Message", exit.transform), "_smallMessage", Text("Small Message", exit.transform),
                "_confirmExitBtn", Button("Yes", exit.transform), "_cancelExitBtn", Button("No", exit.transform));

            GameObject achievement = Node("Achievement", root.transform);
            GameObject achievementPanel = Node("Achievement Panel", achievement.transform);
            // The generator's _content is its own transform, and the three achievement items are
            // also children of Items.
            GameObject items = Node("Items", achievementPanel.transform, typeof(ListViewVerticalGenerator));
            Wire(items.GetComponent<ListViewVerticalGenerator>(), "_content", items.transform);
            // UIAchievement is a plain object, not a component; it is wired like the others and
            // handed to the achievement manager.
            var uiAchievement = Wire(new UIAchievement(), "_achievementItemView", items.GetComponent<ListViewVerticalGenerator>());
            var achievementItems = new UIAchievementItem[3];
            for (int i = 0; i < achievementItems.Length; i++)
            {
                GameObject item = Node("Achievement Item " + i, items.transform);
                achievementItems[i] = Wire(item.AddComponent<UIAchievementItem>(), "_descriptionRect", Node("Description", item.transform).transform);
            }
            AchievementMenuManager achievementMenu = Wire(achievement.AddComponent<AchievementMenuManager>(),
                "_panel", achievementPanel, "_uiAchievement", uiAchievement, "_itemsHolder", items.transform,
                "_backButton", Button("Back", achievementPanel.transform), "_items", achievementItems);

            GameObject reminderPopup = Popup("UI Reminder", null);
            Wire(reminderPopup.AddComponent<UISelamat>(), "_message", Text("Message", reminderPopup.transform),
                "_icon", Node("Icon", reminderPopup.transform, typeof(Image)).GetComponent<Image>(), "_closeBtn", Button("Close", reminderPopup.transform));
            Engine.RegisterPrefab("UI/UI Reminder", reminderPopup);
            GameObject reminder = Node("Reminder", root.transform, typeof(Timer));
            // The two durations are 30 × 60 = 1800 and 5 × 60 = 300. The reminder popup is both
            // registered as a prefab and stored in _UIReminder.
            PlayReminder playReminder = Wire(reminder.AddComponent<PlayReminder>(),
                "_firstDuration", 30f * 60f, "_secondReminder", 5f * 60f, "_holder", holder,
                "_UIReminder", reminderPopup.GetComponent<UISelamat>(), "_reminderIcon", Sprite.Blank("reminder"), "_timer", reminder.GetComponent<Timer>());

            GameObject energi = Popup("UI Energi Kebaikan", null);
            GameObject score = Node("Score", energi.transform, typeof(DefaultScoreView));
            Wire(score.GetComponent<DefaultScoreView>(), "_scoreText", Text("Score Text", score.transform));
            Wire(energi.AddComponent<UIEnergiKebaikan>(), "_energiKebaikanText", Text("Text", energi.transform),
                "_closeBtn", Button("Close", energi.transform), "_score", score.GetComponent<DefaultScoreView>());
            Engine.RegisterPrefab("UI/UI Energi Kebaikan", energi);

            // UIGeneral is added last, once every part it references exists. One holder serves as
            // both _UIHolder and _energiKebaikanHolder.
            Wire(root.AddComponent<UIGeneral>(), "_UIHolder", holder, "_achievement", achievementMenu, "_exit", uiExit,
                "_connection", connectionManager, "_loading", loader, "_reminder", playReminder,
                "_energiKebaikanPrefab", energi.GetComponent<UIEnergiKebaikan>(), "_energiKebaikanHolder", holder);
            return root;
        }

        /// <summary>The first scene: the splash with its version check, and the event system.</summary>
        public static void BuildSplash()
        {
            // Parentless nodes start inactive, so the event system and the splash root are each
            // activated explicitly.
            GameObject events = Node("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule));
            events.SetActive(true);

            // VersionManager is added with the node, ahead of SplashScreenManager, and the splash
            // is activated only after wiring.
            GameObject splash = Node("Splash Screen", null, typeof(VersionManager));
            Wire(splash.AddComponent<SplashScreenManager>(),
                "_outDatedPanel", Node("Outdated Panel", splash.transform),
                "_maintenancePanel", Node("Maintenance Panel", splash.transform),
                "_updateBtn", Button("Update", splash.transform),
                "_forceExitBtn", Button("Exit", splash.transform));
            splash.SetActive(true);
        }
    }
}
