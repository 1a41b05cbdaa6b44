/*
 * Tests build each menu's UI by hand from fixture helpers (Node, Button, Text, Popup, Wire),
 * register the built objects as prefabs under the resource paths the menu managers load from, then
 * open the menus through their managers and click through them. Most tests first run OpenMainMenu
 * so that child 0's player data and the content are loaded. They then lock chosen progress entries
 * so that both the locked and the open branch of a list are seen. Manager depends on _holder,
 * which OpenMainMenu sets, so it must be called after it. The last tests cover the loop slider
 * alone and the orientation and return path of the level and mini-game select screens.
 */
using System.Collections.Generic;
using System.Linq;
using GARRETRA.Data;
using GARRETRA.PAC;
using GARRETRA.Utility;
using LansaRen.Networking.REST;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GARRETRA.Start.Scenes;

namespace GARRETRA.Tests
{
    /// <summary>The menus: achievements, comics, encyclopedia, collection, mini-game menu, level select, sliders.</summary>
    public class MenusTests : ServerFixture
    {
        /// <summary>
        /// Set by OpenMainMenu and wired into each manager's _UIHolder by Manager.
        /// </summary>
        private RectTransform _holder;

        private static T Field<T>(object target, string name) { return Engine.GetField<T>(target, name); }

        private static void Click(Component c) { EventSystem.Click(c.gameObject); }

        /// <summary>
        /// FindObjectOfType returns one object, so these tests depend on a single instance of the
        /// type being present.
        /// </summary>
        private static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

        /// <summary>
        /// Reads the text of a named Text field on the first object of type T found, typically a
        /// popup opened by the last click.
        /// </summary>
        private static string Message<T>(string field) where T : Object { return Field<Text>(Find<T>(), field).text; }

        /// <summary>The start's main menu shown for the first child, and a holder for the menus.</summary>
        private void OpenMainMenu()
        {
            // With a stored child the scene goes straight to the menu, the only state this wait
            // accepts.
            PlayerPrefs.SetInt("ChildIndex", 0);
            RegisterAll();
            SceneManager.LoadScene(MainMenu);
            Assert.True(Engine.RunUntil(() => MainMenuManager.Instance.EnabledAction));
            // The holder gets a Canvas so that menus placed under it have a RectTransform parent.
            // It is activated only after creation.
            _holder = (RectTransform)Node("Holder", null, typeof(Canvas)).transform;
            _holder.gameObject.SetActive(true);
        }

        /// <summary>A menu manager in the scene, its holder and other serialized fields set.</summary>
        private T Manager<T>(params object[] fields) where T : MonoBehaviour
        {
            // Fields are wired while the object is inactive, so the component's enabling code
            // already sees _UIHolder and the name-value pairs in fields once SetActive(true) runs.
            GameObject go = Node(typeof(T).Name, null);
            Wire(Wire(go.AddComponent<T>(), "_UIHolder", _holder), fields);
            go.SetActive(true);
            return go.GetComponent<T>();
        }

        private static T Prefab<T>(string path, GameObject root) where T : Component
        {
            // The same GameObject is registered as the prefab at path, and its component is what
            // gets wired into a manager's prefab field.
            Engine.RegisterPrefab(path, root);
            return root.GetComponent<T>();
        }

        private static ScrollRect List(string name, Transform parent)
        {
            // The ScrollRect gets a child named "Content" as its content; Items and the item
            // lookups in the tests read from that transform.
            ScrollRect list = Node(name, parent, typeof(ScrollRect)).GetComponent<ScrollRect>();
            list.content = (RectTransform)Node("Content", list.transform).transform;
            return list;
        }

        private static Image Image(string name, Transform parent) { return Node(name, parent, typeof(Image)).GetComponent<Image>(); }

        /// <summary>A popup whose sub-menu stays when closed: a back button and a list.</summary>
        private static T SubMenu<T>(string name, Transform parent, params object[] fields) where T : Component
        {
            GameObject go = Popup(name, parent);
            // The caller's fields come first. The encyclopedia menu names its back button
            // _backBtn; other sub-menus use _closeButton with _destroyOnClosed false, so they
            // survive closing and can be reopened in the same visit.
            return Wire(go.AddComponent<T>(), fields.Concat(typeof(T) == typeof(UIGeneralEncyclopediaMenu)
                ? new object[] { "_backBtn", Button("Back", go.transform), "_itemListScrollRect", List("List", go.transform) }
                : new object[] { "_closeButton", Button("Back", go.transform), "_destroyOnClosed", false, "_itemListScrollRect", List("List", go.transform) }).ToArray());
        }

        /// <summary>A loop slider (with the scaling viewer) over the given items.</summary>
        private static LoopItemSlider Slider(Transform parent, RectTransform[] items)
        {
            GameObject go = Node("Slider", parent);
            ScrollRect scroll = List("Scroll", go.transform);
            // The drag end is taken from an EventTrigger on the scroll object, and Next and Prev
            // are plain buttons that the Slide helper clicks.
            LoopItemSlider slider = Wire(go.AddComponent<LoopItemSlider>(), "_listHolder", scroll.content, "_buttons", items, "_scrollRect", scroll,
                "_onEndDrag", scroll.gameObject.AddComponent<EventTrigger>(), "_next", Button("Next", go.transform), "_prev", Button("Prev", go.transform));
            // The viewer scales slots between 0.5 and 1; the loop slider test expects 1 at the
            // centre and 0.5 on a side slot.
            Wire(go.AddComponent<MainMenuLoopItemViewer>(), "_loopSlider", slider, "_scale", new RangeValueFloat(0.5f, 1f));
            return slider;
        }

        /// <summary>Slider items in a hidden pool: a button with a "Splash".</summary>
        private static RectTransform[] SliderItems(Transform parent, int count)
        {
            GameObject pool = Node("Pool", parent);
            // The pool is deactivated so that the items stay hidden until the slider places them
            // in its slots.
            pool.SetActive(false);
            return Enumerable.Range(0, count).Select(i =>
            {
                Button item = Button("Item " + i, pool.transform);
                // Each item gets a "Splash" child; the loop slider test expects it to be active on
                // the centre item.
                Node("Splash", item.transform);
                return (RectTransform)item.transform;
            }).ToArray();
        }

        /// <summary>
        /// Single throws unless exactly one slot is interactable, so any use of Centre also checks
        /// that only the centre item is clickable.
        /// </summary>
        private static RectTransform Centre(LoopItemSlider slider) { return slider.ViewSlots.Single(s => s.GetComponent<Button>().interactable); }

        private static void Slide(LoopItemSlider slider, string button)
        {
            Click(Field<Button>(slider, button));
            // Half a second lets the slide animation finish before the centre is read.
            Engine.RunFor(0.5f);
        }

        /// <summary>The list item of the comics and the trivia.</summary>
        private static GameObject GeneralItem()
        {
            // A root Button with lock, magnifier, title background and title, shared as the item
            // prefab for comics and trivia.
            Button root = Button("UI General Encyclopedia Item", null);
            Wire(root.gameObject.AddComponent<UIGeneralEncyclopediaItem>(), "_button", root, "_lockIcon", Image("Lock", root.transform),
                "_magniferIcon", Image("Magnifier", root.transform), "_titleBackground", Image("Title Background", root.transform),
                "_titleHolder", Text("Title", root.transform));
            return root.gameObject;
        }

        /// <summary>
        /// Takes every child of the content in hierarchy order and returns its Button.
        /// </summary>
        private static Button[] Items(ScrollRect list) { return list.content.Cast<Transform>().Select(t => t.GetComponent<Button>()).ToArray(); }

        /// <summary>
        /// An item counts as locked when its lock icon is active.
        /// </summary>
        private static bool Locked(UIGeneralEncyclopediaItem item) { return Field<Image>(item, "_lockIcon").gameObject.activeSelf; }

        [Fact]
        public void Achievements_OpenExpandAndFold()
        {
            RegisterAll();
            AchievementMenuManager achievement = UIGeneral.Instance.Achievement;
            // The achievement items and their holder are read from the panel itself, so no scene
            // is loaded here; the registered scenes are enough.
            UIAchievementItem[] items = Field<UIAchievementItem[]>(achievement, "_items");
            var holder = Field<RectTransform>(achievement, "_itemsHolder");
            achievement.OpenPanel();
            Assert.True(achievement.IsOpen);
            Assert.DoesNotContain(items, i => i.IsExpanded);

            achievement.Expand(0);
            // The offset of 150 is set by hand, so the 150 to 50 change after the next Expand
            // shows a move of 100.
            holder.anchoredPosition = new Vector2(0f, 150f);
            achievement.Expand(2);   // the open item above folds: the list moves up by its description
            Assert.Equal(new[] { false, false, true }, items.Select(i => i.IsExpanded));
            Assert.Equal(50f, holder.anchoredPosition.y);
            achievement.Expand(2);   // the last item folds: the list moves back, never below 0
            Assert.DoesNotContain(items, i => i.IsExpanded);
            Assert.Equal(0f, holder.anchoredPosition.y);

            // The panel's back button closes it.
            Click(Field<Button>(achievement, "_backButton"));
            Assert.False(achievement.IsOpen);
        }

        [Fact]
        public void Comics_ALockedOneTellsHowToUnlock_AnOpenOneLoadsItsScene()
        {
            OpenMainMenu();
            // The comic's scene is registered under the comic id with an empty body, so loading it
            // succeeds.
            SceneManager.RegisterScene("comic_01", () => { });
            // The progress object is kept so its lock can be switched between the two openings of
            // the list.
            var progress = PlayerDataManager.Instance.Parent.PlayingChild.GetComicProgress("comic_01");
            progress.IsLock = true;
            GameObject comicPopup = Popup("UI Comic", null);
            Wire(comicPopup.AddComponent<UIComic>(), "_closeButton", Button("Back", comicPopup.transform), "_itemListScrollRect", List("List", comicPopup.transform));
            // The comic popup and its item are registered under test paths and wired into the
            // manager directly. The info and congratulation popups come from Resources.
            ComicMenuManager comics = Manager<ComicMenuManager>("_UIComicPrefab", Prefab<UIComic>("Test/UI Comic", comicPopup),
                "_UIComicItemPrefab", Prefab<UIGeneralEncyclopediaItem>("Test/UI Comic Item", GeneralItem()),
                "_UIInfo", Resources.Load<UIInfo>("UI/UI Info"), "_UISelamatMeriah", Resources.Load<UISelamatMeriah>("UI/UI Selamat Meriah"));
            // Looked up again on each call because each OpenUIComic builds a new list; Single also
            // checks that the one comic gives exactly one row.
            System.Func<UIGeneralEncyclopediaItem> item = () => Items(Field<ScrollRect>(Find<UIComic>(), "_itemListScrollRect")).Single().GetComponent<UIGeneralEncyclopediaItem>();

            comics.OpenUIComic();
            Assert.Equal("Komik Berbagi", Field<Text>(item(), "_titleHolder").text);
            Assert.True(Locked(item()));
            // The item's icon is the sprite named after the comic id.
            Assert.Equal("comic_01", item().GetIcon().name);
            Click(item());
            Assert.Equal("Mainkan Episode 1 Musim 1 untuk membuka kisah teladan ini!", Message<UIInfo>("_message"));
            Click(Field<Button>(Find<UIComic>(), "_closeButton"));
            // Half a second lets the popup's close finish before the list is opened again.
            Engine.RunFor(0.5f);

            progress.IsLock = false;
            comics.OpenUIComic();
            Assert.False(Locked(item()));
            Click(item());
            // Clicking an open comic loads the scene named after its id. It sets the current comic
            // and leaves the main menu as the scene to come back to.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "comic_01"));
            Assert.Equal("comic_01", GameData.Instance.CurrentComic.Id);
            Assert.Equal(MainMenu, GameData.Instance.NextSceneLoaded);
        }

        [Fact]
        public void Encyclopedia_HubIslamicEntriesLockedOrOpen_AnEntrysDetail_TheTrivia()
        {
            OpenMainMenu();
            // One encyclopedia entry and one trivia entry are locked, so each list shows one open
            // and one locked item.
            PlayerDataManager.Instance.Parent.PlayingChild.GetIslamicEncyclopediaProgress("ency_02").IsLock = true;
            PlayerDataManager.Instance.Parent.PlayingChild.GetTriviumProgress("trivia_02").IsLock = true;

            GameObject hub = Popup("UI Ensiklopedia", null);
            // The hub holds both sub-menus. Only the Islamic one gets paging buttons, a page
            // number text and a page number list.
            Wire(hub.AddComponent<UIEnsiklopedia>(), "_backBtn", Button("Back", hub.transform),
                "_openGeneralEncyclopedia", Button("General", hub.transform), "_openIslamicEncyclopediaBtn", Button("Islamic", hub.transform),
                "_UIIslamicEncyclopediaMenu", SubMenu<UIIslamicEncyclopediaMenu>("Islamic Menu", hub.transform,
                    "_prevPageBtn", Button("Prev", hub.transform), "_nextPageBtn", Button("Next", hub.transform),
                    "_firstPageBtn", Button("First", hub.transform), "_lastPageBtn", Button("Last", hub.transform),
                    "_pageNumber", Text("Page", hub.transform), "_pageNumberScrollRect", List("Pages", hub.transform)),
                "_UIGeneralEncyclopediaMenu", SubMenu<UIGeneralEncyclopediaMenu>("General Menu", hub.transform));
            // Registered under "UI/UI Ensiklopedia", the path the manager opens.
            Engine.RegisterPrefab("UI/UI Ensiklopedia", hub);
            Button entry = Button("UI Islamic Encyclopedia Item", null);
            var entryItem = entry.gameObject.AddComponent<UIIslamicEncyclopediaItem>();
            // The four Text parts are wired in a loop, each named after its field.
            foreach (string part in new[] { "_typeHolder", "_titleHolder", "_episodeNumberHolder", "_explanation" }) Wire(entryItem, part, Text(part, entry.transform));
            Wire(entryItem, "_button", entry, "_background", entry.image, "_iconType", Image("Icon", entry.transform),
                "_lock", Node("Lock", entry.transform).transform, "_strokeLine", Node("Stroke", entry.transform).transform);
            Button pageNumber = Button("Page Number", null);
            Text("Number", pageNumber.transform);
            GameObject detail = Popup("UI Islamic Encyclopedia Detail", null);
            GameObject view = Node("View", detail.transform);
            Wire(detail.AddComponent<UIIslamicEncyclopediaDetail>(), "_closeButton", Button("Close", detail.transform),
                "_view", Wire(view.AddComponent<UIIslamicEncyclopedia>(), "_name", Text("Name", view.transform), "_explanation", Text("Text", view.transform), "_scroll", List("Scroll", view.transform)));
            Engine.RegisterPrefab("UI/UI Islamic Encyclopedia Detail", detail);
            Engine.RegisterPrefab("UI/UI General Encyclopedia Item", GeneralItem());
            GameObject generalDetail = Popup("UI General Encyclopedia Detail", null);
            Wire(generalDetail.AddComponent<UIGeneralEncyclopediaDetail>(), "_closeBtn", Button("Close", generalDetail.transform),
                "_name", Text("Name", generalDetail.transform), "_explanation", Text("Text", generalDetail.transform), "_icon", Image("Icon", generalDetail.transform));
            Engine.RegisterPrefab("UI/UI General Encyclopedia Detail", generalDetail);
            // The manager gets the entry prefab, the page number button prefab and four type icons
            // made as blank sprites.
            EnsiklopediaMenuManager manager = Manager<EnsiklopediaMenuManager>("_UIIslamicEncyclopediaEvenItem", Prefab<UIIslamicEncyclopediaItem>("Test/Islamic Item", entry.gameObject),
                "_pageNumberBtnPrefab", Prefab<Button>("Test/Page Number", pageNumber.gameObject), "_islamicEncyclopediaTypeIcons", Enumerable.Range(0, 4).Select(i => Sprite.Blank("type " + i)).ToArray());

            manager.OpenUIEnsiklopedia();
            UIEnsiklopedia ui = Find<UIEnsiklopedia>();
            UIIslamicEncyclopediaMenu islamic = ui.UIIslamicEncyclopediaMenu;
            Click(Field<Button>(ui, "_openIslamicEncyclopediaBtn"));
            // One frame lets the Islamic menu fill its first page after the click.
            Engine.Frame();
            UIIslamicEncyclopediaItem[] page = Field<ScrollRect>(islamic, "_itemListScrollRect").content.GetComponentsInChildren<UIIslamicEncyclopediaItem>();
            // The locked entry shows an empty title and an active lock, and the two entries fit on
            // page 1 of 1.
            Assert.Equal(new[] { "Wudhu", "" }, page.Select(i => Field<Text>(i, "_titleHolder").text));
            Assert.Equal(new[] { false, true }, page.Select(i => Field<RectTransform>(i, "_lock").gameObject.activeSelf));
            Assert.Equal("1/1", Field<Text>(islamic, "_pageNumber").text);

            // A locked entry opens the info popup telling which episode unlocks it. An open entry
            // opens its detail view.
            Click(page[1].GetComponent<Button>());
            Assert.Equal("Mainkan Episode 2 Musim 1 untuk membuka Ensiklopedia ini!", Message<UIInfo>("_message"));
            Click(page[0].GetComponent<Button>());
            Assert.Equal("Wudhu", Field<Text>(Find<UIIslamicEncyclopedia>(), "_name").text);

            // The Islamic menu is closed before the general one is opened; the trivia list then
            // shows "Kurma" open and "Unta" locked.
            Click(Field<Button>(islamic, "_closeButton"));
            Click(Field<Button>(ui, "_openGeneralEncyclopedia"));
            UIGeneralEncyclopediaItem[] trivia = Items(Field<ScrollRect>(ui.UIGeneralEncyclopediaMenu, "_itemListScrollRect")).Select(b => b.GetComponent<UIGeneralEncyclopediaItem>()).ToArray();
            Assert.Equal(new[] { "Kurma", "Unta" }, trivia.Select(i => Field<Text>(i, "_titleHolder").text));
            Assert.Equal(new[] { false, true }, trivia.Select(Locked));
            Click(trivia[0]);
            Assert.Equal("Kurma", Message<UIGeneralEncyclopediaDetail>("_name"));
        }

        [Fact]
        public void Collection_CharacterSliderWithSilhouettes_CardGridAndDetail_TwiceInOneVisit()
        {
            OpenMainMenu();
            // One character and one card are locked, so the slider shows both a coloured figure
            // and a silhouette, and the card grid shows one lock.
            PlayerDataManager.Instance.Parent.PlayingChild.GetCharacterProgress("char_03").IsLock = true;
            PlayerDataManager.Instance.Parent.PlayingChild.GetKartuKebaikanProgress("kartu_02").IsLock = true;

            GameObject koleksi = Popup("UI Koleksi", null);
            UIGeneralEncyclopediaMenu characterMenu = SubMenu<UIGeneralEncyclopediaMenu>("Character Menu", koleksi.transform);
            // The character slider is built with no items; its content comes from UIKoleksi, and
            // the pool under the popup collects released character items.
            Wire(koleksi.AddComponent<UIKoleksi>(), "_closeButton", Button("Back", koleksi.transform),
                "_openKarakterMenuBtn", Button("Characters", koleksi.transform), "_openKartuKebaikanMenuBtn", Button("Cards", koleksi.transform),
                "_UIKarakterMenu", characterMenu, "_UIKartuKebaikanMenu", SubMenu<UIGeneralEncyclopediaMenu>("Card Menu", koleksi.transform),
                "_loopItemSlider", Slider(characterMenu.transform, new RectTransform[0]), "_objectPool", Node("Pool", koleksi.transform).transform);
            Engine.RegisterPrefab("UI/UI Koleksi", koleksi);
            // The character item is a Button with a "Figure Holder" child and no script.
            Button characterItem = Button("UI Character Item", null);
            Node("Figure Holder", characterItem.transform);
            Engine.RegisterPrefab("UI/UI Character Item", characterItem.gameObject);
            Button card = Button("UI Kartu Kebaikan Item", null);
            // The card item carries its own script with a button, an icon and a lock object.
            Wire(card.gameObject.AddComponent<UIKartuKebaikanItem>(), "_button", card, "_icon", Image("Icon", card.transform), "_lock", Node("Lock", card.transform));
            Engine.RegisterPrefab("UI/UI Kartu Kebaikan Item", card.gameObject);
            GameObject characterDetail = Popup("UI Character Detail", null);
            // Both detail popups wire a view component added on the same object, holding name,
            // text and either a figure holder or an icon.
            Wire(characterDetail.AddComponent<UICharacterDetail>(), "_closeButton", Button("Close", characterDetail.transform), "_view", Wire(characterDetail.AddComponent<UINewCharacter>(),
                "_name", Text("Name", characterDetail.transform), "_explanation", Text("Text", characterDetail.transform), "_iconHolder", Node("Figure", characterDetail.transform).transform));
            Engine.RegisterPrefab("UI/UI Character Detail", characterDetail);
            GameObject cardDetail = Popup("UI Kartu Kebaikan Detail", null);
            Wire(cardDetail.AddComponent<UIKartuKebaikanDetail>(), "_closeButton", Button("Close", cardDetail.transform), "_view", Wire(cardDetail.AddComponent<UINewKartuKebaikan>(),
                "_name", Text("Name", cardDetail.transform), "_explanation", Text("Text", cardDetail.transform), "_icon", Image("Icon", cardDetail.transform)));
            Engine.RegisterPrefab("UI/UI Kartu Kebaikan Detail", cardDetail);
            // No extra fields are passed: every prefab this manager needs was registered above
            // under its "UI/" path.
            KoleksiMenuManager manager = Manager<KoleksiMenuManager>();

            manager.OpenUIKoleksi();
            UIKoleksi ui = Find<UIKoleksi>();
            Click(Field<Button>(ui, "_openKarakterMenuBtn"));
            Engine.Frame();
            LoopItemSlider slider = ui.LoopItemSlider;
            // The unlocked centre character is drawn in white, its own colours; clicking it opens
            // its detail with its name.
            Assert.Equal(Color.white, Centre(slider).GetComponentInChildren<SkeletonGraphic>().color);
            Click(Centre(slider));
            Assert.Equal("Fatimah", Message<UINewCharacter>("_name"));
            Click(Field<Button>(Find<UICharacterDetail>(), "_closeButton"));
            // Sliding to the next character brings the locked one to the centre.
            Slide(slider, "_next");
            Assert.Equal(Color.black, Centre(slider).GetComponentInChildren<SkeletonGraphic>().color);   // locked: a silhouette
            Click(Centre(slider));
            Assert.Equal("Mainkan Episode 2 Musim 1 untuk membuka karakter ini!", Message<UIInfo>("_message"));
            Click(Field<Button>(ui.UIKarakterMenu, "_backBtn"));

            // The card menu is opened twice to show it can be reopened in the same visit and still
            // lists both cards with the same lock state.
            for (int visit = 0; visit < 2; visit++)
            {
                Click(Field<Button>(ui, "_openKartuKebaikanMenuBtn"));
                Button[] cards = Items(Field<ScrollRect>(ui.UIKartuKebaikanMenu, "_itemListScrollRect"));
                Assert.Equal(2, cards.Length);
                Assert.Equal(new[] { false, true }, cards.Select(c => Field<GameObject>(c.GetComponent<UIKartuKebaikanItem>(), "_lock").activeSelf));
                Assert.Equal("kartu_01", Field<Image>(cards[0].GetComponent<UIKartuKebaikanItem>(), "_icon").sprite.name);
                Click(cards[0]);
                Assert.Equal("Berbagi", Message<UINewKartuKebaikan>("_name"));
                Click(Field<Button>(Find<UIKartuKebaikanDetail>(), "_closeButton"));
                // Half a second lets the detail popup close before the card menu's back button is
                // clicked.
                Engine.RunFor(0.5f);
                Click(Field<Button>(ui.UIKartuKebaikanMenu, "_backBtn"));
            }

            // The character menu opened again in the same visit: the slider still shows the characters,
            // and closing the collection then releases the character items at once.
            Click(Field<Button>(ui, "_openKarakterMenuBtn"));
            Engine.Frame();
            Assert.Equal(Color.black, Centre(slider).GetComponentInChildren<SkeletonGraphic>().color);
            Click(Field<Button>(ui.UIKarakterMenu, "_backBtn"));
            // After the character menu closes, its items are still held in the pool.
            Assert.NotEqual(0, ui.ObjectPool.childCount);
            Click(Field<Button>(ui, "_closeButton"));
            Engine.Frame();
            Assert.Equal(0, ui.ObjectPool.childCount);   // before the popup's own close animation ends
        }

        [Fact]
        public void MiniGameMenu_ListsTheGames_ACategoryFilters_ChoosingOneFillsGameDataAndLoadsItsScene()
        {
            OpenMainMenu();
            SceneManager.RegisterScene("Memory", () => { });
            // The first mini game of the content, whose level configuration is registered at a
            // path built from its main and configuration identifiers.
            MiniGameData memory = ContentDataManager.Instance.MiniGames[0];
            var configuration = ScriptableObject.CreateInstance<ScriptableObject>();
            // The same configuration object is checked later in GameData, so the test shows it is
            // taken from this path.
            Resources.Register(ResourcePaths.MiniGameLevelConfigurationPath(memory.MainIdentifier, memory.ConfigurationIdentifier), configuration);

            GameObject menu = Popup("UI Mini Game Menu", null);
            // The slider gets 11 category items and the viewer 11 marks, one mark per category.
            Wire(menu.AddComponent<UIMiniGameMenu>(), "_closeButton", Button("Back", menu.transform), "_itemListScrollRect", List("List", menu.transform),
                "_miniGameItemSlider", Slider(menu.transform, SliderItems(menu.transform, 11)),
                "_miniGameCategoryViewer", Wire(menu.AddComponent<MiniGameCategoryViewer>(), "_selectedMarks", Enumerable.Range(0, 11).Select(i => Node("Mark " + i, menu.transform)).ToArray()));
            Engine.RegisterPrefab("UI/UI Mini Game Menu", menu);
            Button item = Button("UI Mini Game Item", null);
            Wire(item.gameObject.AddComponent<UIMiniGameItem>(), "_episodeButton", item, "_infoButton", Button("Info", item.transform), "_lock", Node("Lock", item.transform),
                "_title", Text("Title", item.transform), "_icon", Image("Icon", item.transform), "_border", Image("Border", item.transform),
                "_starBadge", Image("Badge", item.transform), "_stars", Enumerable.Range(0, 3).Select(i => Node("Star " + i, item.transform)).ToArray());
            Engine.RegisterPrefab("UI/UI Mini Game Item", item.gameObject);
            // Four blank sprites stand for the star images the manager picks from.
            MiniGameMenuManager manager = Manager<MiniGameMenuManager>("_miniGameStars", Enumerable.Range(0, 4).Select(i => Sprite.Blank("stars " + i)).ToArray());

            manager.OpenUIMiniGame();
            UIMiniGameMenu ui = manager.UIMiniGameMenu;
            GameObject[] marks = Field<GameObject[]>(ui.MiniGameCategoryViewer, "_selectedMarks");
            UIMiniGameItem[] games = Field<ScrollRect>(ui, "_itemListScrollRect").content.GetComponentsInChildren<UIMiniGameItem>();
            Assert.Equal(new[] { "Memori", "Labirin", "Ular" }, games.Select(g => Field<Text>(g, "_title").text));
            Assert.All(games, g => Assert.False(Field<GameObject>(g, "_lock").activeSelf));
            Assert.Equal("mg_01", Field<Image>(games[0], "_icon").sprite.name);
            // The manager keeps its items in a dictionary by id, and its first mini game is the
            // one for "mg_01".
            Assert.Same(manager.UIMiniGameDict["mg_01"], manager.FirstMiniGame);
            Assert.Equal(new[] { 9 }, Enumerable.Range(0, 11).Where(i => marks[i].activeSelf));   // "Semua"
            // One frame lets the slider lay out its slots before its centre is clicked.
            Engine.Frame();

            Click(Centre(ui.MiniGameItemSlider));   // "Asma Allah": none of these games
            Assert.True(marks[0].activeSelf);
            Assert.DoesNotContain(games, g => g.gameObject.activeSelf);
            // Two steps back from category 0 wrap round in 11 items: 0 to 10, then 10 to 9, the
            // "Semua" category.
            Slide(ui.MiniGameItemSlider, "_prev");
            Slide(ui.MiniGameItemSlider, "_prev");
            Click(Centre(ui.MiniGameItemSlider));   // back to "Semua"
            Assert.All(games, g => Assert.True(g.gameObject.activeSelf));

            // Choosing a game loads its scene and fills GameData with the game, its configuration,
            // the scene to return to and its grinding progress.
            Click(games[0]);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Memory"));
            Assert.Same(memory, GameData.Instance.CurrentMiniGame);
            Assert.Same(configuration, GameData.Instance.LevelConfiguration);
            Assert.Equal(MainMenu, GameData.Instance.NextSceneLoaded);
            Assert.Equal("mg_01", GameData.Instance.CurrentMiniGameGrindingProgress.MongoId);
        }

        [Fact]
        public void LoopSlider_MovesLeftAndRight_OnlyTheCentreItemIsBigAndClickable()
        {
            GameObject root = Node("Root", null);
            // Three items and one action per item; an action runs only when its item is clicked
            // while at the centre.
            LoopItemSlider slider = Slider(root.transform, SliderItems(root.transform, 3));
            root.SetActive(true);
            var chosen = new List<int>();
            slider.Init(new UnityAction[] { () => chosen.Add(0), () => chosen.Add(1), () => chosen.Add(2) });
            // One frame lets the slider place its items and apply the viewer's scale.
            Engine.Frame();

            Assert.Equal("Item-0", Centre(slider).name);
            Assert.Equal(1f, Centre(slider).localScale.x, 2);
            Assert.True(Centre(slider).Find("Splash").gameObject.activeSelf);
            Assert.Equal(0.5f, slider.ViewSlots[0].localScale.x, 2);

            // Next moves from item 0 to item 1, and clicking the centre adds 1. Two steps back
            // then go 1 to 0 to 2, and clicking adds 2, so item 0 is never clicked.
            Slide(slider, "_next");
            Assert.Equal(1, slider.CurrentSelectedItem);
            Click(Centre(slider));
            Slide(slider, "_prev");
            Slide(slider, "_prev");
            Assert.Equal(2, slider.CurrentSelectedItem);   // wraps round
            Click(Centre(slider));
            Assert.Equal(new[] { 1, 2 }, chosen);
        }

        [Fact]
        public void SelectLevelAndSelectMiniGame_TurnTheScreen_AndGoBackToTheMainMenu()
        {
            RegisterAll();
            // The scene Back loads from the select mini-game screen, registered empty so the load
            // can be checked by name.
            SceneManager.RegisterScene("MainMenu2", () => { });
            GameObject fade = Node("Fade Screen", null);
            Wire(fade.AddComponent<FadeScreen>(), "_image", Image("Image", fade.transform));
            fade.SetActive(true);
            // The fade screen is kept across scene loads, so FadeScreen.Instance is still there
            // when the last checks read its alpha.
            Object.DontDestroyOnLoad(fade);
            GameObject go = Node("Select Level", null);
            SelectLevelManager level = go.AddComponent<SelectLevelManager>();
            // Portrait is set first, so the landscape check shows the manager turned the screen.
            // The level select needs one frame for this.
            Screen.orientation = ScreenOrientation.Portrait;
            go.SetActive(true);
            Engine.Frame();
            Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
            // Back from level select brings the main menu manager into the scene.
            level.Back();
            Assert.NotNull(Find<MainMenuManager>());

            go = Node("Select Mini Game", null);
            go.AddComponent<SelectMiniGameManager>();
            Screen.orientation = ScreenOrientation.Portrait;
            go.SetActive(true);
            // The mini-game select turns the screen on activation, with no frame passed.
            Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
            // One second lets the fade screen fade out fully.
            Engine.RunFor(1f);
            Assert.Equal(0f, Field<Image>(FadeScreen.Instance, "_image").color.a);   // faded out
            // Escape held for one frame makes the select screen cover the screen with the fade
            // before loading "MainMenu2".
            Input.PressKey(KeyCode.Escape);
            Engine.Frame();
            Input.ReleaseKey(KeyCode.Escape);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu2"));
            Assert.Equal(1f, Field<Image>(FadeScreen.Instance, "_image").color.a);   // covered before leaving
        }
    }
}
