// Stands in for the Chartboost ad SDK: it caches nothing and has no ad to show.
using System;
using UnityEngine;

namespace ChartboostSDK {
	public static class Chartboost {
		// Never raised: no ad is ever displayed.
		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didDismissRewardedVideo;

		public static void setAutoCacheAds(bool autoCacheAds) {
		}

		public static bool hasRewardedVideo(CBLocation location) {
			return false;
		}

		public static void cacheRewardedVideo(CBLocation location) {
		}

		public static bool hasInterstitial(CBLocation location) {
			return false;
		}

		public static void cacheInterstitial(CBLocation location) {
		}

		public static void showInterstitial(CBLocation location) {
			Engine.Report("Interstitial " + location + ": no ad");
		}

		public static void showRewardedVideo(CBLocation location) {
			Engine.Report("Rewarded video " + location + ": no ad");
		}
	}
}
