/*
 * Loads one asset from a bundle through AssetBundlesManager: the constructor starts a bundle load
 * kept across scene changes, IsDone turns true once the manager holds the bundle, and GetAsset
 * then loads the named asset and unloads the bundle with false so the asset stays usable.
 */
using System;
using UnityEngine;

public class BundleAssetLoader : IAssetLoader
{
    private string _assetId;

    private string _bundleId;

    public bool IsDone
    {
        get { return AssetBundlesManager.Instance.AssetBundleIsLoaded(_bundleId); }
    }

    public BundleAssetLoader(string bundleId, string assetUrl, int version, string assetId)
    {
        this._bundleId = bundleId;
        this._assetId = assetId;

        AssetBundlesManager.Instance.LoadBundle(bundleId, version, assetUrl, false);
    }

    public UnityEngine.Object GetAsset()
    {
        if (!IsDone)
        {
            return null;
        }

        var asset = AssetBundlesManager.Instance.GetAssetBundle(_bundleId).Load(_assetId);
        // After this unload IsDone is false again, so a second call returns null.
        AssetBundlesManager.Instance.UnloadBundle(_bundleId, false);
        return asset;
    }

    public UnityEngine.Object GetAsset(Type type)
    {
        if (!IsDone)
        {
            return null;
        }

        var asset = AssetBundlesManager.Instance.GetAssetBundle(_bundleId).Load(_assetId, type);
        AssetBundlesManager.Instance.UnloadBundle(_bundleId, false);
        return asset;
    }
}
