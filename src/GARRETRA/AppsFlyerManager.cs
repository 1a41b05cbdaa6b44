/*
 * On Start, configures the AppsFlyer SDK with the dev key, debug flag and Android app id,
 * initializes it, and requests conversion data for the callback object named by
 * APPS_FLYER_CALLBACK_OBJECT.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using com.kleberswf.lib.core;

namespace GARRETRA
{
public class AppsFlyerManager : Singleton<AppsFlyerManager>{

    public bool isDebug;
    private const string DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";
    private const string ANDROID_APP_ID = "YOUR_ANDROID_APP_ID";
    private const string APPS_FLYER_CALLBACK_OBJECT = "AppsFlyerTrackerCallbacks";
    
	void Start () {
        AppsFlyer.setAppsFlyerKey (DEV_KEY);
        AppsFlyer.setIsDebug (isDebug);
        AppsFlyer.setAppID (ANDROID_APP_ID);
        AppsFlyer.init (DEV_KEY);
        AppsFlyer.loadConversionData(APPS_FLYER_CALLBACK_OBJECT);
	}
	
	void Update () {

	}
}
}
