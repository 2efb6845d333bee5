// Stand-in for the Chartboost ad SDK, a service that is not rebuilt: it keeps what it was asked and
// delivers no ad; nothing counts as cached until a host raises the cache event.
using System;
using System.Collections.Generic;

namespace Chartboost
{
    public static class CBBinding
    {
        internal static readonly HashSet<string> cachedInterstitials = new HashSet<string>();
        public static bool Initialized;
        public static readonly List<string> Requests = new List<string>();

        public static void init() { Initialized = true; }
        public static void cacheInterstitial(string location) { Requests.Add("cacheInterstitial " + location); }
        public static bool hasCachedInterstitial(string location) { return cachedInterstitials.Contains(location); }
        public static void showInterstitial(string location) { Requests.Add("showInterstitial " + location); }
        public static void cacheMoreApps() { Requests.Add("cacheMoreApps"); }
        public static void showMoreApps() { Requests.Add("showMoreApps"); }

        internal static void Reset()
        {
            Initialized = false;
            Requests.Clear();
            cachedInterstitials.Clear();
        }
    }

    public static class CBManager
    {
        public static event Action<string> didCacheInterstitialEvent;
        public static event Action<string> didDismissInterstitialEvent;
        public static event Action didCacheMoreAppsEvent;
        public static event Action didDismissMoreAppsEvent;

        /// <summary>
        /// Stand-in only: the host delivers what the service would.
        /// </summary>
        public static void RaiseCacheInterstitial(string location)
        {
            CBBinding.cachedInterstitials.Add(location);
            if (didCacheInterstitialEvent != null) didCacheInterstitialEvent(location);
        }

        public static void RaiseDismissInterstitial(string location)
        {
            CBBinding.cachedInterstitials.Remove(location);
            if (didDismissInterstitialEvent != null) didDismissInterstitialEvent(location);
        }

        public static void RaiseCacheMoreApps() { if (didCacheMoreAppsEvent != null) didCacheMoreAppsEvent(); }
        public static void RaiseDismissMoreApps() { if (didDismissMoreAppsEvent != null) didDismissMoreAppsEvent(); }
    }
}
