// Stand-ins for the Unity Ads SDK (UnityEngine.Advertisements) and the AdMob plug-in (admob), not the real ones:
// nothing is fetched or shown; an ad prints a line and reports as the SDK would once it is over.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static string gameId { get; set; } = string.Empty;
        public static bool isInitialized { get; internal set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
            Host.Print("[Unity Ads] initialized, game id \"" + gameId + "\"");
        }

        public static bool IsReady() { return isInitialized; }
        /// <summary>
        /// Any placement counts as ready once Initialize has run, whereas Unity Ads is ready only
        /// when that placement's ad has loaded.
        /// </summary>
        public static bool IsReady(string placementId) { return isInitialized; }

        public static void Show() { Host.Print("[Unity Ads] interstitial shown"); }

        public static void Show(string placementId, ShowOptions options)
        {
            Host.Print("[Unity Ads] " + placementId + " shown");
            // The callback fires at once with Finished. Unity Ads reports the result when the ad
            // closes, and it may report Skipped or Failed.
            if (options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}

namespace admob
{
    public delegate void AdmobEventHandler(string eventName, string msg);

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public static class AdPosition
    {
        public const int TOP_LEFT = 1, TOP_CENTER = 2, TOP_RIGHT = 3, BOTTOM_LEFT = 4, BOTTOM_CENTER = 5, BOTTOM_RIGHT = 6;
    }

    public static class AdmobEvent
    {
        public const string onAdLoaded = "onAdLoaded", onAdClosed = "onAdClosed";
    }

    public class Admob
    {
        internal static Admob instance;
        bool interstitialReady;

        public event AdmobEventHandler interstitialEventHandler;

        public static Admob Instance() { return instance ?? (instance = new Admob()); }

        public void initAdmob(string bannerID, string fullID)
        {
            Host.Print("[AdMob] init, banner id \"" + bannerID + "\", interstitial id \"" + fullID + "\"");
        }

        public void setTesting(bool testing) { }

        public void showBannerRelative(AdSize size, int position, int marginY, string instanceName)
        {
            Host.Print("[AdMob] banner " + instanceName + " shown at position " + position);
        }

        public void removeBanner(string instanceName) { Host.Print("[AdMob] banner " + instanceName + " removed"); }

        /// <summary> The ad arrives at the next frame, as the plug-in's events come back to the main thread. </summary>
        public void loadInterstitial()
        {
            UnityEngine.Loop.later.Add(() =>
            {
                interstitialReady = true;
                Raise(AdmobEvent.onAdLoaded);
            });
        }

        public bool isInterstitialReady() { return interstitialReady; }

        public void showInterstitial()
        {
            if (!interstitialReady) return;
            interstitialReady = false;
            Host.Print("[AdMob] interstitial shown");
            Raise(AdmobEvent.onAdClosed);
        }

        void Raise(string eventName)
        {
            if (interstitialEventHandler != null) interstitialEventHandler(eventName, string.Empty);
        }
    }
}
