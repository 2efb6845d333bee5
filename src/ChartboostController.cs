/*
 * Lazily created singleton around the Chartboost plugin. Its first Instance access builds it,
 * initialises the binding and hooks the cache and dismiss events. Interstitials are shown by
 * location and are cached first when needed. A flag tracks whether a More Apps request is still
 * pending.
 */
using UnityEngine;
using Chartboost;

public class ChartBoostController
{
  private const string CBAppId = "YOUR_CHARTBOOST_APP_ID";
  private const string CBAppSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";

  private static ChartBoostController instance;

  /// <summary>
  /// Starts true. It turns false when a More Apps request begins and true again on the cache or
  /// dismiss event.
  /// </summary>
  private bool _isCachedMoreApps = true;

  public static ChartBoostController Instance
  {
    get 
    {
      // Initialize runs once, together with creation, so the event handlers are attached only
      // once.
      if(instance == null)
      {
        instance = new ChartBoostController ();
        instance.Initialize ();
      }
      
      return instance;
    }
  }

  public void Initialize(){
    CBBinding.init ();

    CBManager.didCacheInterstitialEvent += HandleChartBoostManagerdidCacheInterstitialEvent;
    CBManager.didDismissInterstitialEvent += HandleChartBoostManagerdidDismissInterstitialEvent;
    CBManager.didCacheMoreAppsEvent += HandleChartBoostManagerdidCacheMoreAppsEvent;
    CBManager.didDismissMoreAppsEvent += HandleChartBoostManagerdidDismissMoreAppsEvent;
  }

  private void HandleChartBoostManagerdidDismissMoreAppsEvent(){
    Debug.Log("Dismiss:");
    this._isCachedMoreApps = true;
  }

  private void HandleChartBoostManagerdidCacheMoreAppsEvent(){
    Debug.Log("Cache:");
    this._isCachedMoreApps = true;
  }

  private static void HandleChartBoostManagerdidDismissInterstitialEvent(string obj){
    Debug.Log("Dismiss:" + obj);
  }

  private static void HandleChartBoostManagerdidCacheInterstitialEvent(string obj){
    Debug.Log("Cache:" + obj);
  }

  public bool isCachedInterstitial(string location){
    return Chartboost.CBBinding.hasCachedInterstitial(location);
  }

  public void CacheAndShowInterstitial(string location){
    if (CBBinding.hasCachedInterstitial(location))
    {
      CBBinding.showInterstitial(location);
    }
    else
    {
      // When nothing is cached, it asks for a cache and then calls show right away.
      CBBinding.cacheInterstitial(location);
      CBBinding.showInterstitial(location);
    }

  }

  public void CacheAndShowMoreApps(){
    this._isCachedMoreApps = false;
    CBBinding.cacheMoreApps ();
    CBBinding.showMoreApps ();
  }

  public bool IsCachedMoreApps(){
    return this._isCachedMoreApps;
  }

}
