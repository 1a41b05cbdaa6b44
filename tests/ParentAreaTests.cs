using System;
using System.Collections.Generic;
using System.Linq;
using GARRETRA.Experimental;
using GARRETRA.MiniGame;
using GARRETRA.Utility;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace GARRETRA.Tests
{
    /// <summary>Issue 5: the parent area, announcements, the play reminder, the account forms, the parental gate and the general popups.</summary>
    public class ParentAreaTests : EngineTest
    {
        #region Scene objects

        private static GameObject Node(string name, Transform parent, params Type[] components)
        {
            GameObject go = Make(name, parent);
            if (parent == null) go.SetActive(false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        private static T Wire<T>(T target, params object[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2) Engine.SetField(target, (string)fields[i], fields[i + 1]);
            return target;
        }

        private static Button Btn(string name, Transform parent) { return Node(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>(); }

        private static Text Txt(string name, Transform parent) { return Node(name, parent, typeof(Text)).GetComponent<Text>(); }

        private static GameObject Popup(string name) { return Node(name, null, typeof(Animator), typeof(PopupAnimator), typeof(AnimationEventBroadcaster)); }

        private static void Click(Component c) { EventSystem.Click(c.gameObject); }

        private static void Back() { HardButtonManager.Instance.PeekLastAction()(); }

        #endregion

        #region Server

        private readonly GameServer.Server _server = new GameServer.Server();

        public override void Dispose()
        {
            _server.Stop();
            RegisterBaseRequest.RegCode = string.Empty;
            AuthBaseRequest.ClearSession();
            base.Dispose();
        }

        /// <summary>The start's part: the server stand-in on a free port and PHPServerManager initialized against it.</summary>
        private void StartServer()
        {
            RegisterBaseRequest.RegCode = string.Empty;
            AuthBaseRequest.ClearSession();
            ServerSetting.Instance.serverUrl = ServerSetting.Instance.baseUrl = _server.Start();
            bool done = false;
            PHPServerManager.Instance.OnInitSuccess = () => done = true;
            PHPServerManager.Instance.Init();
            Assert.True(Engine.RunUntil(() => done));
        }

        #endregion

        [Fact]
        public void AccountForms_RefuseAnEmptyOrMalformedFieldAndSendAGoodOne()
        {
            StartServer();
            GameObject register = Popup("UI Register");
            InputField email = Node("Email", register.transform, typeof(InputField)).GetComponent<InputField>();
            InputField password = Node("Password", register.transform, typeof(InputField)).GetComponent<InputField>();
            Button send = Btn("Register", register.transform);
            UIRegister uiRegister = Wire(register.AddComponent<UIRegister>(), "_registerBtn", send, "_closeBtn", Btn("Close", register.transform),
                "_email", email, "_password", password, "_confirmPassword", Node("Confirm", register.transform, typeof(InputField)).GetComponent<InputField>());
            register.SetActive(true);
            uiRegister.Init();
            uiRegister.Open();
            // The login screen's part: the form's fields go to the account calls.
            uiRegister.SetRegisterBtnAction(() => AuthManager.Instance.RegisterEmail(uiRegister.Email, uiRegister.Password));
            var failures = new List<int>();
            bool registered = false;
            AuthManager.Instance.OnRegisterFailed = code => failures.Add(code);
            AuthManager.Instance.OnRegisterSuccess = () => registered = true;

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
            Assert.Equal(1, _server.Count("users"));

            GameObject forgot = Popup("UI Forgot Password");
            InputField forgotEmail = Node("Email", forgot.transform, typeof(InputField)).GetComponent<InputField>();
            Button confirm = Btn("Confirm", forgot.transform);
            UIForgotPassword uiForgot = Wire(forgot.AddComponent<UIForgotPassword>(), "_confirmButton", confirm, "_closeBtn", Btn("Close", forgot.transform), "_email", forgotEmail);
            forgot.SetActive(true);
            uiForgot.Init();
            uiForgot.Open();
            uiForgot.SetConfirmBtnAction(() => AuthManager.Instance.ResetPassword(uiForgot.Email));
            foreach (string address in new[] { "", "bapak@contoh.id", "ibu@contoh.id" })
            {
                forgotEmail.text = address;
                Click(confirm);
                Assert.True(Engine.RunUntil(() => AuthManager.Instance.IsServiceAvailable()));
            }
            Assert.Equal(1, _server.Count("password_resets"));
        }

        [Fact]
        public void ParentalGate_TakesTheFourDigitsReadOutInOrderAndAWrongOneFails()
        {
            GameObject go = Popup("UI Parental Gate");
            List<Button> dials = Enumerable.Range(0, 10).Select(i => Btn("Dial " + i, go.transform)).ToList();
            Text question = Txt("Question", go.transform), answer = Txt("Answer", go.transform);
            UIParentalGate gate = Wire(go.AddComponent<UIParentalGate>(), "_questionText", question, "_answerText", answer,
                "_answerInputField", Node("Input", go.transform, typeof(InputField)).GetComponent<InputField>(),
                "_closeButton", Btn("Close", go.transform), "DialButtons", dials);
            go.SetActive(true);
            bool correct = false;
            gate.OnCorrectAnswer = () => correct = true;
            gate.Init();
            gate.Open();

            string[] words = { "", "Satu", "Dua", "Tiga", "Empat", "Lima", "Enam", "Tujuh", "Delapan", "Sembilan" };
            Func<int[]> digits = () => question.text.Split(", ").Select(w => Array.IndexOf(words, w)).ToArray();
            int[] asked = digits();
            Assert.Equal(4, asked.Length);
            Assert.All(asked, d => Assert.InRange(d, 1, 9));

            Click(dials[asked[0] % 9 + 1]);
            Assert.Equal(asked[0] % 9 + 1 + "---", answer.text);
            foreach (int d in asked.Skip(1)) Click(dials[d]);
            Assert.False(correct);
            Assert.Equal("----", answer.text);

            foreach (int d in digits()) Click(dials[d]);
            Assert.True(correct);
            Engine.RunFor(0.5f);
            Assert.True(gate == null);
        }

        [Fact]
        public void GeneralPopups_ShowTheirMessageAndCloseByButtonOrBack()
        {
            Transform holder = Node("Holder", null).transform;
            holder.gameObject.SetActive(true);
            GameObject info = Popup("UI Info");
            Wire(info.AddComponent<UIInfo>(), "_message", Txt("Message", info.transform), "_closeBtn", Btn("Close", info.transform),
                "_anim", info.GetComponent<PopupAnimator>(), "_animationEvent", info.GetComponent<AnimationEventBroadcaster>());
            Engine.RegisterPrefab("UI/UI Info", info);
            GameObject meriah = Popup("UI Selamat Meriah");
            Wire(meriah.AddComponent<UISelamatMeriah>(), "_messageHolder", Txt("Message", meriah.transform), "_closeBtn", Btn("Close", meriah.transform));
            Engine.RegisterPrefab("UI/UI Selamat Meriah", meriah);

            bool closed = false;
            UIInfo shownInfo = UIUtility.ShowInfoPopup(holder, "Redeem Voucher berhasil", () => closed = true);
            Assert.Equal("Redeem Voucher berhasil", Engine.GetField<Text>(shownInfo, "_message").text);
            Click(Engine.GetField<Button>(shownInfo, "_closeBtn"));
            Assert.True(closed);
            UISelamatMeriah shownMeriah = UIUtility.ShowSelamatMeriahPopup(holder, "Hebat!");
            Back();
            Engine.RunFor(0.5f);
            Assert.True(shownInfo == null && shownMeriah == null);

            GameObject selamat = Popup("UI Selamat");
            Image icon = Node("Icon", selamat.transform, typeof(Image)).GetComponent<Image>();
            UISelamat uiSelamat = Wire(selamat.AddComponent<UISelamat>(), "_message", Txt("Message", selamat.transform), "_icon", icon,
                "_closeBtn", Btn("Close", selamat.transform));
            selamat.SetActive(true);
            Sprite star = Sprite.Blank("star");
            uiSelamat.Open(star, "Selamat!");
            Assert.Same(star, icon.sprite);

            GameObject energi = Popup("UI Energi Kebaikan");
            GameObject score = Node("Score", energi.transform, typeof(DefaultScoreView));
            Text scoreText = Txt("Score Text", score.transform), energiText = Txt("Text", energi.transform);
            Wire(score.GetComponent<DefaultScoreView>(), "_scoreText", scoreText);
            UIEnergiKebaikan uiEnergi = Wire(energi.AddComponent<UIEnergiKebaikan>(), "_energiKebaikanText", energiText,
                "_closeBtn", Btn("Close", energi.transform), "_score", score.GetComponent<DefaultScoreView>());
            energi.SetActive(true);
            uiEnergi.Open(5, 120);
            Assert.Equal("5 Energi Kebaikan!", energiText.text);
            Assert.Equal("120", scoreText.text);
            Back();
            Back();
            Assert.Null(HardButtonManager.Instance.PeekLastAction());
            Engine.RunFor(0.5f);
            Assert.True(uiSelamat == null && uiEnergi == null);

            GameObject confirmation = Node("Confirmation", null);
            Text confirmationText = Txt("Message", confirmation.transform);
            Wire(confirmation.AddComponent<ConfirmationPopup>(), "_messageText", confirmationText).SetMessage("Yakin?");
            Assert.Equal("Yakin?", confirmationText.text);
        }

        [Fact]
        public void GeneralPanels_ErrorMessageConnectionRetryAndExit()
        {
            GameObject error = Popup("UI Error Message");
            Text errorText = Txt("Message", error.transform);
            Wire(error.AddComponent<UIErrorMessage>(), "_messageHolder", errorText, "_closeBtn", Btn("Close", error.transform));
            error.SetActive(true);
            UIErrorMessage.Instance.Open("Kolom tidak boleh kosong");
            UIErrorMessage.Instance.Open("Koneksi terputus");
            Assert.Equal("Kolom tidak boleh kosong", errorText.text);
            Back();
            Assert.False(UIErrorMessage.Instance.IsOpen);

            GameObject connection = Node("Connection", null);
            GameObject panel = Node("Connection Panel", connection.transform);
            Button retry = Btn("Retry", panel.transform), close = Btn("Close", panel.transform);
            ConnectionManager connectionManager = Wire(connection.AddComponent<ConnectionManager>(), "_panel", panel, "_retryBtn", retry, "_closeBtn", close);
            connection.SetActive(true);
            Assert.False(panel.activeSelf);
            int retries = 0;
            connectionManager.OnRetry = () => { retries++; connectionManager.Open(); };
            connectionManager.Open();
            Assert.False(close.gameObject.activeSelf);
            Click(retry);
            Assert.Equal(1, retries);
            Assert.True(connectionManager.IsOpen && panel.activeSelf);
            connectionManager.Close();
            connectionManager.Open(true);
            Back();
            Assert.False(panel.activeSelf);

            GameObject exit = Node("Exit", null, typeof(Animator));
            Button yes = Btn("Yes", exit.transform), no = Btn("No", exit.transform);
            UIExit uiExit = Wire(exit.AddComponent<UIExit>(), "_panel", exit.GetComponent<Animator>(), "_message", Txt("Message", exit.transform),
                "_smallMessage", Txt("Small Message", exit.transform), "_confirmExitBtn", yes, "_cancelExitBtn", no);
            exit.SetActive(true);
            uiExit.InitView("Keluar?", "Sampai jumpa");
            uiExit.SetConfirmExitBtnAction(Application.Quit);
            uiExit.SetCancelExitBtnAction(uiExit.Close);
            uiExit.Open();
            Assert.True(exit.GetComponent<Animator>().GetBool("Open"));
            Click(no);
            Assert.False(uiExit.IsOpen || exit.GetComponent<Animator>().GetBool("Open"));
            uiExit.Open();
            Click(yes);
            Assert.True(Application.QuitRequested);
        }
    }
}
