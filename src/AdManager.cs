using System;
using UnityEngine;
using Unibill.Impl;
using Unibill;

using ChartboostSDK;

#if UNITY_ANDROID || UNITY_EDITOR_OSX || UNITY_EDITOR_WIN
using UnityEngine.Advertisements;
#endif


public class AdManager : MonoBehaviour
{

	#region UI

	public GameObject notConnectedUI;
	private GameObject notConnectedInstance;

	#endregion

	#region Logic Control

	public float rewardCooldown = 300f;

	public float reviveRewardCooldown = 300f;

	private static DateTime _rewardCooldownTime;

	private static DateTime _reviveRewardCooldownTime;

	private CBLocation lastDisplayedRewardLocation;

	private bool isEligibleForReward;

	#endregion

	#region Logic Start

	void Awake ()
	{
	#if UNITY_ANDROID || UNITY_EDITOR_OSX || UNITY_EDITOR_WIN
		// enable Unity Ads
		if (Advertisement.isSupported) {
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");
		}
	#endif
		Chartboost.setAutoCacheAds(true);
		CacheAds ();
	}

	public void CacheAds()
	{
		if (!Chartboost.hasRewardedVideo (CBLocation.locationFromName ("REWARD_FREECOINS"))) {
			Chartboost.cacheRewardedVideo (CBLocation.locationFromName ("REWARD_FREECOINS"));
		}
		if (!Chartboost.hasRewardedVideo (CBLocation.locationFromName ("REWARD_REVIVE"))) {
			Chartboost.cacheRewardedVideo (CBLocation.locationFromName ("REWARD_REVIVE"));
		}
		if (!Chartboost.hasInterstitial (CBLocation.locationFromName ("INTERSTITIAL_DEATHSCREEN"))) {
			Chartboost.cacheInterstitial (CBLocation.locationFromName ("INTERSTITIAL_DEATHSCREEN"));
		}
		if (!Chartboost.hasInterstitial (CBLocation.locationFromName ("INTERSTITIAL_CROSSPROMO_MAINMENU"))) {
			Chartboost.cacheInterstitial (CBLocation.locationFromName ("INTERSTITIAL_CROSSPROMO_MAINMENU"));
		}

		if (!Chartboost.hasInterstitial (CBLocation.locationFromName ("RR_REWARD_IOS_BACKUP_FREECOINS"))) {
			Chartboost.cacheInterstitial (CBLocation.locationFromName ("RR_REWARD_IOS_BACKUP_FREECOINS"));
		}
		if (!Chartboost.hasInterstitial (CBLocation.locationFromName ("RR_REWARD_IOS_BACKUP_REVIVE"))) {
			Chartboost.cacheInterstitial (CBLocation.locationFromName ("RR_REWARD_IOS_BACKUP_REVIVE"));
		}
	}

	void OnEnable ()
	{
		Chartboost.didDisplayRewardedVideo += OnDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo += DidCompleteRewardedVideo;
		Chartboost.didCloseInterstitial += OnCloseAd;
		Chartboost.didCloseRewardedVideo += OnCloseRewarded;
		Chartboost.didDismissInterstitial += OnCloseAd;
		Chartboost.didDismissRewardedVideo += OnCloseAd;

		CacheAds ();
	}

	void OnDisable ()
	{
		Chartboost.didDisplayRewardedVideo -= OnDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo -= DidCompleteRewardedVideo;
		Chartboost.didCloseInterstitial -= OnCloseAd;
		Chartboost.didCloseRewardedVideo -= OnCloseRewarded;
		Chartboost.didDismissInterstitial -= OnCloseAd;
		Chartboost.didDismissRewardedVideo -= OnCloseRewarded;
	}

	void OnCloseAd(CBLocation loc)
	{
		if (AudioListener.pause)
		{
			AudioListener.pause = false;
		}

		CacheAds ();

		if (loc == CBLocation.locationFromName("RR_REWARD_IOS_BACKUP_FREECOINS")) {
			CoinRewardCallback ();
		} else if (loc == CBLocation.locationFromName("RR_REWARD_IOS_BACKUP_REVIVE")) {
			ReviveRewardCallback ();
		}
	}

	void OnDisplayRewardedVideo(CBLocation loc)
	{
		lastDisplayedRewardLocation = loc;
	}

	#endregion

	#region Standard Ads

	public void ShowAd (string zone = null, bool force = false)
	{
		if(GameSettings.instance.hasPurchasedIAP && !force) {
			return;
		}

		if(Chartboost.hasInterstitial(CBLocation.locationFromName(zone))) {
			Chartboost.showInterstitial (CBLocation.locationFromName (zone));
		} else {
			Chartboost.cacheInterstitial (CBLocation.locationFromName (zone));
			#if UNITY_ANDROID || UNITY_EDITOR_OSX || UNITY_EDITOR_WIN
			if (Advertisement.IsReady(zone))
			{
				Advertisement.Show (zone);
			}
			#endif
		}
	}

	#endregion

	#region Reward Ads

	public void ShowReward(string zone = "REWARD_FREECOINS")
	{
		if (!AudioListener.pause)
		{
			AudioListener.pause = true;
		}

		if(Chartboost.hasRewardedVideo(CBLocation.locationFromName (zone))) {
			Chartboost.showRewardedVideo (CBLocation.locationFromName (zone));
		} else {
            Chartboost.cacheRewardedVideo(CBLocation.locationFromName(zone));

			string unityAdsZone = string.Empty;

            if (zone == "REWARD_FREECOINS") {
				unityAdsZone = "rewardFreecoins";
			} else if (zone == "REWARD_REVIVE") {
				unityAdsZone = "rewardRevive";
			}

			#if UNITY_ANDROID || UNITY_EDITOR_OSX || UNITY_EDITOR_WIN
			if (Advertisement.IsReady(unityAdsZone))
			{
				ShowOptions opt = new ShowOptions();

				if(zone.Equals("REWARD_REVIVE")) {
					opt.resultCallback = (ShowResult result) => { ReviveRewardCallback(); };
				}
				else if(zone.Equals("REWARD_FREECOINS")) {
					opt.resultCallback = (ShowResult result) => { CoinRewardCallback(); };
				}

				Advertisement.Show (unityAdsZone, opt);
			}
			else if((zone.Equals("REWARD_REVIVE") && Chartboost.hasInterstitial(CBLocation.locationFromName("RR_REWARD_IOS_BACKUP_REVIVE"))) || (zone.Equals("REWARD_FREECOINS") && Chartboost.hasInterstitial(CBLocation.locationFromName("RR_REWARD_IOS_BACKUP_FREECOINS")))) {
			
				if(zone.Equals("REWARD_REVIVE") && Chartboost.hasInterstitial(CBLocation.locationFromName("RR_REWARD_IOS_BACKUP_REVIVE"))) {
					Chartboost.showInterstitial (CBLocation.locationFromName ("RR_REWARD_IOS_BACKUP_REVIVE"));
				} else if(zone.Equals("REWARD_FREECOINS") && Chartboost.hasInterstitial(CBLocation.locationFromName("RR_REWARD_IOS_BACKUP_FREECOINS"))) {
					Chartboost.showInterstitial (CBLocation.locationFromName ("RR_REWARD_IOS_BACKUP_FREECOINS"));
				}
			} else {
			#else
			if(true) {
			#endif
				if(zone.Equals("REWARD_REVIVE")) {
					ReviveRewardCallback();
				}
				else if(zone.Equals("REWARD_FREECOINS")) {
					CoinRewardCallback();
				}
				if (AudioListener.pause)
				{
					AudioListener.pause = false;
				}
			}
		}
	}

	void OnCloseRewarded(CBLocation loc)
	{
		OnCloseAd (loc);

		if (isEligibleForReward)
		{
			if (object.Equals(loc, CBLocation.locationFromName("REWARD_FREECOINS")))
			{
				CoinRewardCallback();
			}
			else if (object.Equals(loc, CBLocation.locationFromName("REWARD_REVIVE")))
			{
				ReviveRewardCallback();
			}
		}
		isEligibleForReward = false;

		CacheAds ();
	}

	void DidCompleteRewardedVideo (CBLocation loc, int rewardAmount)
	{
		isEligibleForReward = lastDisplayedRewardLocation == loc;
		
		lastDisplayedRewardLocation = null;

		OnCloseAd (loc);
	}

	public void ShowReviveReward(string zone = null)
	{
		ShowReward ("REWARD_REVIVE");
	}

	#endregion

	#region Actual Reward Code

	void CoinRewardCallback()
	{
		AudioListener.pause = false;
		StoreManager.instance.CreditRewardCoins ();
		GameSettings.instance.SetLastRewardTime (DateTime.UtcNow.AddSeconds(rewardCooldown).ToString());
	}

	void ReviveRewardCallback()
	{
		AudioListener.pause = false;
		GameSettings.instance.SetLastReviveRewardTime (DateTime.UtcNow.AddSeconds(reviveRewardCooldown).ToString());
	}

	public bool rewardIsReady
	{
		get{
			_rewardCooldownTime = System.DateTime.Parse (GameSettings.instance.saveData.lastRewardTime);
			return DateTime.Compare (DateTime.UtcNow, _rewardCooldownTime) > 0;
		}
	}

	public bool reviveRewardIsReady
	{
		get{
			_reviveRewardCooldownTime = DateTime.Parse (GameSettings.instance.saveData.lastReviveRewardTime);
			return DateTime.Compare (DateTime.UtcNow, _reviveRewardCooldownTime) > 0;
		}
	}

	public bool reviveRewardWasUsedThisSession
	{
		get{
			return GameSettings.instance.lastReviveRewardSession == GameSettings.instance.timesPlayed;
		}
	}

	public float reviveRewardPercentage
	{
		get{
			_reviveRewardCooldownTime = DateTime.Parse (GameSettings.instance.saveData.lastReviveRewardTime);
			return Mathf.Clamp01((float)(_reviveRewardCooldownTime - DateTime.UtcNow).TotalSeconds / reviveRewardCooldown);
		}
	}

	public bool hasCachedReward(string loc)
	{
		return Chartboost.hasRewardedVideo (CBLocation.locationFromName(loc));
	}

	public bool hasCachedInterstitial(string loc)
	{
		return Chartboost.hasInterstitial (CBLocation.locationFromName(loc));
	}

	#endregion

	#region Standard Singleton code

	private static AdManager _instance;

	public static AdManager instance
	{
		get{
			if(_instance == null) {
				_instance = FindObjectOfType<AdManager>();
			}
			return _instance;
		}
	}

	#endregion
}
