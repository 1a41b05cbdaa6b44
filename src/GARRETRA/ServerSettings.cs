/*
 * Server endpoints for asset bundles, version checks, registration, login, token redemption and
 * published arcs. The two asset bundle entries are static fields built once, when the type loads,
 * from Application.version, so each app version reads its own folder. The rest are compile-time
 * constants.
 */
using System;
using UnityEngine;


namespace GARRETRA
{
    public class ServerSettings
    {
        public static string AssetBundleServerUrl = "http://203.0.113.10/akuanaksholeh/" + Application.version + "/AssetBundles/";
        public static string AssetBundleDictionary = "http://203.0.113.10/akuanaksholeh/" + Application.version + "/new_asset_bundle.csv";

        public const string Version = "http://203.0.113.10/akuanaksholeh/version_check.json";
        public const string RegisterURL = "http://portal.example/games/register";
        public const string userDataURL = "http://203.0.113.10/akuanaksholeh/services/index.php/api/login/";
        public const string RedeemTokenURL = "http://203.0.113.10/akuanaksholeh/services/index.php/api/redeem_token";
        public const string PublishedArcsURL = "http://203.0.113.10/akuanaksholeh/services/index.php/api/published_arcs";
    }
}
