/*
 * These tests run the parent-facing screens against the fixture's Server: they log in, load the
 * account, open the main menu scene and click the buttons the screens keep in private fields. Back
 * runs the last action HardButtonManager holds, in place of the device's back key. Many tests
 * check both what the screen shows and what the server recorded, using Answer to send a request
 * and wait for its result. The order of steps matters: LoadAccount needs a login first, and
 * OpenMainMenu registers the scenes and sets ChildIndex before it loads the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARRETRA.Experimental;
using GARRETRA.MiniGame;
using GARRETRA.Start;
using GARRETRA.StoryBook;
using GARRETRA.Utility;
using LansaRen.PHPServerConn.HttpRequest.User;
using LansaRen.PHPServerConn.Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GARRETRA.Start.Scenes;
using Object = UnityEngine.Object;

namespace GARRETRA.Tests
{
    /// <summary>The parent area, announcements, the play reminder, the account forms, the parental gate and the general popups.</summary>
    public class ParentAreaTests : ServerFixture
    {
        #region Scene objects

        /// <summary>
        /// Reads a private field by name through Engine, so the tests can reach buttons and texts
        /// the screens do not expose.
        /// </summary>
        private static T Field<T>(object target, string name) { return Engine.GetField<T>(target, name); }

        private static void Click(Component c) { EventSystem.Click(c.gameObject); }

        /// <summary>
        /// Calls the action HardButtonManager returns as its last one, which is what the back key
        /// would trigger.
        /// </summary>
        private static void Back() { HardButtonManager.Instance.PeekLastAction()(); }

        private static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

        /// <summary>
        /// An InputField node under the parent; within this class the name Input refers to this
        /// helper.
        /// </summary>
        private static InputField Input(string name, Transform parent) { return Node(name, parent, typeof(InputField)).GetComponent<InputField>(); }

        /// <summary>Puts a wired object into the scene under the parent and activates it.</summary>
        private static T Place<T>(T component, Transform parent) where T : Component
        {
            // Passing false keeps the local position and scale, and a null parent puts the object
            // at the scene root.
            component.transform.SetParent(parent, false);
            component.gameObject.SetActive(true);
            return component;
        }

        /// <summary>The account's parent and children, as PlayerDataManager's own user-data request builds them.</summary>
        private static void LoadAccount()
        {
            bool loaded = false;
            // The success callback is set before the request is sent so that a quick answer is not
            // missed.
            PlayerDataManager.Instance.OnLoadUserSuccess = () => loaded = true;
            Field<GetUserDataRequest>(PlayerDataManager.Instance, "_getUserData").SendRequest();
            // RunUntil reports whether the condition was met, so the test fails if the user data
            // never loads.
            Assert.True(Engine.RunUntil(() => loaded));
        }

        /// <summary>The start's main menu scene; the first child was chosen before. Runs until the menu shows.</summary>
        private static MainMenuManager OpenMainMenu()
        {
            RegisterAll();
            // ChildIndex 0 picks the first child in advance, so the menu opens without asking
            // which child is playing.
            PlayerPrefs.SetInt("ChildIndex", 0);
            SceneManager.LoadScene(MainMenu);
            // EnabledAction is used as the sign that the menu has finished loading and accepts
            // input.
            Assert.True(Engine.RunUntil(() => MainMenuManager.Instance.EnabledAction));
            return MainMenuManager.Instance;
        }

        private static UIParentApp OpenParentApp()
        {
            // This needs the main menu to be open, because the button belongs to its
            // ParentMenuManager.
            Click(Field<Button>(Find<ParentMenuManager>(), "_parentAppBtn"));
            return Find<UIParentApp>();
        }

        #endregion

        [Fact]
        public void LoginAndLogout_TheParentAppShowsTheAccount_LogoutEndsTheLoginForTheNextStart()
        {
            LogInWithAuthManager();
            LoadAccount();
            OpenMainMenu();
            // Back closes the announcements popup, and the half-second wait lets its close finish.
            Back();   // the announcements, open by themselves
            Engine.RunFor(0.5f);
            UIParentApp app = OpenParentApp();
            // The parent app shows the loaded account's name and email.
            Assert.Equal("Ibu", Field<Text>(app, "_childName").text);
            Assert.Equal("ibu@contoh.id", Field<Text>(app, "_email").text);
            // Only the first tab's content is shown at first, and clicking the third tab shows
            // only the third.
            Assert.Equal(new[] { true, false, false }, app.Tabs.Select(t => t.Content.activeSelf));
            Click(app.Tabs[2].TabButton);
            Assert.Equal(new[] { false, false, true }, app.Tabs.Select(t => t.Content.activeSelf));
            Assert.False(Field<Button>(app, "_IAPOneBtn").gameObject.activeSelf);

            // Each of these buttons opens a link, and Application.OpenedUrls records them in the
            // order they were clicked.
            foreach (string button in new[] { "_pengaduanEmailBtn", "_pengaduanWABtn", "_downloadPASBtn", "_infoPenjualanBtn" })
                Click(Field<Button>(app, button));
            Assert.Equal(new[] { "mailto:support@feedback.example", "https://api.whatsapp.com/send?phone=620000000000&text=",
                "https://play.google.com/store/apps/details?id=com.lansaren.sasdash", "http://store.example/" }, Application.OpenedUrls);
            // The installation guide opens a UIPopup and the announcements button opens the
            // announcement center; Back closes each one again.
            Click(Field<Button>(app, "_petunjukInstalasiBtn"));
            Assert.True(Find<UIPopup>().GetComponent<PopupAnimator>().IsOpen);
            Back();
            Click(Field<Button>(app, "_pengumumanBtn"));
            Assert.True(Find<UIAnnouncementCenterPopup>().GetComponent<PopupAnimator>().IsOpen);
            Back();

            LogOut(app);

            // The app is restarted and the login is not kept over the restart.
            Assert.Null(Restart());
            Assert.False(AuthManager.Instance.IsLoggedIn);
            int refused = 0;
            // With a wrong password the login fails, and 5 is the code the failure callback
            // receives.
            AuthManager.Instance.OnLoginFailed = code => refused = code;
            Run(() => AuthManager.Instance.LoginEmail("ibu@contoh.id", "salah"));
            Assert.Equal(5, refused);
        }

        /// <summary>Logout, Yes: the login data and the parent are cleared, and the main menu shows again, at the child picker.</summary>
        private static void LogOut(UIParentApp app)
        {
            Click(Field<Button>(app, "_logoutBtn"));
            Click(Field<Button>(Find<UIConfirm>(), "_yesBtn"));
            // LogoutMode is already set right after Yes, before the menu reloads.
            Assert.True(GameData.Instance.LogoutMode);
            Assert.True(Engine.RunUntil(() => Find<UISelectChild>() != null));
            // A different parent app instance, or none, shows that the menu scene was built again.
            Assert.NotSame(app, Find<UIParentApp>());
            Assert.False(PlayerPrefs.HasKey("ChildIndex"));
            Assert.False(AuthManager.Instance.IsLoggedIn);
            Assert.Equal(string.Empty, LoginManager.Instance.Email);
        }

        [Fact]
        public void Logout_SendsWhatTheSessionQueued_BeforeTheMainMenuShowsAgain()
        {
            LogInWithAuthManager();
            // A season is unlocked for the account on the server before the account is loaded.
            Server.UnlockSeason("ibu@contoh.id", "season_02");
            LoadAccount();
            OpenMainMenu();   // announces the season, and queues that it was read
            // Reading the announcement is queued but not sent yet, so the data is not in sync.
            Assert.False(PlayerDataManager.Instance.IsSync);
            Back();
            LogOut(OpenParentApp());
            // The logout sent the queued data before the menu came back.
            Assert.True(PlayerDataManager.Instance.IsSync);

            LogIn();   // the device code went with the logout
            // A fresh user-data request after logging in again lists no unlocked seasons for the
            // account.
            Assert.Empty(Answer<UserDataActionResult>(d => { var q = new GetUserDataRequest(); q.OnUserDataActionCompleted = d; q.SendRequest(); }).UserData.UnlockedSeasons);
        }

        [Fact]
        public void Voucher_EmptyIsRefused_UnknownOrFullIsRefused_OneTheServerHoldsUnlocksItsSeason()
        {
            LogIn();
            // HEMAT has a quota of 1 and PENUH a quota of 0, both for season_02.
            Server.AddVoucher("HEMAT", 1, "season_02");
            Server.AddVoucher("PENUH", 0, "season_02");
            MainMenuManager menu = OpenMainMenu();
            Click(Field<Button>(OpenParentApp(), "_inputVoucherBtn"));
            UIInputVoucher popup = Find<UIInputVoucher>();
            InputField voucher = Field<InputField>(popup, "_voucher");
            Text error = Field<Text>(UIErrorMessage.Instance, "_messageHolder");

            // Each row is an entry and the error it must produce: an empty field, a code the
            // server does not have, and a code whose quota is used up.
            foreach (string[] refused in new[] { new[] { "", "Kolom tidak boleh kosong" }, new[] { "SALAH", "Error : 1 Kode voucher tidak terdaftar" },
                new[] { "PENUH", "Error : 1 Maaf, quota kode voucher ini sudah habis" } })
            {
                voucher.text = refused[0];
                Click(Field<Button>(popup, "_submitBtn"));
                Assert.True(Engine.RunUntil(() => UIErrorMessage.Instance.IsOpen));
                Assert.Equal(refused[1], error.text);
                // A refused code leaves the menu enabled, and the error is closed before the next
                // entry is tried.
                Assert.True(menu.EnabledAction);
                UIErrorMessage.Instance.Close();
            }

            voucher.text = "HEMAT";
            Click(Field<Button>(popup, "_submitBtn"));
            // While the good code is being redeemed the menu takes no input; it takes input again
            // once the congratulation popup shows.
            Assert.False(menu.EnabledAction);
            Assert.True(Engine.RunUntil(() => Find<UISelamatMeriah>() != null));
            Assert.Equal("Selamat! Musim 2 sudah terbuka.", Field<Text>(Find<UISelamatMeriah>(), "_messageHolder").text);
            Assert.True(menu.EnabledAction);
            // After redeeming, the voucher popup is closed and the content download panel stays
            // closed.
            Assert.False(popup.GetComponent<PopupAnimator>().IsOpen);
            Assert.False(UIDownloadContent.Instance.IsOpen);
        }

        [Fact]
        public void ParentMessages_ShowOnTheBadge_TheInboxListsThemAndMarksThemRead_DetailDeletes_ANewOneShowsAgain()
        {
            // The first message is added on the server before the account loads.
            string childId = LogIn();
            Server.AddParentNews(childId, 0, "Semangat", "Semangat belajar, Nak!");
            LoadAccount();
            MainMenuManager menu = OpenMainMenu();
            ParentMessageManager messages = Find<ParentMessageManager>();
            RectTransform badge = Field<RectTransform>(messages, "_totalNewParentMessageHolder");
            // The inbox opened while the first fetch is still out drops its answer; once it closes, the fetches go on
            // and a message added meanwhile shows on the badge.
            Engine.Frame();
            // Right after the menu opens, the first fetch has not answered yet, so the badge is
            // still hidden.
            Assert.False(badge.gameObject.activeSelf);
            Click(Field<Button>(messages, "_parentMessageButton"));
            Engine.RunFor(0.5f);
            Server.AddParentNews(childId, 1, "Misi", "Misi khusus minggu ini");
            Back();
            Engine.RunFor(0.5f);
            Assert.True(Engine.RunUntil(() => badge.gameObject.activeSelf));
            // The badge counts both unread messages.
            Assert.Equal("2", badge.GetComponentInChildren<Text>().text);
            // Asks the server for the child's messages, so the tests can check what reading and
            // deleting changed there.
            Func<ParentNewsResult> serverNews = () => Answer<ParentNewsResult>(d => { var q = new GetParentNewsRequest(); q.OnCompleted = d; q.SendRequest(childId); });

            Click(Field<Button>(messages, "_parentMessageButton"));
            UIParentMessage inbox = Find<UIParentMessage>();
            UIParentMessageItem[] items = Field<RectTransform>(inbox, "_itemHolder").GetComponentsInChildren<UIParentMessageItem>();
            // Both messages are listed, the later one first.
            Assert.Equal(new[] { "Misi khusus minggu ini", "Semangat belajar, Nak!" }, items.Select(i => Field<Text>(i, "_message").text));
            // The inbox hides the main menu panel, and opening it clears the badge.
            Assert.False(Field<GameObject>(menu, "_mainMenuPanel").activeSelf);
            Assert.False(badge.gameObject.activeSelf);
            Engine.RunFor(0.5f);
            // Opening the inbox marked every message as read on the server.
            Assert.Equal(0, serverNews().TotalNewMessages);

            // items[1] is the earlier message, and its button opens the detail view.
            Click(Field<Button>(items[1], "_button"));
            Assert.True(Engine.RunUntil(() => Find<UIParentMessageDetail>() != null));
            UIParentMessageDetail detail = Find<UIParentMessageDetail>();
            Assert.Equal("Semangat belajar, Nak!", Field<Text>(detail, "_message").text);
            Click(Field<Button>(detail, "_deleteBtn"));
            Engine.RunFor(0.5f);
            // Deleting closes the detail view and removes the message's item from the inbox.
            Assert.True(detail == null && items[1] == null);
            // Only the other message is left on the server.
            Assert.Equal("Misi khusus minggu ini", serverNews().NewsList.Single().Message);

            // A new message added while the inbox is open shows on the badge once Back returns to
            // the menu.
            Server.AddParentNews(childId, 1, "Misi", "Misi baru");
            Back();
            Assert.True(Field<GameObject>(menu, "_mainMenuPanel").activeSelf);
            Assert.True(Engine.RunUntil(() => badge.gameObject.activeSelf));
            Assert.Equal("1", badge.GetComponentInChildren<Text>().text);
        }

        [Fact]
        public void Announcements_OpenByThemselvesWithTheTabsInOrder_NotAgainOnceDismissedForThatChild()
        {
            // Without a login, the menu opens and shows the announcements by itself.
            OpenMainMenu();
            UIAnnouncementCenterPopup popup = Find<UIAnnouncementCenterPopup>();
            Assert.True(popup.GetComponent<PopupAnimator>().IsOpen);
            Assert.Equal(new[] { "Pengumuman", "Al Battani", "Al Shifa" }, popup.TabButtons.Select(b => b.GetComponentInChildren<Text>().text));
            // Only the first tab's image is shown; choosing the third tab shows its image and
            // gives its button the tab on sprite.
            Assert.Equal(new[] { true, false, false }, popup.AnnouncementImages.Select(i => i.gameObject.activeSelf));
            Click(popup.TabButtons[2]);
            Assert.Equal(new[] { false, false, true }, popup.AnnouncementImages.Select(i => i.gameObject.activeSelf));
            Assert.Equal("tab on", popup.TabButtons[2].image.sprite.name);
            Toggle dontShow = Field<Toggle>(popup, "_tampilkanPopupAgainToggle");
            // The do-not-show toggle starts off and is ticked before Back closes the popup.
            Assert.False(dontShow.isOn);
            Click(dontShow);
            Back();

            // Loading the menu again for the same child does not open the announcements.
            SceneManager.LoadScene(MainMenu);
            Assert.True(Engine.RunUntil(() => MainMenuManager.Instance.EnabledAction));
            Assert.Null(Find<UIAnnouncementCenterPopup>());
        }

        [Fact]
        public void PlayReminder_ShowsAfterThePlayTime_PausesTheEpisode_ThenRemindsAgain()
        {
            RegisterAll();
            PlayReminder reminder = UIGeneral.Instance.Reminder;
            // The scene's settings: first reminder after 2 s of play, then every 1 s.
            Wire(reminder, "_firstDuration", 2f, "_secondReminder", 1f);
            reminder.CanOpenReminder = true;
            // The scene type is set to point-and-click before any play time runs.
            GameData.Instance.CurrentSceneType = SceneType.PointAndClick;
            // At 1.5 s there is no reminder yet, and at 2.5 s the 2 s first reminder has opened.
            Engine.RunFor(1.5f);
            Assert.Null(Find<UISelamat>());
            Engine.RunFor(1f);
            UISelamat popup = Find<UISelamat>();
            Assert.Equal("Kamu sudah terlalu lama bermain, istirahat dulu yuk!", Field<Text>(popup, "_message").text);
            // The reminder pauses the game by setting the time scale to 0, and closing it sets the
            // scale back to 1.
            Assert.Equal(0f, Time.timeScale);

            Click(Field<Button>(popup, "_closeBtn"));
            Assert.Equal(1f, Time.timeScale);
            // Half a second after closing, the popup is gone, and a second later the 1 s reminder
            // has opened again.
            Engine.RunFor(0.5f);
            Assert.Null(Find<UISelamat>());
            Engine.RunFor(1f);
            Assert.NotNull(Find<UISelamat>());
        }

        [Fact]
        public void AccountForms_RefuseAnEmptyOrMalformedFieldAndSendAGoodOne()
        {
            // The server manager is initialised first, and a null result is what the test expects.
            Assert.Null(InitServerManager());
            GameObject register = Popup("UI Register", null);
            InputField email = Input("Email", register.transform), password = Input("Password", register.transform);
            Button send = Button("Register", register.transform);
            // The form is placed at the scene root, and Init runs before Open.
            UIRegister uiRegister = Place(Wire(register.AddComponent<UIRegister>(), "_registerBtn", send, "_closeBtn", Button("Close", register.transform),
                "_email", email, "_password", password, "_confirmPassword", Input("Confirm", register.transform)), null);
            uiRegister.Init();
            uiRegister.Open();
            // The login screen's part: the form's fields go to the account calls.
            uiRegister.SetRegisterBtnAction(() => AuthManager.Instance.RegisterEmail(uiRegister.Email, uiRegister.Password));
            var failures = new List<int>();
            bool registered = false;
            AuthManager.Instance.OnRegisterFailed = code => failures.Add(code);
            AuthManager.Instance.OnRegisterSuccess = () => registered = true;

            // The three entries are an empty email, an email with no dot after its @, and an empty
            // password; each must add one failure code.
            foreach (string[] entry in new[] { new[] { "", "rahasia1" }, new[] { "ibu@contoh", "rahasia1" }, new[] { "ibu@contoh.id", "" } })
            {
                int before = failures.Count;
                email.text = entry[0];
                password.text = entry[1];
                Click(send);
                Assert.True(Engine.RunUntil(() => failures.Count > before));
            }
            email.text = "ibu@contoh.id";
            password.text = "rahasia1";
            Click(send);
            Assert.True(Engine.RunUntil(() => registered));
            // The good entry registered exactly one user on the server.
            Assert.Equal(1, Server.Count("users"));

            GameObject forgot = Popup("UI Forgot Password", null);
            InputField forgotEmail = Input("Email", forgot.transform);
            Button confirm = Button("Confirm", forgot.transform);
            UIForgotPassword uiForgot = Place(Wire(forgot.AddComponent<UIForgotPassword>(), "_confirmButton", confirm, "_closeBtn", Button("Close", forgot.transform),
                "_email", forgotEmail), null);
            uiForgot.Init();
            uiForgot.Open();
            uiForgot.SetConfirmBtnAction(() => AuthManager.Instance.ResetPassword(uiForgot.Email));
            // An empty address, an address with no account, and the registered one; each waits
            // until the auth service is free again.
            foreach (string address in new[] { "", "bapak@contoh.id", "ibu@contoh.id" })
            {
                forgotEmail.text = address;
                Click(confirm);
                Assert.True(Engine.RunUntil(() => AuthManager.Instance.IsServiceAvailable()));
            }
            // Only the registered address led to a password reset on the server.
            Assert.Equal(1, Server.Count("password_resets"));
        }

        [Fact]
        public void ParentalGate_TakesTheFourDigitsReadOutInOrderAndAWrongOneFails()
        {
            RegisterAll();
            UIParentalGate gate = MainMenuManager.ShowParentalGate(Make("Holder").transform);
            bool correct = false;
            gate.OnCorrectAnswer = () => correct = true;
            // DialButtons is indexed by digit, so dials[0] is the 0 key and dials[d] is digit d.
            List<Button> dials = Field<List<Button>>(gate, "DialButtons");
            Text question = Field<Text>(gate, "_questionText"), answer = Field<Text>(gate, "_answerText");
            // Each word's index is the digit it reads out; index 0 is empty because no asked digit
            // is 0.
            string[] words = { "", "Satu", "Dua", "Tiga", "Empat", "Lima", "Enam", "Tujuh", "Delapan", "Sembilan" };
            // Splits the question at ", " and turns each word into its digit; a word not in the
            // list gives -1.
            Func<int[]> digits = () => question.text.Split(", ").Select(w => Array.IndexOf(words, w)).ToArray();
            int[] asked = digits();
            Assert.Equal(4, asked.Length);
            Assert.All(asked, d => Assert.InRange(d, 1, 9));

            // The digit after the first asked one, wrapping from 9 to 1, so it never matches; for
            // 3 it presses 4, and for 9 it presses 1.
            Click(dials[asked[0] % 9 + 1]);
            Assert.Equal(asked[0] % 9 + 1 + "---", answer.text);
            foreach (int d in asked.Skip(1)) Click(dials[d]);
            Assert.False(correct);
            // After four presses with one wrong digit, the answer is not accepted and the entry
            // resets to four dashes.
            Assert.Equal("----", answer.text);

            // A wrong press taken back with the 0 key is forgotten: the four digits read out then pass.
            int[] next = digits();
            Click(dials[next[0] % 9 + 1]);
            // The 0 key takes back the wrong press, so the four digits pressed next are the only
            // entry.
            Click(dials[0]);
            Assert.Equal("----", answer.text);
            foreach (int d in next) Click(dials[d]);
            Assert.True(correct);
            Engine.RunFor(0.5f);
            // After a correct answer the gate is gone within half a second.
            Assert.True(gate == null);
        }

        [Fact]
        public void GeneralPopups_ShowTheirMessageAndCloseByButtonOrBack()
        {
            RegisterAll();
            UIGeneral general = UIGeneral.Instance;
            Transform holder = Make("Holder").transform;
            bool closed = false;
            // The info popup shows its message and calls the given action when its close button is
            // clicked.
            UIInfo info = UIUtility.ShowInfoPopup(holder, "Redeem Voucher berhasil", () => closed = true);
            Assert.Equal("Redeem Voucher berhasil", Field<Text>(info, "_message").text);
            Click(Field<Button>(info, "_closeBtn"));
            Assert.True(closed);
            UISelamatMeriah meriah = UIUtility.ShowSelamatMeriahPopup(holder, "Hebat!");
            // Back closes the congratulation popup, and after half a second both popups are
            // destroyed.
            Back();
            Engine.RunFor(0.5f);
            Assert.True(info == null && meriah == null);

            GameObject selamat = Popup("UI Selamat", null);
            Image icon = Node("Icon", selamat.transform, typeof(Image)).GetComponent<Image>();
            // The popup is placed under the holder and opened with a sprite that then shows on its
            // icon.
            UISelamat uiSelamat = Place(Wire(selamat.AddComponent<UISelamat>(), "_message", Text("Message", selamat.transform), "_icon", icon,
                "_closeBtn", Button("Close", selamat.transform)), holder);
            Sprite star = Sprite.Blank("star");
            uiSelamat.Open(star, "Selamat!");
            Assert.Same(star, icon.sprite);

            // Five points and a score of 120 show in the popup's texts.
            general.OpenEnergiKebaikan(5, 120, null);
            UIEnergiKebaikan energi = Find<UIEnergiKebaikan>();
            Assert.Equal("5 Energi Kebaikan!", Field<Text>(energi, "_energiKebaikanText").text);
            Assert.Equal("120", Field<Text>(Field<DefaultScoreView>(energi, "_score"), "_scoreText").text);
            // Two Backs close the energy popup and then the congratulation popup, leaving no back
            // action.
            Back();
            Back();
            Assert.Null(HardButtonManager.Instance.PeekLastAction());
            Engine.RunFor(0.5f);
            Assert.True(uiSelamat == null && energi == null);

            GameObject confirmation = Node("Confirmation", null);
            Text confirmationText = Text("Message", confirmation.transform);
            // SetMessage writes the text into the wired message field.
            Wire(confirmation.AddComponent<ConfirmationPopup>(), "_messageText", confirmationText).SetMessage("Yakin?");
            Assert.Equal("Yakin?", confirmationText.text);
        }

        [Fact]
        public void GeneralPanels_SettingsKeptInPlayerPrefs_ErrorMessage_ConnectionRetry_Exit()
        {
            RegisterAll();
            UIGeneral general = UIGeneral.Instance;
            // AutoDialog starts on, so the first click turns it off and the second turns it back
            // on; PlayerPrefs stores 0 or 1 each time.
            foreach (bool on in new[] { false, true })
            {
                general.OpenSettingPanel(GameData.Instance.AutoDialog);
                Click(Field<Toggle>(Find<UISetting>(), "_autoDialogToggle"));
                Assert.Equal(on, GameData.Instance.AutoDialog);
                Assert.Equal(on ? 1 : 0, PlayerPrefs.GetInt("AutoDialog", -1));
                Back();
                Engine.RunFor(0.5f);
            }
            // After PlayerPrefs reloads, the flag is cleared in memory, and Touch restores it from
            // the stored 1.
            PlayerPrefs.Reload();
            GameData.Instance.AutoDialog = false;
            general.Touch();
            Assert.True(GameData.Instance.AutoDialog);

            GameObject error = Popup("UI Error Message", null);
            Text errorText = Text("Message", error.transform);
            Place(Wire(error.AddComponent<UIErrorMessage>(), "_messageHolder", errorText, "_closeBtn", Button("Close", error.transform)), null);
            // A second Open while the error is showing keeps the first message.
            UIErrorMessage.Instance.Open("Kolom tidak boleh kosong");
            UIErrorMessage.Instance.Open("Koneksi terputus");
            Assert.Equal("Kolom tidak boleh kosong", errorText.text);
            Back();
            Assert.False(UIErrorMessage.Instance.IsOpen);

            ConnectionManager connection = general.Connection;
            GameObject panel = Field<GameObject>(connection, "_panel");
            Assert.False(panel.activeSelf);
            int retries = 0;
            // The retry action counts and reopens the panel, so after the click the panel is open
            // again.
            connection.OnRetry = () => { retries++; connection.Open(); };
            connection.Open();
            // A plain Open hides the close button.
            Assert.False(Field<Button>(connection, "_closeBtn").gameObject.activeSelf);
            Click(Field<Button>(connection, "_retryBtn"));
            Assert.Equal(1, retries);
            Assert.True(connection.IsOpen && panel.activeSelf);
            connection.Close();
            // Open(true) is used here so that Back can close the panel.
            connection.Open(true);
            Back();
            Assert.False(panel.activeSelf);

            UIExit exit = general.Exit;
            // Confirm quits the application and cancel only closes the exit panel.
            exit.InitView("Keluar?", "Sampai jumpa");
            exit.SetConfirmExitBtnAction(Application.Quit);
            exit.SetCancelExitBtnAction(exit.Close);
            exit.Open();
            // The Open animator flag follows the panel: set when it opens, cleared when cancel
            // closes it.
            Assert.True(exit.GetComponent<Animator>().GetBool("Open"));
            Click(Field<Button>(exit, "_cancelExitBtn"));
            Assert.False(exit.IsOpen || exit.GetComponent<Animator>().GetBool("Open"));
            exit.Open();
            Click(Field<Button>(exit, "_confirmExitBtn"));
            // Confirming exit asked the application to quit.
            Assert.True(Application.QuitRequested);
        }
    }
}
