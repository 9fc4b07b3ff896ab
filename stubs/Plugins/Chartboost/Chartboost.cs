// Stand-in for the Chartboost SDK (interstitial ads): an ads stand-in written for this project, not
// the real SDK. There is no ad content. Caching and showing each log one line naming the call and the
// location ("Chartboost: cacheInterstitial Default"). Caching marks the location cached and raises
// didCache at once; showing a cached ad clears the cache, then raises didDisplay, didDismiss and
// didClose in that order, all within the showInterstitial call (the game pauses time on display and
// resumes on dismiss, so the pause lasts no frames). Showing with nothing cached raises didFailToLoad
// (NoAdFound).
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string mName;

        public CBLocation(string name)
        {
            mName = name;
        }

        public override string ToString() { return mName; }
    }

    public static class Chartboost
    {
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
#pragma warning disable 67 // clicks and more-apps pages never happen here; the events exist for their subscribers
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCacheMoreApps;
        public static event Action<CBLocation> didClickMoreApps;
        public static event Action<CBLocation> didCloseMoreApps;
        public static event Action<CBLocation> didDismissMoreApps;
        public static event Action<CBLocation> didDisplayMoreApps;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
#pragma warning restore 67

        private static readonly HashSet<string> sCached = new HashSet<string>();

        public static void cacheInterstitial(CBLocation location)
        {
            UnityEngine.Debug.Log("Chartboost: cacheInterstitial " + location);
            sCached.Add(location.ToString());
            Raise(didCacheInterstitial, location);
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return sCached.Contains(location.ToString());
        }

        public static void showInterstitial(CBLocation location)
        {
            UnityEngine.Debug.Log("Chartboost: showInterstitial " + location);
            if (!sCached.Remove(location.ToString()))
            {
                Action<CBLocation, CBImpressionError> failed = didFailToLoadInterstitial;
                if (failed != null) failed(location, CBImpressionError.NoAdFound);
                return;
            }
            Raise(didDisplayInterstitial, location);
            Raise(didDismissInterstitial, location);
            Raise(didCloseInterstitial, location);
        }

        private static void Raise(Action<CBLocation> handlers, CBLocation location)
        {
            if (handlers != null) handlers(location);
        }
    }
}
