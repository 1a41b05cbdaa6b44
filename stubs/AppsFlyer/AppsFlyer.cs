// Stand-in for the AppsFlyer SDK (an install-attribution service, not rebuilt): the calls are logged.
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { Debug.Log("AppsFlyer key set"); }
    public static void setIsDebug(bool shouldEnable) { }
    public static void setAppID(string appleAppId) { }
    public static void init(string devKey) { Debug.Log("AppsFlyer init"); }
    public static void loadConversionData(string callbackObject) { }
}
