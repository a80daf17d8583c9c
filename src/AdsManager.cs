/*
 * Keeps one ad controller alive across scene loads, rotates interstitials between Unity Ads,
 * AdColony and Chartboost on a countdown, and alternates rewarded-video providers. Awake restores
 * the saved ads-off flag. Update counts down until itsTimeToShow is set, and ShowAds and
 * CacheAdsChartboost act only when that flag and adsOff allow. Chartboost callbacks, subscribed in
 * OnEnable, restart the countdown and advance adsID, so the Chartboost step of the rotation
 * finishes asynchronously. Finished rewarded videos from either provider end in RewardUser.
 */
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using ChartboostSDK;
using UnityEngine;

public class AdsManager : MonoBehaviour {

	#region Singleton

	public static AdsManager Instance { get; private set; }

	void Awake()
	{
		// A later copy that arrives with a new scene destroys itself, so the first instance is the
		// one that survives.
		if(Instance)
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			DontDestroyOnLoad (gameObject);
			Instance = this; 
		}

		// The stored value must equal Utilities.adsOffCode to turn ads off; any other value, or no
		// key, leaves them on.
		string adsOffKey = string.Empty;

		if(PlayerPrefs.HasKey("SdaStat"))
		{ 
			adsOffKey = PlayerPrefs.GetString("SdaStat");
		}

		if(adsOffKey == Utilities.adsOffCode)
		{
			adsOff = true;
		}
		else
		{
			// The first interstitial waits 1.5 times the normal delay; for example, a
			// delayBetweenAds of 60 gives a first wait of 90 seconds.
			countdownTimeToShow = delayBetweenAds * 1.5f;
		}
	}

	#endregion

	#region SubscribeEvents

	void OnEnable()
	{
		// Listen to impression-related events
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
	}

	void OnDisable()
	{
		// Remove event handlers
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
	}

	#endregion

	#region Monobehaviour Callbacks

	public string bundleVersion;
	public string adcolonyAppId;
	public string adcolonyZone;
	public string adcolonyZoneV4VC;
	public float delayBetweenAds;
	public bool autoLoadNextScene;
	public string levelName;
	/// <summary>
	/// adsOff stops the countdown and all interstitials, but ShowRewardAds does not check it.
	/// </summary>
	bool adsOff;
	bool itsTimeToShow;
	float countdownTimeToShow;
	/// <summary>
	/// Selects the interstitial provider: 0 is Unity Ads, 1 is AdColony and 2 is Chartboost,
	/// wrapping back to 0 after 2.
	/// </summary>
	int adsID;
	/// <summary>
	/// Counts consecutive attempts in which the current provider had nothing ready; the third one
	/// skips to the next provider.
	/// </summary>
	int fail;
	/// <summary>
	/// Counts CacheAdsChartboost calls made before the countdown ends; the fifth call caches
	/// anyway.
	/// </summary>
	int crashed;
	bool isCachingChartboost;
	/// <summary>
	/// Flipped after every ShowRewardAds call, so the provider tried first alternates.
	/// </summary>
	bool isUnityAdsV4VC = true;



	// Use this for initialization
	void Start () 
	{
		// AdColony is configured only when an app id is set, and both zones are registered
		// together.
		if(adcolonyAppId != null && !adcolonyAppId.Equals(string.Empty))
		{
			AdColony.Configure(bundleVersion, adcolonyAppId, new string[]{adcolonyZone, adcolonyZoneV4VC});
		}

		if(autoLoadNextScene)
		{
			SceneManager.LoadScene(levelName);
		}

		Chartboost.cacheMoreApps (CBLocation.Default);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!adsOff)
		{
			if(!itsTimeToShow)
			{
				countdownTimeToShow-=Time.deltaTime;

				if(countdownTimeToShow <= 0f)
				{
					itsTimeToShow = true;
				}
			}
		}
	}

	#endregion
	public void ShowMoreGames()
	{
		Chartboost.showMoreApps(CBLocation.Default);
	}
	public void AdsOff()
	{
		adsOff = true;

		PlayerPrefs.SetString("SdaStat", Utilities.adsOffCode);
	}

	public void ShowAds()
	{
		if(!adsOff)
		{
			if(itsTimeToShow)
			{
				// Example: with adsID 0 and Unity Ads not ready on three calls in a row, fail
				// reaches 3, so adsID moves to 1 and AdColony is tried next.
				switch(adsID)
				{
				case 0:
					if (Advertisement.IsReady ()) 
					{
						Advertisement.Show();
						itsTimeToShow = false;
						countdownTimeToShow = delayBetweenAds;
						adsID+=1;
						fail = 0;
					}
					else
					{
						fail+=1;
					}
					break;

				case 1:
					if(AdColony.IsVideoAvailable(adcolonyZone))
					{
						AdColony.ShowVideoAd(adcolonyZone);
						itsTimeToShow = false;
						countdownTimeToShow = delayBetweenAds;
						adsID+=1;
						fail = 0;
					}
					else
					{
						fail+=1;
					}
					break;

				case 2:
					// Here the countdown, adsID and fail are not touched; didDisplayInterstitial
					// or didFailToLoadInterstitial updates them once Chartboost reports back.
					Chartboost.showInterstitial (CBLocation.Default);
					break;
				}

				if(fail == 3)
				{
					fail = 0;
					adsID+=1;
				}

				if(adsID == 3)
				{
					adsID = 0;
				}
			}
		}
	}

	public void ShowAdsChartboost()
	{
		if(!adsOff)
		{
			// isCachingChartboost is set only by CacheAdsChartboost and cleared by the GameOver
			// callbacks, so a show needs an earlier cache request.
			if(isCachingChartboost)
			{
				Chartboost.showInterstitial (CBLocation.GameOver);
			}
		}
	}

	public void CacheAdsChartboost()
	{
		if(!adsOff)
		{
			if(itsTimeToShow)
			{
				crashed = 0;
				isCachingChartboost = true;
				Chartboost.cacheInterstitial (CBLocation.GameOver);
			}
			else
			{
				// Before the countdown ends, only every fifth call caches. Calls 1 to 4 just
				// count, and call 5 caches and resets the counter.
				crashed+=1;

				if(crashed == 5)
				{
					crashed = 0;
					isCachingChartboost = true;
					Chartboost.cacheInterstitial (CBLocation.GameOver);
				}
			}
		}
	}

	public void ShowRewardAds()
	{
		// If the preferred provider has nothing ready, the other one is tried. A Chartboost
		// rewarded video is cached whenever Unity Ads plays or neither provider is ready.
		if(isUnityAdsV4VC)
		{
			if(Advertisement.IsReady("rewardedVideoZone"))
			{
				ShowOptions options = new ShowOptions();
				options.resultCallback = HandleShowResult;
				Advertisement.Show("rewardedVideoZone", options);
				Chartboost.cacheRewardedVideo(CBLocation.Default);
			} 
			else if(Chartboost.hasRewardedVideo(CBLocation.Default))
			{
				Chartboost.showRewardedVideo(CBLocation.Default);
			} 
			else
			{
				Chartboost.cacheRewardedVideo(CBLocation.Default);
			}
		}
		else
		{
			if(Chartboost.hasRewardedVideo(CBLocation.Default))
			{
				Chartboost.showRewardedVideo(CBLocation.Default);
			} 
			else if(Advertisement.IsReady("rewardedVideoZone"))
			{
				ShowOptions options = new ShowOptions();
				options.resultCallback = HandleShowResult;
				Advertisement.Show("rewardedVideoZone", options);
				Chartboost.cacheRewardedVideo(CBLocation.Default);
			} 
			else
			{
				Chartboost.cacheRewardedVideo(CBLocation.Default);
			}
		}

		isUnityAdsV4VC = !isUnityAdsV4VC;
	}

	public bool GetAdsOffStatus()
	{
		return adsOff;
	}

	#region PRIVATE_CALLBACK

	/// <summary>
	/// Only a finished Unity Ads video grants the reward; a skipped or failed one is only logged.
	/// </summary>
	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");
			RewardUser ();
			break;
		case ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}

	void didDisplayInterstitial(CBLocation location) {
		itsTimeToShow = false;
		countdownTimeToShow = delayBetweenAds;

		// A Default display is the rotation step from ShowAds, so it advances adsID. A GameOver
		// display only ends the pending cache.
		if (location == CBLocation.Default)
		{
			adsID+=1;
			fail = 0;
		}
		else if(location == CBLocation.GameOver)
		{
			isCachingChartboost = false;
		}
	}
	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
		if (location == CBLocation.Default)
		{
			fail+=1;
		}
		else if(location == CBLocation.GameOver)
		{
			// When the GameOver interstitial fails, AdColony and then Unity Ads are tried in its
			// place, and the countdown restarts either way.
			if(AdColony.IsVideoAvailable(adcolonyZone))
			{
				AdColony.ShowVideoAd(adcolonyZone);
			}
			else if(Advertisement.IsReady())
			{
				Advertisement.Show();
			}

			itsTimeToShow = false;
			countdownTimeToShow = delayBetweenAds;
			isCachingChartboost = false;
		}
	}

	void didCompleteRewardedVideo(CBLocation location, int reward) {
		RewardUser();
    }

	#endregion

	#region PRIVATE_METHOD
	private void RewardUser()
	{
		// An object tagged MAIN must exist; the message itself is sent without requiring a
		// receiver.
		GameObject.FindGameObjectWithTag("MAIN").SendMessage("FreeCoinsReward", SendMessageOptions.DontRequireReceiver);
	}

	#endregion

}
