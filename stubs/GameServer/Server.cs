// Stand-in for the game's PHP server: the HTTP front (a small HTTP/1.1 loop on 127.0.0.1), the signed envelope
// of the LansaRen protocol, and the public methods through which a test sets what only a test may set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// The game server. A request is a POST of {"app_data":{...},"app_checksum":"..."}; app_data may hold
    /// "reg_data"/"reg_checksum" (registration layer) and reg_data may hold "auth_data"/"auth_checksum" (auth
    /// layer). The answer has the same layers, each signed with the key the client checks it with, and the
    /// answer fields (or "app_error_code"/"reg_error_code"/"auth_error_code") in the innermost one.
    /// </summary>
    public class Server
    {
        private enum Layer { App, Reg, Auth }

        private readonly object _lock = new object();
        private readonly Game _game;
        private TcpListener _listener;

        public ServerSettings Settings { get; private set; }

        /// <summary>The bound base URL, e.g. http://127.0.0.1:5080/ (null before Start).</summary>
        public string Url { get; private set; }

        public Server() : this(new ServerSettings())
        {
        }

        public Server(ServerSettings settings)
        {
            Settings = settings;
            _game = new Game(settings, Catalogue.Load(settings.CataloguePath));
        }

        /// <summary>Listens on 127.0.0.1 (port 0 picks a free one) and returns the base URL.</summary>
        public string Start(int port = 0)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/";
            _game.BaseUrl = Url;
            Task.Run(AcceptLoop);
            return Url;
        }

        public void Stop()
        {
            if (_listener != null)
            {
                _listener.Stop();
                _listener = null;
            }
        }

        #region Test API

        // State that only a test (or the operator) may set: nothing the client sends can reach these.
        public void SetServerVersion(int version) { lock (_lock) Settings.ServerVersion = version; }
        public void SetMaintenance(bool on) { lock (_lock) _game.Maintenance = on; }
        /// <summary>VIP flags by position: 0 all arcs, 1 all mini-games, 2 comics, 3 Islamic encyclopedia, 4 general encyclopedia.</summary>
        public void SetVip(string account, params bool[] flags) { lock (_lock) _game.SetVip(account, flags); }
        public void SetPremium(string account, bool premium) { lock (_lock) _game.FindAccount(account).Premium = premium; }
        /// <summary>When set, a shop purchase counts as paid; otherwise every purchase is refused as unpaid.</summary>
        public void SetPurchasesPaid(bool paid) { lock (_lock) _game.PurchasesPaid = paid; }
        public void SetCoins(string account, int coins) { lock (_lock) _game.FindAccount(account).Coin = coins; }
        public void AddVoucher(string code, int quota, params string[] seasonIds) { lock (_lock) _game.AddVoucher(code, quota, seasonIds); }
        /// <summary>Unlocks a season for an account, as a redeemed voucher does.</summary>
        public void UnlockSeason(string account, string seasonId) { lock (_lock) _game.UnlockSeason(_game.FindAccount(account), seasonId); }
        /// <summary>Marks an account's email as activated (the link in the activation mail).</summary>
        public void ActivateEmail(string email) { lock (_lock) _game.FindAccount(email).Activated = true; }
        /// <summary>Adds a child to an account (children are made on the parent's site) and returns its id.</summary>
        public string AddChild(string account, string name) { lock (_lock) return _game.AddChild(_game.FindAccount(account), name).Id; }
        /// <summary>The parent marks a child's real-life quest of an episode as done.</summary>
        public void CompleteRealLifeQuest(string childId, string arcId, string episodeId) { lock (_lock) _game.CompleteRealLifeQuest(childId, arcId, episodeId); }
        public string AddParentNews(string childId, int type, string title, string message) { lock (_lock) return _game.AddNews(_game.FindChild(childId), type, title, message).Id; }
        /// <summary>A few counters a test may look at: "users", "sessions", "devices", "vip_requests", "password_resets", "activation_mails".</summary>
        public int Count(string what) { lock (_lock) return _game.Count(what); }
        /// <summary>A man in the middle: when set, changes every answer after it was signed.</summary>
        public Func<string, string> AnswerFilter;

        #endregion

        #region HTTP

        private async Task AcceptLoop()
        {
            TcpListener listener = _listener;
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    string method, target, body;
                    if (!ReadRequest(stream, out method, out target, out body)) return;

                    string path = target.Split('?')[0].Trim('/');
                    string answer;
                    lock (_lock)
                    {
                        answer = method == "GET" ? _game.Get(path) : method == "POST" ? Process(path, body) : null;
                    }
                    Func<string, string> filter = AnswerFilter;
                    Write(stream, filter == null || answer == null ? answer : filter(answer));
                }
                catch (IOException)
                {
                }
                catch (SocketException)
                {
                }
            }
        }

        private static bool ReadRequest(Stream stream, out string method, out string target, out string body)
        {
            method = target = body = null;
            List<byte> head = new List<byte>();
            while (head.Count < 4 || head[head.Count - 4] != '\r' || head[head.Count - 3] != '\n' || head[head.Count - 2] != '\r' || head[head.Count - 1] != '\n')
            {
                int b = stream.ReadByte();
                if (b < 0) return false;
                head.Add((byte)b);
            }
            string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
            string[] requestLine = lines[0].Split(' ');
            if (requestLine.Length < 2) return false;
            method = requestLine[0];
            target = requestLine[1];

            int length = 0;
            foreach (string line in lines)
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && line.Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(line.Substring(colon + 1).Trim());
            }
            byte[] data = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = stream.Read(data, read, length - read);
                if (n <= 0) return false;
                read += n;
            }
            body = Encoding.UTF8.GetString(data);
            return true;
        }

        private static void Write(Stream stream, string answer)
        {
            byte[] content = Encoding.UTF8.GetBytes(answer ?? "not found");
            string head = (answer == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\n" +
                "Content-Type: " + (answer == null ? "text/plain" : "application/json") + "; charset=utf-8\r\n" +
                "Content-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }

        #endregion

        #region Envelope

        /// <summary>Checks the layers of one posted envelope, runs the path's handler and signs its answer.</summary>
        internal string Process(string path, string body)
        {
            Game.Route route;
            if (!_game.Routes.TryGetValue(path, out route)) return null;

            Call call = new Call();
            call.Path = path;
            string regKey = string.Empty;
            string sessionKey = string.Empty;
            bool encrypted = false;

            JSONObject request = new JSONObject(body);
            JSONObject app = request.GetField("app_data");
            if (app == null || app.type != JSONObject.Type.OBJECT) return Sign(Layer.App, Error(Layer.App, 2019), regKey, sessionKey, false);
            if (Crypto.Checksum(app.ToString(), Settings.AppSecret, Settings.AppHashMethod) != J.Str(request, "app_checksum"))
                return Sign(Layer.App, Error(Layer.App, 2006), regKey, sessionKey, false);
            if (_game.Maintenance) return Sign(Layer.App, Error(Layer.App, 9001), regKey, sessionKey, false);
            if (path != "util/version" && J.Int(app, "version", 0) < Settings.ServerVersion)
                return Sign(Layer.App, Error(Layer.App, 1002), regKey, sessionKey, false);

            call.App = call.Input = app;
            call.DeviceId = J.Str(app, "encrypted_device_id") ?? string.Empty;
            call.Platform = J.Str(app, "platform");

            JSONObject reg = app.GetField("reg_data");
            Layer layer = reg == null ? Layer.App : reg.HasField("auth_data") ? Layer.Auth : Layer.Reg;
            if ((int)layer < route.Level) return Sign(layer, Error(layer, 1001), regKey, sessionKey, false);

            if (layer >= Layer.Reg)
            {
                call.Device = _game.FindDevice(call.DeviceId);
                regKey = call.Device == null ? string.Empty : call.Device.RegCode;
                if (call.Device == null) return Sign(Layer.Reg, Error(Layer.Reg, 2002), regKey, sessionKey, false);
                if (Crypto.Checksum(reg.ToString(), regKey, Settings.RegHashMethod) != J.Str(app, "reg_checksum"))
                    return Sign(Layer.Reg, Error(Layer.Reg, 2006), regKey, sessionKey, false);
                call.Reg = call.Input = reg.type == JSONObject.Type.OBJECT ? reg : new JSONObject(JSONObject.Type.OBJECT);
            }

            if (layer == Layer.Auth)
            {
                JSONObject authNode = reg.GetField("auth_data");
                encrypted = authNode.type == JSONObject.Type.STRING;
                string authText = encrypted ? authNode.str : authNode.ToString();
                Session session = _game.FindSessionBySignature(authText, J.Str(reg, "auth_checksum"));
                if (session == null) return Sign(Layer.Auth, Error(Layer.Auth, 2018), regKey, sessionKey, encrypted);
                sessionKey = session.Id;
                if (session.Expires <= DateTime.UtcNow) return Sign(Layer.Auth, Error(Layer.Auth, 2004), regKey, sessionKey, encrypted);

                JSONObject auth = encrypted ? new JSONObject(Crypto.DecryptRJ256(session.Id, Settings.AuthEncryptIv, authText)) : authNode;
                if (auth.type != JSONObject.Type.OBJECT) return Sign(Layer.Auth, Error(Layer.Auth, 2020), regKey, sessionKey, encrypted);
                string requestId = J.Str(auth, "request_id");
                if (string.IsNullOrEmpty(requestId)) return Sign(Layer.Auth, Error(Layer.Auth, 2024), regKey, sessionKey, encrypted);
                if (!session.RequestIds.Add(requestId)) return Sign(Layer.Auth, Error(Layer.Auth, 2023), regKey, sessionKey, encrypted);

                call.Auth = call.Input = auth;
                call.Session = session;
                call.User = _game.Users[session.UserId];
            }

            JSONObject answer;
            try
            {
                answer = route.Handler(call);
            }
            catch (ApiError e)
            {
                answer = Error(layer, e.Code);
            }
            return Sign(layer, answer, regKey, sessionKey, encrypted);
        }

        private static JSONObject Error(Layer layer, int code)
        {
            return J.Obj(layer == Layer.App ? "app_error_code" : layer == Layer.Reg ? "reg_error_code" : "auth_error_code", code);
        }

        /// <summary>Wraps the innermost answer into its layers, signing each as the client checks it.</summary>
        private string Sign(Layer layer, JSONObject inner, string regKey, string sessionKey, bool encrypt)
        {
            JSONObject data = inner;
            if (layer == Layer.Auth)
            {
                string authText = inner.ToString();
                JSONObject authNode = encrypt ? J.Obj("x", Crypto.EncryptRJ256(sessionKey, Settings.AuthEncryptIv, authText) ?? string.Empty).GetField("x") : inner;
                data = J.Obj("auth_data", authNode,
                    "auth_checksum", Crypto.Checksum(encrypt ? authNode.str : authText, sessionKey, Settings.AuthHashMethod));
            }
            if (layer >= Layer.Reg)
            {
                data = J.Obj("reg_data", data, "reg_checksum", Crypto.Checksum(data.ToString(), regKey, Settings.RegHashMethod));
            }
            return J.Obj("app_data", data, "app_checksum", Crypto.Checksum(data.ToString(), Settings.AppSecret, Settings.AppHashMethod)).ToString();
        }

        #endregion
    }

    /// <summary>One checked request: its layers, the field source (Input, the innermost layer) and who sent it.</summary>
    internal class Call
    {
        public string Path;
        public JSONObject App;
        public JSONObject Reg;
        public JSONObject Auth;
        public JSONObject Input;
        public string DeviceId;
        public string Platform;
        public Device Device;
        public Session Session;
        public User User;
    }
}
