/*
 * On Awake, if GameData's ClearData flag is set, clears the loaded asset bundles through
 * AssetBundleManager and resets the flag, so the clear runs once per request.
 */
using com.kleberswf.lib.core;
using GARRETRA.AssetBundleSystem;
using UnityEngine;

namespace GARRETRA
{
    public class AllDataLoadingManager : BaseLoadingManager
    {
        private void Awake()
        {
            if (Singleton<GameData>.Instance.ClearData)
            {
                Singleton<AssetBundleManager>.Instance.ClearLoadedAssetBundles();
                Singleton<GameData>.Instance.ClearData = false;
            }
        }
    }
}
