/*
 * Carries one bundle load request: id, URL, cache version, whether the bundle is unloaded on scene
 * change, and a completion callback, defaulting to unloading and no callback.
 */
using System;
using UnityEngine;

public class AssetBundleLoadingParams
{
    public string BundleId;
    public string Url;
    public int Version;

    public bool UnloadOnSceneChange;

    public System.Action Callback;

    public AssetBundleLoadingParams(string bundleId, string url, int version, bool unloadOnSceneChange = true, System.Action callback = null)
    {
        BundleId = bundleId;
        Url = url;
        Version = version;
        UnloadOnSceneChange = unloadOnSceneChange;
        Callback = callback;
    }
}
