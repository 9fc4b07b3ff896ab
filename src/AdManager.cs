/*
 * Keeps one ad controller alive across scene loads and runs Chartboost interstitials at the
 * default location. Awake claims the static instance or destroys duplicates, OnEnable subscribes
 * to the SDK's events and OnDestroy unsubscribes. LoadAd caches an interstitial when ads are
 * allowed. ShowAd stores a completion callback, freezes time, and either shows the cached ad or
 * finishes at once. The finish path, CallAdComplete, runs right away when no ad can be shown, or
 * later when the SDK reports a dismiss or click; it restores time, runs the callback once and
 * caches the next ad.
 */
using System;
using UnityEngine;
using Storm.Jacks.Logging;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and cleared only when that same object is destroyed; Instance returns
    /// null before then.
    /// </summary>
    static private AdManager sInstance;
    public static AdManager Instance
    {
        get { return sInstance; }
    }

    /// <summary>
    /// CHARTBOOST means an interstitial was requested. NONE_AVAILABLE is set when the SDK reports a
    /// load failure, and it makes ShowAd finish without showing anything.
    /// </summary>
    enum AdLoadedState { CHARTBOOST, NONE_AVAILABLE};

    /// <summary>
    /// Completion callback for the ad in progress; it runs at most once per ShowAd because
    /// CallAdComplete clears it before calling it.
    /// </summary>
    private Action AdCompleteCallback;

    /// <summary>
    /// Starts as CHARTBOOST, the enum's zero value, so ShowAd tries the SDK even before any LoadAd
    /// has run.
    /// </summary>
    private AdLoadedState LoadedState;

    void Awake()
    {
        if (AdManager.sInstance != null && AdManager.sInstance == this)
        {
            LoggingUtils.Log("Ad instance is already me");
            return;
        }
        else if (AdManager.sInstance != null)
        {
            LoggingUtils.Log("Existing ad instance is already created.  Deleting this duplicate");
            // Destroy is deferred to the end of the frame, so this duplicate still reaches
            // OnEnable and subscribes; its OnDestroy removes those handlers again.
            Destroy(gameObject);
            return;
        }
        else
        {
            LoggingUtils.Log("Setting ad instance to this one");
            // Kept across scene loads so the instance and its event subscriptions survive scene
            // changes.
            DontDestroyOnLoad(gameObject);
            AdManager.sInstance = this;
        }
    }

    void Start()
    {
        LoadAd();
    }
    /// <summary>
    /// Set false when a new ad is requested and true when the SDK reports it cached; it is read
    /// only for log output.
    /// </summary>
    bool loaded = false;
    void OnEnable()
    {
        AddCallbacks();
        LoggingUtils.Log("awake state: " + LoadedState + ", loaded? " + loaded);

    }

    void AddCallbacks()
    {
        ChartboostSDK.Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        ChartboostSDK.Chartboost.didDismissInterstitial += didDismissInterstitial;
        ChartboostSDK.Chartboost.didCloseInterstitial += didCloseInterstitial;
        ChartboostSDK.Chartboost.didClickInterstitial += didClickInterstitial;
        ChartboostSDK.Chartboost.didCacheInterstitial += didCacheInterstitial;
        ChartboostSDK.Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        ChartboostSDK.Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
        ChartboostSDK.Chartboost.didDismissMoreApps += didDismissMoreApps;
        ChartboostSDK.Chartboost.didCloseMoreApps += didCloseMoreApps;
        ChartboostSDK.Chartboost.didClickMoreApps += didClickMoreApps;
        ChartboostSDK.Chartboost.didCacheMoreApps += didCacheMoreApps;
        ChartboostSDK.Chartboost.didDisplayMoreApps += didDisplayMoreApps;
    }

    void RemoveCallbacks()
    {
        ChartboostSDK.Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
        ChartboostSDK.Chartboost.didDismissInterstitial -= didDismissInterstitial;
        ChartboostSDK.Chartboost.didCloseInterstitial -= didCloseInterstitial;
        ChartboostSDK.Chartboost.didClickInterstitial -= didClickInterstitial;
        ChartboostSDK.Chartboost.didCacheInterstitial -= didCacheInterstitial;
        ChartboostSDK.Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
        ChartboostSDK.Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
        ChartboostSDK.Chartboost.didDismissMoreApps -= didDismissMoreApps;
        ChartboostSDK.Chartboost.didCloseMoreApps -= didCloseMoreApps;
        ChartboostSDK.Chartboost.didClickMoreApps -= didClickMoreApps;
        ChartboostSDK.Chartboost.didCacheMoreApps -= didCacheMoreApps;
        ChartboostSDK.Chartboost.didDisplayMoreApps -= didDisplayMoreApps;
    }

    void OnDestroy()
    {
        // Every copy unsubscribes, but only the registered instance clears the static reference,
        // so destroying a duplicate leaves the live one in place.
        if (AdManager.sInstance != this)
        {
            RemoveCallbacks();
            return;
        }

        LoggingUtils.Log("Setting ad instance to null!");
        AdManager.sInstance = null;
        RemoveCallbacks();
    }

    public void LoadAd()
    {
        // A null player counts as ads enabled. When ads are disabled, the state and loaded flag
        // are left as they were.
        if (Player.CurrentPlayer == null || Player.CurrentPlayer.AdsEnabled)
        {
            loaded = false;

            LoadedState = AdLoadedState.CHARTBOOST;
            LoadChartboostAd();
        }
    }

    public void CallAdComplete()
    {
        TimeUtils.AdjustTimeScale(1.0f, true);

        if (AdCompleteCallback != null)
        {
            // The field is cleared before the call, so a callback that calls ShowAd again keeps
            // its new callback instead of having it wiped here.
            Action callback = AdCompleteCallback;
            AdCompleteCallback = null;
            callback();
        }
        LoadAd();
    }

    public void ShowAd(Action adCompleteCallback = null)
    {
        // Stored before any early exit, because every path below ends in CallAdComplete, which
        // runs the callback and sets the time scale back to 1.
        AdCompleteCallback = adCompleteCallback;

        TimeUtils.AdjustTimeScale(0.0f, true);

        if (Player.CurrentPlayer != null && Player.CurrentPlayer.AdsEnabled == false)
        {
            CallAdComplete();
            return;
        }
        try
        {
            switch (LoadedState)
            {
                case AdLoadedState.CHARTBOOST:
                    // If the SDK has not cached an interstitial yet, the call finishes at once
                    // rather than waiting. For a shown ad, completion arrives later through
                    // didDismissInterstitial or didClickInterstitial.
                    if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
                    {
                        ShowCharboostAd();

                    }
                    else
                    {
                        LoggingUtils.Log("AdError!" + LoadedState + ", " + loaded);
                        CallAdComplete();

                    }
                    
                    return;

                default:
                    break;

            }

        }
        catch (System.Exception ex)
        {
            // Any SDK exception is logged and treated like a missing ad, so a throw here still
            // restores time and runs the callback.
            LoggingUtils.Log("AdError!" + ex);
            CallAdComplete();
            return;
        }

        // Reached when the state is NONE_AVAILABLE.
        CallAdComplete();
    }

    #region ChartBoost Logic
    void LoadChartboostAd()
    {
        LoggingUtils.Log("Caching chart boost");
        // Requests a cache only when none is held, so repeated LoadAd calls do not re-request an
        // ad that is already ready.
        if (!ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
        {
            ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
        }
    }

    void ShowCharboostAd()
    {
        LoggingUtils.Log("Attempting to show chartboost");
        ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
    }

    void AdDone()
    {
        CallAdComplete();
    }

    void didFailToLoadInterstitial(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
    {
        LoggingUtils.Log(String.Format(name + ": didFailToLoadInterstitial: {0} at location {1}", error, location));
        // Stays NONE_AVAILABLE until the next LoadAd resets it to CHARTBOOST, so every ShowAd in
        // between completes immediately.
        LoadedState = AdLoadedState.NONE_AVAILABLE;
    }

    void didDismissInterstitial(ChartboostSDK.CBLocation location)
    {
        LoggingUtils.Log(name + ": didDismissInterstitial: " + location);
        AdDone();
    }

    void didCloseInterstitial(ChartboostSDK.CBLocation location)
    {
        // Only logged; completion depends on the dismiss or click event.
        LoggingUtils.Log(name + ": didCloseInterstitial: " + location);
    }

    void didClickInterstitial(ChartboostSDK.CBLocation location)
    {
        LoggingUtils.Log(name + ": didClickInterstitial: " + location);
        AdDone();
    }

    void didCacheInterstitial(ChartboostSDK.CBLocation location)
    {
        LoggingUtils.Log(name + ": didCacheInterstitial: " + location);
        loaded = true;
    }

    void didDisplayInterstitial(ChartboostSDK.CBLocation location)
    {
        LoggingUtils.Log(name + ": didDisplayInterstitial: " + location);
    }

    /// <summary>
    /// This handler and the More Apps handlers below only log.
    /// </summary>
    void didFailToLoadMoreApps(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
    {
        LoggingUtils.Log(String.Format(name + ": didFailToLoadMoreApps: {0}", error));
    }

    void didDismissMoreApps(ChartboostSDK.CBLocation location)
    {
        LoggingUtils.Log(name + ": didDismissMoreApps");
    }

    void didCloseMoreApps(ChartboostSDK.CBLocation location)
    {
        LoggingUtils.Log(name + ": didCloseMoreApps");
    }

    void didClickMoreApps(ChartboostSDK.CBLocation location)
    {
        LoggingUtils.Log(name + ": didClickMoreApps");
    }

    void didCacheMoreApps(ChartboostSDK.CBLocation location)
    {
        LoggingUtils.Log(name + ": didCacheMoreApps");
    }

    void didDisplayMoreApps(ChartboostSDK.CBLocation location)
    {
        LoggingUtils.Log(name + ": didDisplayMoreApps");
    }
#endregion
}
