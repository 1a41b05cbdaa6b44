/*
 * Builds the main menu scene in code, with the Resources entries it loads, then drives the start
 * from the loaded scene to the shown menu. Register is called from Scenes.RegisterAll before the
 * splash loads. It turns the server's catalogue file into the content asset and registers the
 * parental gate, parent app, guide and voucher prefabs, plus the scene builder under two names.
 * Build is the builder handed to the scene manager: every object is created through Scenes.Node,
 * fields are set by name through Scenes.Wire, and the menu root is activated only at the end.
 * RunUntilShown is called once the scene is active and steps frames, answering the child picker if
 * it appears.
 */
using System.Collections.Generic;
using System.Linq;
using GARRETRA.Data;
using GARRETRA.Experimental;
using GARRETRA.MarketingTool;
using GARRETRA.StoryBook;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static GARRETRA.Start.Scenes;

namespace GARRETRA.Start
{
    /// <summary>
    /// The main menu scene (MainMenuARStandalone) and what it needs from Resources: the content
    /// catalogue asset that ships in the app, the parental gate and the parent app's popups (parent app,
    /// voucher, installation guide). The catalogue asset is built from the game server's catalogue
    /// file, so its ids are the server's.
    /// </summary>
    public static class MainMenuScene
    {
        public static void Register()
        {
            // The catalogue file is read from the app's base directory and converted here, during
            // registration, so a missing catalogue.json throws before any scene loads.
            Resources.Register(ResourcePaths.AssetMarketingContentPath, BuildContent(DataFile("catalogue.json")));
            // Both prefabs come from their own builder methods below and are registered under UI/,
            // the same prefix as the guide and voucher popups.
            Engine.RegisterPrefab("UI/UI Parental Gate", BuildParentalGate());
            Engine.RegisterPrefab("UI/UI Parent App", BuildParentApp());
            // A popup with a null parent is deactivated by Node, so each prefab root stays
            // inactive while its components are added and wired.
            GameObject guide = Popup("UI Petunjuk Instalasi", null);
            // The guide's UIPopup receives only its close button.
            Wire(guide.AddComponent<UIPopup>(), "_closeButton", Button("Close", guide.transform));
            Engine.RegisterPrefab("UI/UI Petunjuk Instalasi", guide);
            GameObject voucher = Popup("UI Input Voucher", null);
            // Wire reads name/value pairs in order, so each field name must be followed directly
            // by its value; three fields are set on the voucher popup here.
            Wire(voucher.AddComponent<UIInputVoucher>(), "_voucher", Node("Voucher", voucher.transform, typeof(InputField)).GetComponent<InputField>(),
                "_submitBtn", Button("Submit", voucher.transform), "_closeButton", Button("Close", voucher.transform));
            Engine.RegisterPrefab("UI/UI Input Voucher", voucher);
            // The builder is registered, not built objects, so the scene's objects are created
            // only when the scene is loaded.
            UnityEngine.SceneManagement.SceneManager.RegisterScene(MainMenu, Build);
            // The parent menu, the level select and the cloud handler load the main menu as "MainMenu".
            UnityEngine.SceneManagement.SceneManager.RegisterScene("MainMenu", Build);
        }

        /// <summary>
        /// The scene: event system, the main menu with its panel, play button, popup holder and prefabs,
        /// and the parent area (parent menu, inbox with its badge, announcements, error popup, download panel).
        /// </summary>
        public static void Build()
        {
            // Node deactivates parentless objects, so the event system has to be switched on
            // explicitly.
            Node("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule)).SetActive(true);

            // The canvas root stays inactive until the end of Build, so everything beneath it is
            // wired before any of it becomes active.
            GameObject menu = Node("Main Menu", null, typeof(Canvas));
            GameObject panel = Node("Main Menu Panel", menu.transform);
            RectTransform holder = (RectTransform)Node("UI Holder", menu.transform).transform;
            // Prefab registers each root under Main Menu/ and returns that same object, so the
            // manager's field and the registry refer to one object. The three sprites come from
            // Sprite.Blank.
            MainMenuManager manager = Wire(menu.AddComponent<MainMenuManager>(),
                "_mainMenuPanel", panel,
                "_playBtn", Button("Play", panel.transform),
                "_UIHolder", holder,
                "_selectChildPrefab", Prefab("UI Select Child", BuildSelectChild()).GetComponent<UISelectChild>(),
                "_selectSeasonPrefab", Prefab("UI Select Season", BuildSelectSeason()).GetComponent<UISelectSeason>(),
                "_seasonItemPrefab", Prefab("UI Season Item", BuildSeasonItem()).GetComponent<UISeasonItem>(),
                "_episodeWorldPrefab", Prefab("UI Episode World", BuildEpisodeWorld()).GetComponent<UIEpisodeWorld>(),
                "_seasonTitleBackground", Sprite.Blank("season title"),
                "_seasonNumberBackground", Sprite.Blank("season number"),
                "_trophySprite", Sprite.Blank("trophy"));
            // The parent area needs the finished manager and puts buttons on the panel and popups
            // in the holder, so it runs after the manager is wired and before activation.
            BuildParentArea(manager, panel.transform, holder);
            // Activating the root last lets every wired component start with all its fields
            // already set.
            menu.SetActive(true);
        }

        /// <summary>
        /// The start's part after the scene has loaded: runs until the menu waits for the child or
        /// shows; the child picker is answered with the first child. True when the menu shows.
        /// </summary>
        public static bool RunUntilShown()
        {
            // This is a lambda rather than a stored result, because the picker can appear between
            // frames and each check has to search again.
            System.Func<UISelectChild> picker = () => Object.FindObjectOfType<UISelectChild>();
            // Steps frames until the child picker exists or the menu reports EnabledAction. If
            // neither happens within RunUntil's limit of 60, the start counts as failed.
            if (!Engine.RunUntil(() => picker() != null || MainMenuManager.Instance.EnabledAction, 60f)) return false;
            // RunUntil can stop for either reason, so the picker is looked up again to tell which
            // one it was.
            if (picker() != null)
            {
                System.Console.WriteLine("[start] child picker shown; choosing the first child");
                // Clicks the first button under _content, so at least one child entry must have
                // been created. The confirmation's Yes button is clicked right after.
                EventSystem.Click(Engine.GetField<RectTransform>(picker(), "_content").GetChild(0).gameObject);
                EventSystem.Click(Engine.GetField<Button>(picker(), "_confirmationBtn").gameObject);
                // After confirming, the menu still has to become enabled within the same limit, or
                // the start fails.
                if (!Engine.RunUntil(() => MainMenuManager.Instance.EnabledAction, 60f)) return false;
            }
            // The log reads the season count and the playing child's name, so both managers must
            // be populated by the time the menu shows.
            System.Console.WriteLine("[start] main menu shown: " + ContentDataManager.Instance.Seasons.Count + " seasons, child "
                + PlayerDataManager.Instance.Parent.PlayingChild.Name);
            return true;
        }

        /// <summary>
        /// Returns the registered root itself, so callers can chain GetComponent on it.
        /// </summary>
        private static GameObject Prefab(string name, GameObject root)
        {
            Engine.RegisterPrefab("Main Menu/" + name, root);
            return root;
        }

        private static GameObject BuildSelectChild()
        {
            GameObject root = Popup("UI Select Child", null);
            // A button with a null parent becomes its own inactive root, with a Name text inside.
            // It is registered below as the Child Button prefab.
            GameObject childBtn = Button("Child", null).gameObject;
            Text("Name", childBtn.transform);
            // The confirmation popup sits inside the picker and supplies its PopupAnimator,
            // message text and Yes/No buttons.
            GameObject confirmation = Popup("Confirmation", root.transform);
            Wire(root.AddComponent<UISelectChild>(),
                "_content", (RectTransform)Node("Content", root.transform).transform,
                "_childBtnPrefab", Prefab("Child Button", childBtn).GetComponent<Button>(),
                "_selectChildConfirmation", confirmation.GetComponent<PopupAnimator>(),
                "_selectedChildName", Text("Message", confirmation.transform),
                "_confirmationBtn", Button("Yes", confirmation.transform),
                "_cancelConfirmationBtn", Button("No", confirmation.transform));
            return root;
        }

        private static GameObject BuildSelectSeason()
        {
            GameObject root = Popup("UI Select Season", null);
            // Regular and special seasons get separate scroll lists, each with its own Content
            // child made by List. The not-available text is stored as a GameObject, not as a Text.
            Wire(root.AddComponent<UISelectSeason>(),
                "_backBtn", Button("Back", root.transform),
                "_itemListScrollRect", List("Seasons", root.transform),
                "_specialItemListScrollRect", List("Special Seasons", root.transform),
                "_notAvailableText", Text("Not Available", root.transform).gameObject);
            return root;
        }

        private static ScrollRect List(string name, Transform parent)
        {
            // The list's content rect is a child named Content, set through the public content
            // property instead of through Wire.
            ScrollRect list = Node(name, parent, typeof(ScrollRect)).GetComponent<ScrollRect>();
            list.content = (RectTransform)Node("Content", list.transform).transform;
            return list;
        }

        private static GameObject BuildSeasonItem()
        {
            GameObject root = Node("UI Season Item", null);
            Wire(root.AddComponent<UISeasonItem>(),
                "_button", Button("Button", root.transform),
                "_icon", Node("Icon", root.transform, typeof(Image)).GetComponent<Image>(),
                "_lock", (RectTransform)Node("Lock", root.transform).transform,
                "_titleHolder", Text("Title", root.transform),
                "_numberHolder", Text("Number", root.transform),
                "_numberBackground", Node("Number Background", root.transform, typeof(Image)).GetComponent<Image>(),
                "_titleBackground", Node("Title Background", root.transform, typeof(Image)).GetComponent<Image>());
            return root;
        }

        /// <summary>The episode map: eight episode nodes, the first one marked as the first episode.</summary>
        private static GameObject BuildEpisodeWorld()
        {
            GameObject root = Node("UI Episode World", null);
            RectTransform tiles = (RectTransform)Node("Tiles", root.transform).transform;
            // The array's length fixes the number of nodes. For example, i = 0 builds Episode 1 as
            // FirstEpisode, and i = 7 builds Episode 8 as OtherEpisode.
            var items = new UIEpisodeItem[8];
            for (int i = 0; i < items.Length; i++)
            {
                // Each node is parented to Tiles, the rect that is later wired as _tilesHolder.
                GameObject node = Node("Episode " + (i + 1), tiles);
                Button open = Button("Open", node.transform);
                Node("Image", open.transform, typeof(Image));
                RectTransform trophy = (RectTransform)Node("Trophy", node.transform).transform;
                // The trophy image starts switched off, while the Trophy rect and its Count text
                // stay active.
                Node("Trophy Image", trophy, typeof(Image)).SetActive(false);
                Text("Count", trophy);
                // Items are stored in build order, so an index is the episode number minus one.
                items[i] = Wire(node.AddComponent<UIEpisodeItem>(),
                    "_numberText", Node("Number", node.transform, typeof(Text), typeof(Outline)).GetComponent<Text>(),
                    "_trophy", trophy, "_openAchievementButton", open,
                    "_malikPosition", (RectTransform)Node("Malik Position", node.transform).transform,
                    "_buttonType", i == 0 ? UIEpisodeItem.ButtonType.FirstEpisode : UIEpisodeItem.ButtonType.OtherEpisode);
            }
            // The world receives the items array and the same Tiles rect the nodes sit under.
            // Lines is an empty rect.
            Wire(root.AddComponent<UIEpisodeWorld>(),
                "_closeUIBtn", Button("Close", root.transform), "_nextSeasonBtn", Button("Next Season", root.transform),
                "_UIEpisodeItems", items, "_linesHolder", (RectTransform)Node("Lines", root.transform).transform, "_tilesHolder", tiles);
            return root;
        }

        private static void BuildParentArea(MainMenuManager menu, Transform panel, RectTransform holder)
        {
            // The error and download popups are children of the scene's holder, so they live
            // inside the scene instead of being registered as prefabs.
            GameObject error = Popup("UI Error Message", holder);
            Wire(error.AddComponent<UIErrorMessage>(), "_messageHolder", Text("Message", error.transform), "_closeBtn", Button("Close", error.transform));
            // The download view is a plain node, not a popup, so it has no animator components.
            GameObject download = Node("UI Download Content", holder);
            Wire(download.AddComponent<UIDownloadContent>(), "_panel", Node("Panel", download.transform), "_message", Text("Message", download.transform),
                "_progress", Text("Progress", download.transform), "_loadingIcon", Node("Icon", download.transform), "_backBtn", Button("Back", download.transform));
            // The Parent App button goes on the menu panel, while its manager sits under the
            // holder and is given the main menu manager.
            Wire(Node("Parent Menu", holder).AddComponent<ParentMenuManager>(), "_parentAppBtn", Button("Parent App", panel), "_UIPopupHolder", holder,
                "_mainMenuManager", menu);

            GameObject announcement = Popup("UI Announcement Center", null);
            // ToArray runs the Select immediately, so the three tab buttons are created once here,
            // not again each time the sequence is read.
            Button[] tabButtons = Enumerable.Range(0, 3).Select(i => Button("Tab " + i, announcement.transform)).ToArray();
            foreach (Button b in tabButtons) Text("Title", b.transform);
            // The announcement popup is registered as a prefab below, so its scroll, raw image,
            // loading rect and toggle are built inside it now.
            ScrollRect scroll = Node("Scroll", announcement.transform, typeof(ScrollRect)).GetComponent<ScrollRect>();
            Wire(announcement.AddComponent<UIAnnouncementCenterPopup>(), "_tabButtons", tabButtons,
                "_announcementImages", Enumerable.Range(0, 3).Select(i => Node("Image " + i, announcement.transform, typeof(Image)).GetComponent<Image>()).ToArray(),
                "_pengumumanImage", Node("Pengumuman", scroll.transform, typeof(RawImage)).GetComponent<RawImage>(),
                "_pengumumanLoadingHolder", (RectTransform)Node("Loading", scroll.transform).transform, "_scrollRect", scroll,
                "_tampilkanPopupAgainToggle", Node("Jangan Tampilkan", announcement.transform, typeof(Toggle)).GetComponent<Toggle>(),
                "_closeButton", Button("Close", announcement.transform));
            // The inspector lists the tabs out of order; each one's Order puts it in its place.
            string[] titles = { "Al Battani", "Pengumuman", "Al Shifa" };
            // Tab i gets titles[i] and orders[i]: Al Battani gets Order 1, Pengumuman 0 and Al
            // Shifa 2.
            int[] orders = { 1, 0, 2 };
            // The manager gets the popup prefab, blank on/off tab sprites, white and gray title
            // colors, the holder and the three tabs built from the arrays above.
            Wire(Node("Announcement Center", holder).AddComponent<AnnouncementCenterManager>(),
                "_UIAnnouncementCenterPopupPrefab", Prefab("UI Announcement Center", announcement).GetComponent<UIAnnouncementCenterPopup>(),
                "_tabOnSprite", Sprite.Blank("tab on"), "_tabOffSprite", Sprite.Blank("tab off"),
                "_titleTabOnTextColor", Color.white, "_titleTabOffTextColor", Color.gray, "_UIHolder", holder,
                "_tabs", Enumerable.Range(0, 3).Select(i => Wire(new AnnouncementCenterManager.Tab(), "_title", titles[i], "_order", orders[i])).ToArray());

            GameObject inbox = Popup("UI Parent Message", null);
            ScrollRect list = Node("List", inbox.transform, typeof(ScrollRect)).GetComponent<ScrollRect>();
            Wire(inbox.AddComponent<UIParentMessage>(), "_scrollRect", list, "_itemHolder", (RectTransform)Node("Content", list.transform).transform,
                "_closeButton", Button("Close", inbox.transform));
            // Each lambda registers its item under Main Menu/ and adds the component. ToArray
            // makes both happen here, once per name.
            UIParentMessageItem[] items = new[] { "Semangat Item", "Misi Item" }.Select(name =>
            {
                GameObject item = Node(name, null);
                return Wire(Prefab(name, item).AddComponent<UIParentMessageItem>(), "_date", Text("Date", item.transform), "_message", Text("Message", item.transform),
                    "_button", Button("Button", item.transform));
            }).ToArray();
            // The detail popup is registered as a prefab and reaches the manager through
            // _itemSemangat.
            GameObject detail = Popup("UI Parent Message Detail", null);
            Wire(detail.AddComponent<UIParentMessageDetail>(), "_icon", Node("Icon", detail.transform, typeof(RawImage)).GetComponent<RawImage>(),
                "_date", Text("Date", detail.transform), "_message", Text("Message", detail.transform),
                "_deleteBtn", Button("Delete", detail.transform), "_closeButton", Button("Close", detail.transform));
            Button inboxButton = Button("Inbox", panel);
            // The new-messages badge sits on the inbox button and is hidden at build. The manager
            // receives it as _totalNewParentMessageHolder.
            RectTransform badge = (RectTransform)Node("New Messages", inboxButton.transform).transform;
            Text("Count", badge);
            badge.gameObject.SetActive(false);
            // The Timer is added with the node, so it already exists when ParentMessageManager is
            // added after it.
            Wire(Node("Parent Message", holder, typeof(Timer)).AddComponent<ParentMessageManager>(),
                "_UIPrefab", Prefab("UI Parent Message", inbox).GetComponent<UIParentMessage>(), "_UIHolder", holder,
                "_totalNewParentMessageHolder", badge, "_parentMessageButton", inboxButton, "_itemPrefabs", items,
                "_itemSemangat", Prefab("UI Parent Message Detail", detail).GetComponent<UIParentMessageDetail>());
        }

        /// <summary>The parent app: three tabs, the child's name and the parent's email, its buttons.</summary>
        private static GameObject BuildParentApp()
        {
            GameObject root = Popup("UI Parent App", null);
            // Each of the three tabs pairs a button with its own content node. ToArray builds them
            // once.
            var tabs = Enumerable.Range(0, 3).Select(i => Wire(new UIParentApp.Tab(), "_tabButton", Button("Tab " + i, root.transform), "_content", Node("Tab Content " + i, root.transform))).ToArray();
            // Fields are gathered in a list because the button fields are appended in a loop. The
            // list stays in the name/value pairs that Wire needs.
            var fields = new List<object> { "_tabs", tabs, "_childName", Text("Child", root.transform), "_email", Text("Email", root.transform) };
            // Each button object is named after its field. The ten names add ten pairs, so with
            // the six entries above the array holds 26.
            foreach (string button in new[] { "_closeButton", "_pengumumanBtn", "_downloadPASBtn", "_logoutBtn", "_petunjukInstalasiBtn", "_pengaduanEmailBtn",
                "_pengaduanWABtn", "_inputVoucherBtn", "_infoPenjualanBtn", "_IAPOneBtn" })
                fields.AddRange(new object[] { button, Button(button, root.transform) });
            Wire(root.AddComponent<UIParentApp>(), fields.ToArray());
            return root;
        }

        /// <summary>The parental gate: question, answer, dial buttons 0 (undo) to 9, close.</summary>
        private static GameObject BuildParentalGate()
        {
            GameObject root = Popup("UI Parental Gate", null);
            var dial = new List<Button>();
            // Dial buttons are created in order, so list position i holds Dial i. DialButtons is
            // given the List itself, not an array.
            for (int i = 0; i < 10; i++) dial.Add(Button("Dial " + i, root.transform));
            Wire(root.AddComponent<UIParentalGate>(),
                "_questionText", Text("Question", root.transform), "_answerText", Text("Answer", root.transform),
                "_answerInputField", Node("Input", root.transform, typeof(InputField)).GetComponent<InputField>(),
                "_closeButton", Button("Close", root.transform), "DialButtons", dial);
            return root;
        }

        // ---- the content catalogue asset -------------------------------------------------------------

        /// <summary>
        /// The app's content catalogue from the server's catalogue file. Entries get the server ids
        /// (_id); the file's references by client id are turned into server ids. Episodes keep their
        /// client ids, as the server keys them. As in the app, it holds only the mini-games, comics,
        /// trivia, cards, characters and encyclopedia entries that an episode names (the catalogue's
        /// bonus entries are the server's). Texts and art are blank placeholders; a character's
        /// figure is a skeleton prefab.
        /// </summary>
        public static MarketingContentData BuildContent(string catalogueJson)
        {
            // The catalogue is parsed once and read through Entries, Str, Int and Strs, which turn
            // missing fields into empty lists, empty strings or 0.
            JSONObject root = new JSONObject(catalogueJson);
            // Maps list/client id to server id for seven lists. For example, a comics entry with
            // client_id c1 and _id s9 gives ids["comics/c1"] = "s9". If a client id repeats within
            // one list, the later entry's server id wins.
            var ids = new Dictionary<string, string>();
            foreach (string list in new[] { "arcs", "mini_games", "comics", "trivia", "kartu_kebaikans", "characters", "islamic_encyclopedias" })
                foreach (JSONObject entry in Entries(root, list)) ids[list + "/" + Str(entry, "client_id")] = Str(entry, "_id");
            // An empty client id passes through as it is. A client id with no entry in that list
            // is also kept unchanged, so an unknown reference keeps its client id instead of
            // failing.
            System.Func<string, string, string> id = (list, clientId) =>
                string.IsNullOrEmpty(clientId) ? clientId : ids.TryGetValue(list + "/" + clientId, out string serverId) ? serverId : clientId;
            // Applies id to every string in the entry's list field; a missing field gives an empty
            // array.
            System.Func<string, JSONObject, string, string[]> idList = (list, entry, field) => Strs(entry, field).Select(c => id(list, c)).ToArray();

            // A fresh ScriptableObject instance is wired the same way scene components are.
            var content = ScriptableObject.CreateInstance<MarketingContentData>();
            // References inside seasons and episodes go through id and idList, while the entry
            // lists come through Named. An episode's scene names come from Enumerable.Range(1,
            // scene_count): a count of 3 yields names for 1, 2 and 3, a missing count yields none,
            // and a negative count makes Range throw. Missing trophy and content types cast from
            // 0.
            Wire(content,
                "_seasons", Entries(root, "seasons").Select(s => Wire(new MarketingSeasonData(),
                    "_id", Str(s, "_id"), "_name", Str(s, "name"), "_arcs", idList("arcs", s, "arcs"))).ToArray(),
                "_arcs", Entries(root, "arcs").Select(a => Wire(new MarketingArcData(),
                    "_id", Str(a, "_id"), "_name", Str(a, "name"), "_kode", Str(a, "kode"),
                    "_episodes", Entries(a, "episodes").Select(e => Wire(new MarketingEpisodeData(),
                        "_id", Str(e, "client_id"), "_name", Str(e, "name"),
                        "_additionalTrophyType", (TrophyType)Int(e, "additional_trophy_type"),
                        "_scenes", Enumerable.Range(1, Int(e, "scene_count")).Select(n => FormatNaming.EpisodeSceneName(Str(a, "_id"), Str(e, "client_id"), n)).ToArray(),
                        "_miniGameIds", idList("mini_games", e, "mini_games"),
                        "_comicId", id("comics", Str(e, "comic")), "_triviumId", id("trivia", Str(e, "trivium")),
                        "_islamicEncyclopediaIds", idList("islamic_encyclopedias", e, "islamic_encyclopedias"),
                        "_kartuKebaikanId", id("kartu_kebaikans", Str(e, "kartu_kebaikan")),
                        "_characterIds", idList("characters", e, "found_characters"))).ToArray(),
                    "_evaluations", Entries(a, "evaluation_questions").Select(q => Wire(new MarketingEvaluationData(),
                        "_id", Str(q, "client_id"), "_question", Str(q, "question"), "_answers", Strs(q, "answers"), "_answer", Int(q, "answer"))).ToArray())).ToArray(),
                "_miniGames", Named(root, "mini_games", "mini_games").Select(m => Wire(new MarketingMiniGameData(),
                    "_id", Str(m, "_id"), "_name", Str(m, "name"), "_sceneName", Str(m, "scene_name"), "_categories", Strs(m, "categories"),
                    "_icon", Sprite.Blank(Str(m, "_id")))).ToArray(),
                "_comics", Named(root, "comics", "comic").Select(c => Wire(new MarketingComicData(),
                    "_id", Str(c, "_id"), "_name", Str(c, "name"), "_icon", Sprite.Blank(Str(c, "_id")),
                    "_quizQuestions", Entries(c, "quiz_questions").Select(q => Wire(new MarketingQuizData(),
                        "_id", Str(q, "client_id"), "_question", Str(q, "question"), "_answers", Strs(q, "answers"), "_answer", Int(q, "answer"),
                        "_icon", Sprite.Blank(Str(q, "client_id")))).ToArray())).ToArray(),
                "_kartuKebaikans", Named(root, "kartu_kebaikans", "kartu_kebaikan").Select(k => Wire(new MarketingKartuKebaikanData(),
                    "_id", Str(k, "_id"), "_name", Str(k, "name"), "_explanation", Blank(), "_icon", Sprite.Blank(Str(k, "_id")))).ToArray(),
                "_trivia", Named(root, "trivia", "trivium").Select(t => Wire(new MarketingTriviumData(),
                    "_id", Str(t, "_id"), "_name", Str(t, "name"), "_explanation", Blank(), "_icon", Sprite.Blank(Str(t, "_id")))).ToArray(),
                "_characters", Named(root, "characters", "found_characters").Select(c => Wire(new MarketingCharacterData(),
                    "_id", Str(c, "_id"), "_name", Str(c, "name"), "_explanation", Blank(), "_icon", Figure(Str(c, "_id")), "_icon2", Figure(Str(c, "_id") + " 2"))).ToArray(),
                "_islamicEncyclopedias", Named(root, "islamic_encyclopedias", "islamic_encyclopedias").Select(i => Wire(new MarketingIslamicEncyclopediaData(),
                    "_id", Str(i, "_id"), "_name", Str(i, "name"),
                    "_type", (IslamicEncyclopediaData.ExplanationType)Int(i, "content_type"), "_explanation", Blank())).ToArray());
            return content;
        }

        /// <summary>The list's entries that an episode names in the field (one client id or a list of them).</summary>
        private static IEnumerable<JSONObject> Named(JSONObject root, string list, string field)
        {
            // Episodes from all arcs are collected once per call, then reused for every entry in
            // the list.
            JSONObject[] episodes = Entries(root, "arcs").SelectMany(a => Entries(a, "episodes")).ToArray();
            // An entry is kept when any episode's field equals its client_id as a single string or
            // contains it as a list item, so one field name covers both shapes. Kept entries stay
            // in the list's order.
            return Entries(root, list).Where(x => episodes.Any(e => Str(e, field) == Str(x, "client_id") || Strs(e, field).Contains(Str(x, "client_id"))));
        }

        private static GameObject Figure(string name)
        {
            // The figure root is parentless and therefore inactive. Its Skeleton child holds a
            // SkeletonGraphic.
            GameObject figure = Node(name, null);
            Node("Skeleton", figure.transform, typeof(Spine.Unity.SkeletonGraphic));
            // Registered under Characters/, and the registry's return value is handed back. Each
            // character registers two figures: one under its id and one under its id plus " 2".
            return Engine.RegisterPrefab("Characters/" + name, figure);
        }

        /// <summary>
        /// A missing list yields an empty array, so callers can iterate without null checks.
        /// </summary>
        private static IEnumerable<JSONObject> Entries(JSONObject o, string name) { JSONObject l = o.GetField(name); return l == null ? new JSONObject[0] : l.list; }
        /// <summary>
        /// Missing string fields read as empty, and missing numbers (Int below) read as 0.
        /// </summary>
        private static string Str(JSONObject o, string name) { JSONObject v = o.GetField(name); return v == null ? string.Empty : v.str; }
        private static int Int(JSONObject o, string name) { JSONObject v = o.GetField(name); return v == null ? 0 : v.iVal; }
        private static string[] Strs(JSONObject o, string name) { return Entries(o, name).Select(v => v.str).ToArray(); }
        /// <summary>
        /// Each call makes a new empty TextAsset named EXPLANATION, so entries never share one
        /// asset.
        /// </summary>
        private static TextAsset Blank() { return new TextAsset(string.Empty) { name = "EXPLANATION" }; }
    }
}
