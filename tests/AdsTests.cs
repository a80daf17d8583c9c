/*
 * Checks the ad schedule by counting the lines the ad services print to the console. The tests
 * cover the garage's rotation of networks after a countdown, the skip of a network that reported
 * no ad, the caching of the Game Over interstitial and the saved switch that turns ads off. Each
 * assertion matches exact message text.
 */
using Xunit;

public class AdsTests : GameTest
{
    const string UnityAd = "Unity Ads: an ad shows", AdColonyAd = "AdColony: a video shows in zone-interstitial";
    const string GameOverAd = "Chartboost: an interstitial shows at Game Over";

    [Fact]
    public void TheGarageRotatesTheNetworksAfterTheCountdown()
    {
        OpenGarage();
        // No Unity ad after 85 seconds but one after 95 puts the first show inside that window,
        // and 60 more seconds bring the AdColony turn.
        Run("wait 85");
        Assert.Equal(0, Count(UnityAd));
        Run("wait 10");
        Assert.Equal(1, Count(UnityAd));
        Run("wait 60");
        Assert.Equal(1, Count(AdColonyAd));
        Assert.Equal(1, Count(UnityAd));
    }

    [Fact]
    public void ThreeFailuresSkipChartboostAndTheRotationWraps()
    {
        Launch("garage");
        Run("wait 85", "AdsManager.ShowAds");
        Assert.Equal(0, Count(UnityAd));
        Run("wait 6", "AdsManager.ShowAds", "AdsManager.ShowAds");
        Assert.Equal(1, Count(UnityAd));
        Run("wait 61", "AdsManager.ShowAds", "wait 61", "AdsManager.ShowAds", "AdsManager.ShowAds");
        Assert.Equal(1, Count(AdColonyAd));
        Assert.Equal(2, Count("Chartboost: no interstitial at Default"));
        Assert.Equal(1, Count(UnityAd));
        Run("AdsManager.ShowAds", "AdsManager.ShowAds");
        Assert.Equal(3, Count("Chartboost: no interstitial at Default"));
        Assert.Equal(2, Count(UnityAd));
    }

    [Fact]
    public void TheGameOverAdIsCachedWhenDueOrOnEveryFifthCrash()
    {
        Launch("garage");
        // Four caches load nothing; the fifth loads the interstitial. After 61 seconds a cache
        // loads one again because it is due, while a further cache right after it does not.
        for (int i = 0; i < 4; i++) Run("AdsManager.CacheAdsChartboost");
        Run("AdsManager.ShowAdsChartboost");
        Assert.Equal(0, Count(GameOverAd));
        Run("AdsManager.CacheAdsChartboost", "AdsManager.ShowAdsChartboost");
        Assert.Equal(1, Count(GameOverAd));
        Run("wait 61", "AdsManager.CacheAdsChartboost", "AdsManager.ShowAdsChartboost");
        Assert.Equal(2, Count(GameOverAd));
        Run("AdsManager.CacheAdsChartboost", "AdsManager.ShowAdsChartboost");
        Assert.Equal(2, Count(GameOverAd));
    }

    [Fact]
    public void AdsOffIsSavedAndStopsAds()
    {
        Launch("garage2");
        Run("AdsManager.AdsOff");
        OpenGarage();
        Run("wait 200", "AdsManager.CacheAdsChartboost", "AdsManager.ShowAdsChartboost");
        Assert.Equal(0, Count(UnityAd) + Count(AdColonyAd) + Count(GameOverAd));
    }
}
