/*
 * Asset loader over Resources: it is always done, and each GetAsset call loads from the stored
 * path, the typed overload passing the type through.
 */
using System;
using UnityEngine;

public class ResourcesAssetLoader : IAssetLoader
{
    private readonly string _assetPath;

    public bool IsDone
    {
        get { return true; }
    }

    public ResourcesAssetLoader(string assetPath)
    {
        this._assetPath = assetPath;
    }

    public UnityEngine.Object GetAsset()
    {
        return Resources.Load(_assetPath);
    }

    public UnityEngine.Object GetAsset(Type type)
    {
        return Resources.Load(_assetPath, type);
    }
}
