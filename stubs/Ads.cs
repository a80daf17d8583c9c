// Stand-ins for the ad SDKs the game calls: Unity Ads (UnityEngine.Advertisements), Chartboost
// (ChartboostSDK), AdColony, and the UnityEngine.Purchasing namespace. No ad network is reached:
// each shows by printing a line.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>
        /// Always true in this stub, unlike Unity Ads, where IsReady reports whether an ad is
        /// loaded.
        /// </summary>
        public static bool IsReady() => true;
        public static bool IsReady(string placementId) => true;
        public static void Show() => Console.WriteLine("Unity Ads: an ad shows");

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("Unity Ads: a " + placementId + " ad shows");
            // Reports Finished at once, never Skipped or Failed, unlike Unity Ads, which reports
            // the ad's actual outcome when it closes.
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace UnityEngine.Purchasing
{
    // The game imports the namespace and calls nothing in it; a type makes the namespace exist.
    internal static class Placeholder { }
}

namespace ChartboostSDK
{
    public sealed class CBLocation
    {
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public static readonly CBLocation Default = new CBLocation("Default");
        public static readonly CBLocation GameOver = new CBLocation("Game Over");
        public override string ToString() => name;
    }

    public enum CBImpressionError { NoAdFound }

    /// <summary>Keeps cached ads per kind and location; a shown ad is used up.</summary>
    public static class Chartboost
    {
        static readonly HashSet<(string, CBLocation)> cached = new HashSet<(string, CBLocation)>();

        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        public static void cacheInterstitial(CBLocation location) => cached.Add(("interstitial", location));
        public static void cacheRewardedVideo(CBLocation location) => cached.Add(("rewarded", location));
        public static void cacheMoreApps(CBLocation location) => cached.Add(("more apps", location));
        public static bool hasRewardedVideo(CBLocation location) => cached.Contains(("rewarded", location));
        public static void showMoreApps(CBLocation location) => Console.WriteLine("Chartboost: more apps at " + location);

        public static void showInterstitial(CBLocation location)
        {
            if (cached.Remove(("interstitial", location)))
            {
                Console.WriteLine("Chartboost: an interstitial shows at " + location);
                didDisplayInterstitial?.Invoke(location);
            }
            else
            {
                Console.WriteLine("Chartboost: no interstitial at " + location);
                didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound);
            }
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!cached.Remove(("rewarded", location))) return;
            Console.WriteLine("Chartboost: a rewarded video shows at " + location);
            didCompleteRewardedVideo?.Invoke(location, 0);
        }
    }
}

public static class AdColony
{
    static readonly HashSet<string> zones = new HashSet<string>();

    public static void Configure(string version, string appId, params string[] zoneIds)
    {
        zones.UnionWith(zoneIds);
        Console.WriteLine("AdColony: configured " + appId + " with zones " + string.Join(", ", zoneIds));
    }

    public static bool IsVideoAvailable(string zoneId) => zoneId != null && zones.Contains(zoneId);
    public static void ShowVideoAd(string zoneId) => Console.WriteLine("AdColony: a video shows in " + zoneId);
}
