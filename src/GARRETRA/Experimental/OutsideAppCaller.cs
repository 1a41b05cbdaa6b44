/*
 * Opens another Android app by package id through Unity's Java bridge, or opens its store page by
 * URL when the app cannot be launched.
 */
using UnityEngine;

namespace GARRETRA.Experimental {
    public class OutsideAppCaller : MonoBehaviour {

        /// <summary>
        /// Works only on Android through JNI. A thrown lookup and a null launch intent both lead to
        /// the store URL instead of startActivity.
        /// </summary>
        static void LaunchApp( string bundleId ) {
            //We use try catch, because we need to check activity if it is exist or not
            bool fail = false;

            AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
            AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>( "currentActivity" );

            AndroidJavaObject manager = currentActivity.Call<AndroidJavaObject>( "getPackageManager" );
            AndroidJavaObject javaObject = null;
            try {
                javaObject = manager.Call<AndroidJavaObject>( "getLaunchIntentForPackage", bundleId );
            } catch {
                fail = true;
            }

            Debug.LogError( $"[OutsideAppCaller] Is fail {fail}" );
            Debug.LogError( $"[OutsideAppCaller] Intent is null: {javaObject == null}" );
            if ( fail || javaObject == null )
                Application.OpenURL( $"https://play.google.com/store/apps/details?id={bundleId}" );
            else
                currentActivity.Call( "startActivity", javaObject );

            // Each Java object reference obtained here is released after use; the intent only when
            // one was returned.
            jc.Dispose();
            currentActivity.Dispose();
            manager.Dispose();
            if ( javaObject != null )
                javaObject.Dispose();
        }

        public static void LaunchStandaloneAR() {
            LaunchApp( "com.agatelevelup.garretra" );  
        }
    }

}
