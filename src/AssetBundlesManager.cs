using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple manager for loading asset bundles and
/// controls asset bundles lifetime relative to specific scenes.
/// <para>Loads asset bundles from cache if possible.</para>
/// </summary>
public class AssetBundlesManager : AdvancedBehaviour
{
    /// <summary>
    /// Timeout loads for one loader. We suppose that it can take
    /// no more than 1 second to load asset bundle from cache,
    /// in this case &lt;=1 byte cache is good for us on just one loader
    /// because asset bundles are loading one by one. This finger trick sometimes acts on android
    /// </summary>
    private const float LoadFromCashTimeoutForOneLoader = 1;

    /// <summary>
    /// Tracks one download. It holds the start time for the timeout and whether it was restarted.
    /// After a restart, it also keeps the first attempt as BackLoader.
    /// </summary>
    private class BundleLoader
    {
        public float StartTime;
        public WWW Loader;
        public bool IsRestarted;
        public System.Action Callback;
        public WWW BackLoader;

        public BundleLoader(WWW loader, bool isRestarted = false, System.Action callback = null)
        {
            StartTime = Time.realtimeSinceStartup;
            Loader = loader;
            IsRestarted = isRestarted;
            Callback = callback;
        }
    }

    private static AssetBundlesManager _instance;

    private readonly Dictionary<string, BundleLoader> _bundleLoaders = new Dictionary<string, BundleLoader>();
    private readonly Dictionary<string, AssetBundle> _assetsBundles = new Dictionary<string, AssetBundle>();

    private readonly List<string> _unloadableBundleIds = new List<string>();

    public static AssetBundlesManager Instance
    {
        get
        {
            // Created on first access; Awake keeps it across scene loads.
            if (_instance == null)
            {
                GameObject gameobj = new GameObject("AssetBundlesManager");
                gameobj.AddComponent<AssetBundlesManager>();
                _instance = gameobj.GetComponent<AssetBundlesManager>();
            }
            return _instance;
        }
    }

    #region Unity methods

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    private void Update()
    {
        ProcessBundleLoadersFinish();
    }

    private void ProcessBundleLoadersFinish()
    {
        if (_bundleLoaders.Count == 0)
        {
            return;
        }

        // Keys are collected here and removed after the loop, because the dictionary cannot change
        // while it is being enumerated.
        var finishedBundleIds = new List<string>();
        var restartedBundleIds = new List<string>();
        // The timeout grows with the number of active loaders, since they load one at a time; e.g.
        // with 3 loaders, each gets 3 s from its start.
        var totalLoadersCount = _bundleLoaders.Count;
        // A first attempt is restarted once on an error or a timeout; a restarted loader that fails
        // finishes without a bundle.
        foreach (var bundleId in _bundleLoaders.Keys)
        {
            //Timeout for fast loading from cash. If it costs any time to load bytes from
            //drive then load more adequate
            if ((_bundleLoaders[bundleId].Loader.error != null
                ||
                Time.realtimeSinceStartup - _bundleLoaders[bundleId].StartTime >=
                 totalLoadersCount*LoadFromCashTimeoutForOneLoader)
                 && !_bundleLoaders[bundleId].IsRestarted)
            {
                Debug.LogWarning("Error on loading bundle: " + bundleId +
                                 " error: " + _bundleLoaders[bundleId].Loader.error +
                                 " Try to restart downloading");

                restartedBundleIds.Add(bundleId);
                continue;
            }

            if (!_bundleLoaders[bundleId].Loader.isDone) continue;

            if (_bundleLoaders[bundleId].Loader.error == null)
            {
                // The restarted download is preferred. The first attempt is the fallback when the
                // new one yields no bundle.
                if (_bundleLoaders[bundleId].Loader.assetBundle != null)
                {
                    _assetsBundles.Add(bundleId, _bundleLoaders[bundleId].Loader.assetBundle);
                }
                else if (_bundleLoaders[bundleId].BackLoader != null && _bundleLoaders[bundleId].BackLoader.assetBundle != null)
                {
                    _assetsBundles.Add(bundleId, _bundleLoaders[bundleId].BackLoader.assetBundle);
                }
            }

            // Finished loaders are dropped, and their callback still runs, even when no bundle was
            // obtained.
            finishedBundleIds.Add(bundleId);
        }

        foreach (var bundleId in restartedBundleIds)
        {
            // The old attempt is kept so its bundle can still serve as a fallback once the new
            // download completes.
            var backLoader = _bundleLoaders[bundleId].Loader;
            var url = _bundleLoaders[bundleId].Loader.url;
            var callBack = _bundleLoaders[bundleId].Callback;
            _bundleLoaders.Remove(bundleId);
            // The restart uses a plain WWW download of the same url, bypassing the version cache.
            _bundleLoaders[bundleId] = new BundleLoader(new WWW(url), true, callBack);
            _bundleLoaders[bundleId].BackLoader = backLoader;
        }

        foreach (var bundleId in finishedBundleIds)
        {
            // The callback is read before removal and invoked afterwards. At that point the bundle
            // counts as loaded and no longer loading.
            var callBack = _bundleLoaders[bundleId].Callback;
            _bundleLoaders[bundleId].Loader.Dispose();
            if (_bundleLoaders[bundleId].BackLoader != null) _bundleLoaders[bundleId].BackLoader.Dispose();
            _bundleLoaders.Remove(bundleId);
            if (callBack != null)
            {
                callBack.Invoke();
            }
        }
    }

    #endregion

    /// <summary>
    /// After call it is necessary to reload all bundles.
    /// Usually it is acceptable only when calling with parameter false
    /// </summary>
    /// <param name="unloadAllResources">"on"/"off" flag :)</param>
    public void UnloadAllBundles(bool unloadAllResources = true)
    {
        if (_assetsBundles.Count == 0)
        {
            return;
        }

        var removalList = new List<string>();
        foreach (var bundleName in _assetsBundles.Keys)
        {
            string bundle = bundleName;
            // Bundles requested with UnloadOnSceneChange false stay loaded.
            if (_unloadableBundleIds.Exists(s => s == bundle))
            {
                continue;
            }

            // Unload(true) also destroys objects already loaded from the bundle; false leaves them
            // in memory.
            _assetsBundles[bundle].Unload(unloadAllResources);
            removalList.Add(bundle);
        }

        foreach (var bundleName in removalList)
        {
            _assetsBundles.Remove(bundleName);
        }
    }

    /// <summary>
    /// Unloads asset bundle. Asset bundle must be loaded before.
    /// </summary>
    /// <param name="bundleName">bundle id</param>
    /// <param name="unloadAllResources">"on"/"off" flag</param>
    public void UnloadBundle(string bundleName, bool unloadAllResources = true)
    {
        // Names that are not loaded are ignored.
        if (!AssetBundleIsLoaded(bundleName))
        {
            return;
        }

        _assetsBundles[bundleName].Unload(unloadAllResources);
        _assetsBundles.Remove(bundleName);
    }

    /// <returns>Is asset bundle is loaded or not</returns>
    public bool AssetBundleIsLoaded(string bundleName)
    {
        return _assetsBundles.ContainsKey(bundleName);
    }

    /// <returns>Is asset bundle is currently loading or not</returns>
    public bool AssetBundleIsLoading(string bundleName)
    {
        return _bundleLoaders.ContainsKey(bundleName);
    }

    public AssetBundle GetAssetBundle(string bundleName)
    {
        return !AssetBundleIsLoaded(bundleName) ? null : _assetsBundles[bundleName];
    }

    /// <summary>
    /// For cases when creation of <see cref="AssetBundle"/> is distributed in time
    /// and you want to handle it in <c>AssetBundlesManager.Instance</c>
    /// </summary>
    public void RegisterAssetBundle(string bundleName, AssetBundle bundle, bool unloadOnSceneChange = true)
    {
        // As in LoadBundle, the keep flag is recorded even when the name is already registered.
        if (!unloadOnSceneChange && !_unloadableBundleIds.Exists(s => s == bundleName))
        {
            _unloadableBundleIds.Add(bundleName);
        }

        // A name that is already registered keeps its first bundle.
        if (AssetBundleIsLoaded(bundleName))
        {
            return;
        }

        _assetsBundles.Add(bundleName, bundle);
    }

    /// <summary>
    /// Loads specified bundle with specified version by url
    /// </summary>
    public void LoadBundle(string bundleName, int version, string bundleUrl, bool unloadOnSceneChange = true, System.Action callback = null)
    {
        LoadBundle(new AssetBundleLoadingParams(bundleName, bundleUrl, version, unloadOnSceneChange, callback));
    }

    /// <summary>
    /// Loads asset bundle with specified parameters
    /// </summary>
    /// <param name="bundleParams"><see cref="AssetBundleLoadingParams"/></param>
    public void LoadBundle(AssetBundleLoadingParams bundleParams)
    {
        // The keep flag is recorded even when the bundle is already loaded or loading, so a later
        // request can still exempt it from UnloadAllBundles.
        if (!bundleParams.UnloadOnSceneChange &&
            !_unloadableBundleIds.Exists(s => s == bundleParams.BundleId))
        {
            _unloadableBundleIds.Add(bundleParams.BundleId);
        }

        // A duplicate request is dropped along with its callback.
        if (AssetBundleIsLoaded(bundleParams.BundleId) || AssetBundleIsLoading(bundleParams.BundleId))
        {
            return;
        }

        // Loads from the Unity cache when this url and version are cached; otherwise it downloads
        // and caches.
        var bundleLoader = WWW.LoadFromCacheOrDownload(bundleParams.Url, bundleParams.Version);
        _bundleLoaders.Add(bundleParams.BundleId, new BundleLoader(bundleLoader, callback: bundleParams.Callback));
    }
}
