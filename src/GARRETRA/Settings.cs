/*
 * Global configuration: content and server base addresses, feature flags, and the width and memory
 * limits that set the startup resolution. These addresses contain a fixed version folder in their
 * paths, unlike the ServerSettings entries built from Application.version.
 */
namespace GARRETRA {
    public class Settings
    {
        //Asset Bundle Settings
        public static string AssetBundleUrl = "http://content.example/akuanaksholeh/1.1.3/AssetBundles/";
        public const string ServerUrl = "http://203.0.113.10/";
        public const string AssetBundleHostUrl = "http://203.0.113.10/";

        /// <summary>
        /// Starts false. SplashScreenManager.GetVersion overwrites it each time it runs, setting it
        /// true unless the parsed OS number is 21 or lower.
        /// </summary>
        public static bool ActiveDownloadBackgroundEpisode = false; 
        public static bool ActiveOneDayOneEpisode = false;

        //URL
        public const string GameId = "1";
        public const string Key = "YOUR_API_KEY";

        /// <summary>
        /// Berisi url yang mengarah ke settings.json yang di-update di server
        /// </summary>
        public const string AssetBundleBaseUrlFile = "http://content.example/GameServer/settings.json";
        public const string AssetBundleBaseUrlKey = "asset_bundle_url_android";

        public const string VersionUrl = "http://content.example/akuanaksholeh/version_check.json";

        public const string ComicIconBaseUrl = "http://content.example/akuanaksholeh/1.1.3/comics/";
        public const string ParentAppBaseUrl = "http://content.example/akuanaksholeh/1.1.3/parent-apps/";
        public const string PengumumanImageUrl = "http://content.example/akuanaksholeh/1.1.3/announcement-center/pengumuman.png";
        public const string HotPromoImageUrl = "http://content.example/akuanaksholeh/1.1.3/announcement-center/hot_promo.png";
        public const string PendampingAnakSholehImageUrl = "http://content.example/akuanaksholeh/1.1.3/announcement-center/pendamping_anak_sholeh.png";
        public const string UpdateImageUrl = "http://content.example/akuanaksholeh/1.1.3/announcement-center/update.png";

        //Target Resolution
        public const int TargetWidth = 1280;
        /// <summary>
        /// SplashScreenManager.SetResolution picks TargetWidth when system memory exceeds TargetRAM
        /// and this width otherwise, so exactly 1024 gives 800.
        /// </summary>
        public const int LowTargetWidth = 800;

        //Target RAM
        public const int TargetRAM = 1024;
    }
}
