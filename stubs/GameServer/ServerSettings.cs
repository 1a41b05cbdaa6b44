// Stand-in for the game's PHP server: its settings. The secrets and hash methods have the same defaults as the
// client's LansaRen.Core.Util.ServerSetting; each can be overridden by an environment variable.
using System;

namespace GameServer
{
    public class ServerSettings
    {
        public string AppSecret = Env("GARRETRA_APP_SECRET", "garretra-app-secret");
        public string AppHashMethod = Env("GARRETRA_APP_HASH_METHOD", "md5");
        public string RegHashMethod = Env("GARRETRA_REG_HASH_METHOD", "md5");
        public string AuthHashMethod = Env("GARRETRA_AUTH_HASH_METHOD", "md5");
        public string AuthEncryptIv = Env("GARRETRA_AUTH_ENCRYPT_IV", "garretra-auth-encrypt-iv-32bytes");

        /// <summary>The version the server answers on util/version; clients below it are refused (1002).</summary>
        public int ServerVersion = EnvInt("GARRETRA_SERVER_VERSION", 1);
        public int SessionSeconds = EnvInt("GARRETRA_SESSION_SECONDS", 7 * 24 * 3600);
        public int MaxDevicesPerUser = EnvInt("GARRETRA_MAX_DEVICES", 3);
        public int NextArcHours = EnvInt("GARRETRA_NEXT_ARC_HOURS", 24);
        public int TrophyEnergi = 1;
        public int LeaderboardPageSize = 10;
        /// <summary>A catalogue file to read instead of the built-in catalogue.json.</summary>
        public string CataloguePath = Env("GARRETRA_SERVER_CATALOGUE", null);

        private static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        private static int EnvInt(string name, int fallback)
        {
            int value;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : fallback;
        }
    }
}
