using System;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.HttpRequest.Auth;
using LansaRen.PHPServerConn.HttpRequest.User;
using LansaRen.PHPServerConn.Manager;
using UnityEngine;
using Xunit;

namespace GARRETRA.Tests
{
    /// <summary>Base of the tests that talk to the game server: the stand-in runs in-process on a free loopback port.</summary>
    public abstract class ServerFixture : EngineTest
    {
        protected GameServer.Server Server = new GameServer.Server();

        protected ServerFixture()
        {
            RegisterBaseRequest.RegCode = string.Empty;
            AuthBaseRequest.ClearSession();
            Server.Start();
            PointAtServer();
        }

        public override void Dispose()
        {
            Server.Stop();
            RegisterBaseRequest.RegCode = string.Empty;
            AuthBaseRequest.ClearSession();
            base.Dispose();
        }

        protected void PointAtServer()
        {
            ServerSetting.Instance.serverUrl = ServerSetting.Instance.baseUrl = Server.Url;
        }

        /// <summary>Sends a request (the action wires the callback and sends) and runs frames until it answers.</summary>
        protected static T Answer<T>(Action<Action<T>> send) where T : class
        {
            T result = null;
            send(r => result = r);
            Assert.True(Engine.RunUntil(() => result != null), "no answer");
            return result;
        }

        /// <summary>The start's part: PHPServerManager.Init (version, device, auth init); null on success, else "error code".</summary>
        protected static string InitServerManager()
        {
            string failure = null;
            bool done = false;
            PHPServerManager manager = PHPServerManager.Instance;
            manager.OnInitSuccess = () => done = true;
            manager.OnInitFailed = (error, code) => { failure = error + " " + code; done = true; };
            manager.Init();
            Assert.True(Engine.RunUntil(() => done), "no init");
            return failure;
        }

        /// <summary>The app closes and starts again: objects gone, saved prefs read anew, the manager inits.</summary>
        protected string Restart()
        {
            Engine.Reset();
            AuthBaseRequest.ClearSession();
            PlayerPrefs.Reload();
            PointAtServer();
            return InitServerManager();
        }

        /// <summary>Calls the AuthManager and runs frames until it is no longer busy.</summary>
        protected static void Run(Action call)
        {
            call();
            Assert.True(Engine.RunUntil(() => !Engine.GetField<bool>(AuthManager.Instance, "_isBusy")), "AuthManager stays busy");
        }

        /// <summary>The start's server init, then an account registered and logged in through the AuthManager.</summary>
        protected static void LogInWithAuthManager(string email = "ibu@contoh.id")
        {
            Assert.Null(InitServerManager());
            Run(() => AuthManager.Instance.RegisterEmail(email, "rahasia1", "Ibu"));
            Run(() => AuthManager.Instance.LoginEmail(email, "rahasia1"));
            Assert.True(AuthManager.Instance.IsLoggedIn);
        }

        /// <summary>A registered device and an account logged in through the request classes; returns its first child's id.</summary>
        protected string LogIn(string email = "ibu@contoh.id")
        {
            Assert.True(Answer<RegisterDeviceActionResult>(d => { var q = new RegisterDeviceRequest(); q.OnRegDeviceRequestComplete = d; q.SendRequest(); }).IsSuccess);
            Answer<LansaRen.Core.Base.BaseActionResult>(d => { var q = new RegisterUserRequest(); q.OnRegUserRequestComplete = d; q.SendRequest(email, "rahasia1", "Ibu"); });
            Assert.True(Answer<LoginActionResult>(d => { var q = new LoginRequest(); q.OnLoginRequestComplete = d; q.SendRequestEmail(email, "rahasia1"); }).IsSuccess);
            return Answer<UserDataActionResult>(d => { var q = new GetUserDataRequest(); q.OnUserDataActionCompleted = d; q.SendRequest(); }).UserData.Childs[0].Id;
        }
    }
}
