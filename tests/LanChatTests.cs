/*
 * Exercises the LAN chat components end to end inside the test engine. Each test builds its scene
 * by hand, and MakeServer wires a ChatList (header, input, send button and four row prefabs) to a
 * ChatServer bound to a loopback port. Frames are then driven with Engine.RunUntil until network
 * traffic lands. Plain NetworkClient instances from Device act as other devices: each records a
 * "connected" entry and every chat text it receives, so list counts gate the waits. MakeServer
 * sets _list and _server, so it must run before Row or Device. The discovery test loads a second
 * engine in a collectible load context so one process can both send and hear a broadcast.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using Renvetra;
using Renvetra.Database.Model;
using Renvetra.Network;
using Renvetra.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace GARRETRA.Tests
{
    /// <summary>LAN chat (Renvetra): server, client, sender and list, discovery, the client tester.</summary>
    public class LanChatTests : EngineTest
    {
        private ChatList _list;
        private ChatServer _server;

        /// <summary>
        /// Binding to port 0 makes the OS pick an unused loopback port, which is read back from the
        /// listener's endpoint before the listener is stopped and the number returned.
        /// </summary>
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Creates a named object under parent and returns the component of type T added to it.
        /// </summary>
        private static T With<T>(string name, Transform parent) where T : Component
        {
            return Make(name, parent).AddComponent<T>();
        }

        /// <summary>The server scene: the chat list with its row prefabs, and the chat server on a free port.</summary>
        private void MakeServer(Action<GameObject> more = null)
        {
            GameObject ui = Make("ChatList");
            // The object stays inactive while its references are assigned, so it is activated only
            // once every field below is set.
            ui.SetActive(false);
            _list = ui.AddComponent<ChatList>();
            _list.HeaderText = With<Text>("Header", ui.transform);
            _list.HeaderTime = With<Text>("Time", ui.transform);
            _list.InputText = With<InputField>("Input", ui.transform);
            _list.SendButton = With<Button>("Send", ui.transform);
            _list.ListContent = Make("Content", ui.transform).transform;
            // The four templates are built in a fixed order (incoming, incoming follow-up,
            // outgoing, outgoing follow-up), and the prefab assignments below index rows in that
            // same order.
            var rows = new Transform[4];
            string[] names = { "Incoming", "IncomingEx", "Outgoing", "OutgoingEx" };
            for (int i = 0; i < 4; i++)
            {
                GameObject row = Make(names[i]);
                var layout = row.AddComponent<ChatRowLayout>();
                layout.TextLabel = With<TextMeshProUGUI>("Text", row.transform);
                layout.TimeLabel = With<TextMeshProUGUI>("Time", row.transform);
                // Each template is registered with the engine as a prefab; the list instantiates
                // these, which is why rows read back with a "(Clone)" suffix.
                rows[i] = Engine.RegisterPrefab("Rows/" + names[i], row).transform;
            }
            _list.IncomingPrefab = rows[0];
            _list.IncomingExPrefab = rows[1];
            _list.OutgoingPrefab = rows[2];
            _list.OutgoingExPrefab = rows[3];
            ui.SetActive(true);

            // The server is also built inactive, so BindPort, ChatList and anything the more
            // callback adds are in place before it activates; the single Frame afterwards lets it
            // start.
            GameObject go = Make("ChatServer", null, false);
            go.SetActive(false);
            _server = go.AddComponent<ChatServer>();
            _server.BindPort = FreePort();
            _server.ChatList = _list;
            // The callback lets a test add components such as ChatSender or Discovery to the
            // server object before activation.
            more?.Invoke(go);
            go.SetActive(true);
            Engine.Frame();
        }

        /// <summary>
        /// Formats the i-th row as "&lt;object name&gt;:&lt;row text&gt;", e.g.
        /// "Incoming(Clone):hello", so one string checks both the prefab chosen and the message
        /// shown.
        /// </summary>
        private string Row(int i)
        {
            Transform row = _list.ListContent.GetChild(i);
            return row.name + ":" + row.GetComponent<ChatRowLayout>().text;
        }

        /// <summary>Another device's client: counts its connects and keeps the chats it receives.</summary>
        private NetworkClient Device(List<string> heard)
        {
            // The Connect handler adds one "connected" entry, so a count of 1 means the link is
            // up; each later ChatMessage appends its Message text in arrival order.
            var client = new NetworkClient();
            client.RegisterHandler(MsgType.Connect, m => heard.Add("connected"));
            client.RegisterHandler(ChatMessage.Type, m => heard.Add(m.ReadMessage<ChatMessage>().Data.Message));
            client.Connect("127.0.0.1", _server.BindPort);
            return client;
        }

        [Fact]
        public void ChatServer_ListensShowsLoginAndChatsAndReachesEveryClient()
        {
            GameObject screen = Make("ServerStartScreen");
            screen.SetActive(false);
            var start = screen.AddComponent<ServerStartScreen>();
            start.IpText = With<Text>("Ip", screen.transform);
            start.OkButton = With<Button>("Ok", screen.transform);
            screen.SetActive(true);
            MakeServer();
            Assert.Equal("127.0.0.1", start.IpText.text);
            Assert.True(Logged($"Chat server is listening on 127.0.0.1 port {_server.BindPort}"));
            EventSystem.Click(start.OkButton.gameObject);
            Engine.Frame();
            // After Ok and one frame the screen compares equal to null, which is how Unity reports
            // a destroyed object.
            Assert.True(screen == null);

            var heardA = new List<string>();
            var heardB = new List<string>();
            NetworkClient a = Device(heardA), b = Device(heardB);
            User left = null;
            // OnLogOut is hooked before any disconnect so it captures the user removed when a
            // leaves below.
            _server.OnLogOut = u => left = u;
            // Each device has only its connect entry at this point.
            Assert.True(Engine.RunUntil(() => heardA.Count == 1 && heardB.Count == 1));

            // The UserMessage logs id 2 in under a name, which the header then shows; two chats in
            // a row from that user give an Incoming row followed by an IncomingEx row.
            a.Send(UserMessage.Type, new UserMessage(2, "Ann"));
            a.Send(ChatMessage.Type, new ChatMessage(2, "hello"));
            a.Send(ChatMessage.Type, new ChatMessage(2, "anyone?"));
            Assert.True(Engine.RunUntil(() => _list.ListContent.childCount == 2));
            Assert.Equal("Ann", _list.HeaderText.text);
            Assert.Equal("Incoming(Clone):hello", Row(0));
            Assert.Equal("IncomingEx(Clone):anyone?", Row(1));

            // Sending from the server reaches both devices (each list grows from 1 to 2) and adds
            // an Outgoing row to the local list.
            _server.Send("welcome");
            Assert.True(Engine.RunUntil(() => heardA.Count == 2 && heardB.Count == 2));
            Assert.Equal("welcome", heardA[1]);
            Assert.Equal("welcome", heardB[1]);
            Assert.Equal("Outgoing(Clone):welcome", Row(2));
            Assert.StartsWith("today at ", _list.HeaderTime.text);

            // Dropping the connection makes the server raise OnLogOut with the user that had
            // logged in over it.
            a.Disconnect();
            Assert.True(Engine.RunUntil(() => left != null));
            Assert.Equal("Ann", left.Name);
        }

        [Fact]
        public void ChatClient_ConnectsLogsInSendsAndReceives()
        {
            MakeServer();
            GameObject go = Make("ChatClient", null, false);
            go.SetActive(false);
            var client = go.AddComponent<ChatClient>();
            // The name is set before activation so the login sent on connect carries it.
            client.User.Name = "Budi";
            go.SetActive(true);
            Engine.Frame();

            User login = null;
            Chat atServer = null, atClient = null;
            _server.OnLogin = u => login = u;
            _server.OnChat = c => atServer = c;
            // Login is wired to OnConnect so the client logs in as soon as the connection is up;
            // the server then reports that user with Id 2.
            client.OnConnect = client.Login;
            client.OnChat = c => atClient = c;
            client.Connect("127.0.0.1", _server.BindPort);
            Assert.True(Engine.RunUntil(() => login != null));
            Assert.Equal("Budi", login.Name);
            Assert.Equal(2, login.Id);

            client.Send("hi");
            Assert.True(Engine.RunUntil(() => atServer != null));
            Assert.Equal("hi", atServer.Message);

            _server.Send("hello Budi");
            Assert.True(Engine.RunUntil(() => atClient != null));
            Assert.Equal("hello Budi", atClient.Message);
            // A chat sent by the server arrives with UserId 1, distinct from the logged-in
            // client's 2.
            Assert.Equal(1, atClient.UserId);
        }

        [Fact]
        public void ChatSenderAndChatList_InputSendsToEveryClientAndEmptyInputKeepsSendDisabled()
        {
            ChatSender sender = null;
            // ChatSender gets its own input and button on the server object, giving a second
            // sending path beside the ChatList controls.
            MakeServer(go =>
            {
                sender = go.AddComponent<ChatSender>();
                sender.InputText = With<InputField>("Input", null);
                sender.SendButton = With<Button>("Send", null);
            });
            var heardA = new List<string>();
            var heardB = new List<string>();
            Device(heardA);
            Device(heardB);
            Assert.True(Engine.RunUntil(() => heardA.Count == 1 && heardB.Count == 1));

            // The list's send button follows its input: enabled only while the text is non-empty.
            Assert.False(_list.SendButton.interactable);
            _list.InputText.text = "x";
            Assert.True(_list.SendButton.interactable);
            _list.InputText.text = "";
            Assert.False(_list.SendButton.interactable);
            // Clicking while disabled sends nothing, so the devices later hold only the two real
            // messages after "connected".
            EventSystem.Click(_list.SendButton.gameObject);
            _list.InputText.text = "from the list";
            EventSystem.Click(_list.SendButton.gameObject);
            // A send clears the input, which in turn disables the button again.
            Assert.Equal("", _list.InputText.text);
            Assert.False(_list.SendButton.interactable);

            sender.InputText.text = "from the sender";
            Assert.True(sender.SendButton.interactable);
            EventSystem.Click(sender.SendButton.gameObject);
            Assert.False(sender.SendButton.interactable);

            // Each device ends with three entries: its connect marker, then both messages in the
            // order they were sent.
            Assert.True(Engine.RunUntil(() => heardA.Count == 3 && heardB.Count == 3));
            Assert.Equal(new[] { "connected", "from the list", "from the sender" }, heardA);
            Assert.Equal(heardA, heardB);
            // Both sends appear in the one list, the second as the follow-up OutgoingEx row.
            Assert.Equal(2, _list.ListContent.childCount);
            Assert.Equal("Outgoing(Clone):from the list", Row(0));
            Assert.Equal("OutgoingEx(Clone):from the sender", Row(1));
        }

        /// <summary>A second app in this process (its own engine), as another device on the LAN would be.</summary>
        private class OtherApp : AssemblyLoadContext
        {
            /// <summary>
            /// Passing true makes the context collectible, which the discovery test's Unload relies
            /// on.
            /// </summary>
            public OtherApp() : base(true) { }

            /// <summary>
            /// Only the stubs and the game assembly are loaded afresh from the test output
            /// directory, so this context gets its own copies with separate static state; returning
            /// null leaves every other assembly to the default context, keeping framework types
            /// shared.
            /// </summary>
            protected override Assembly Load(AssemblyName name)
            {
                if (name.Name != "Stubs" && name.Name != "Assembly-CSharp") return null;
                return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
            }

            /// <summary>
            /// Loads the assembly into this context and gets the type by full name; the true
            /// argument throws if the type is absent.
            /// </summary>
            public Type Type(string assembly, string name) { return LoadFromAssemblyName(new AssemblyName(assembly)).GetType(name, true); }
        }

        [Fact]
        public void Discovery_TheChatServersBroadcastIsHeardByAListeningClient()
        {
            // Both Discovery instances use this port so the listening one hears the server's
            // broadcast.
            int broadcastPort = FreePort();
            Discovery server = null;
            MakeServer(go => (server = go.AddComponent<Discovery>()).BroadcastPort = broadcastPort);
            Assert.True(server.Running);

            var app = new OtherApp();
            Type engine = app.Type("Stubs", "UnityEngine.Engine");
            // A delegate to the other engine's static Frame lets the wait loop advance that engine
            // too.
            var frame = (Action)engine.GetMethod("Frame").CreateDelegate(typeof(Action));
            app.Type("Stubs", "UnityEngine.Debug").GetField("Echo").SetValue(null, false);
            try
            {
                // dynamic is needed because these objects' types come from the other context, not
                // the test's compile-time references.
                dynamic go = Activator.CreateInstance(app.Type("Stubs", "UnityEngine.GameObject"), "Client");
                go.SetActive(false);
                dynamic client = go.AddComponent(app.Type("Assembly-CSharp", "Renvetra.Network.Discovery"));
                // Only Discovery was added, yet a ChatServer is found on the object; it gets its
                // own free port so it does not clash with the first server.
                go.GetComponent(app.Type("Assembly-CSharp", "Renvetra.Network.ChatServer")).BindPort = FreePort();
                client.BroadcastPort = broadcastPort;
                // IsClient makes this Discovery listen for broadcasts rather than send them.
                client.IsClient = true;
                go.SetActive(true);
                Assert.True(client.Initialize());

                // Each time the condition is checked it runs one frame of the other engine, so
                // both engines progress until a broadcast is recorded.
                Assert.True(Engine.RunUntil(() => { frame(); return client.BroadcastsReceived.Count > 0; }));
                // Received broadcasts are keyed by sender address, and each carries the server's
                // chat port, from which a client learns where to connect.
                dynamic heard = client.BroadcastsReceived["127.0.0.1"];
                Assert.Equal("127.0.0.1", (string)heard.PacketAddress);
                Assert.Equal(_server.BindPort, (int)heard.Port);
                Assert.Equal("HELLO", (string)heard.Data);

                // Shutting the chat server down stops its broadcasts.
                UnityEngine.Object.Destroy(_server);
                Engine.Frame();
                Assert.False(server.Running);
            }
            finally
            {
                // In finally, so a failed assertion still resets the other engine and unloads its
                // context.
                engine.GetMethod("Reset").Invoke(null, null);
                app.Unload();
            }
        }

        [Fact]
        public void ClientTester_ConnectsAndSendsGeneratedMessages()
        {
            MakeServer();
            GameObject clientGo = Make("ChatClient", null, false);
            clientGo.AddComponent<ChatClient>();
            GameObject go = Make("ClientTester");
            go.SetActive(false);
            var tester = go.AddComponent<ClientTester>();
            tester.Blocker = Make("Blocker", go.transform);
            tester.Server = With<InputField>("Server", go.transform);
            tester.Name = With<InputField>("Name", go.transform);
            tester.ConnectButton = With<Button>("Connect", go.transform);
            tester.SpamButton = With<Button>("Spam", go.transform);
            tester.ChatText = With<Text>("Chat", go.transform);
            // _port is private, so it is set by reflection to the test server's port before
            // activation.
            Engine.SetField(tester, "_port", _server.BindPort);
            go.SetActive(true);
            Engine.Frame();

            tester.Server.text = "127.0.0.1";
            tester.Name.text = "Citra";
            EventSystem.Click(tester.ConnectButton.gameObject);
            // Right after the click the connect button is disabled; the wait ends once the blocker
            // is destroyed and the server's header shows the entered name.
            Assert.False(tester.ConnectButton.interactable);
            Assert.True(Engine.RunUntil(() => tester.Blocker == null && _list.HeaderText.text == "Citra"));

            EventSystem.Click(tester.SpamButton.gameObject);
            Assert.True(Engine.RunUntil(() => _list.ListContent.childCount == 1));
            string spam = _list.ListContent.GetChild(0).GetComponent<ChatRowLayout>().text;
            // The spam text is words joined by single spaces with a trailing space; it must hold 1
            // to 9 words, each taken from the generator's Words list.
            string[] words = spam.TrimEnd(' ').Split(' ');
            Assert.EndsWith(" ", spam);
            Assert.InRange(words.Length, 1, 9);
            Assert.All(words, w => Assert.Contains(w, go.GetComponent<RandomMessageGenerator>().Words));

            _server.Send("hi Citra");
            // The tester's chat log appends a line ending "]:<message>" plus a newline for each
            // chat received.
            Assert.True(Engine.RunUntil(() => tester.ChatText.text.EndsWith("]:hi Citra\n")));

            // Beside a ChatList the generator feeds it a chat at once, then one every 1 to 5 seconds.
            _list.gameObject.AddComponent<RandomMessageGenerator>();
            // One row already exists, the generator adds one at once and at least one more within
            // its 5 s maximum gap, so 5.1 s gives at least 3 rows.
            Engine.RunFor(5.1f);
            Assert.True(_list.ListContent.childCount >= 3);
        }
    }
}
