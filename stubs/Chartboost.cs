// Stand-in for the Chartboost ad network plug-in (ChartboostSDK). No ads are fetched: caching a
// rewarded video makes one ready, showing a ready one plays it to the end and uses it up, showing
// none fails, and an interstitial is printed as shown.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public static readonly CBLocation Default = new CBLocation("Default");
		public override string ToString() { return name; }
	}

	public enum CBImpressionError { NoAdFound }

	public static class Chartboost
	{
		static bool videoReady;

		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
#pragma warning disable 67 // a video here always plays to the end, so it is never dismissed
		public static event Action<CBLocation> didDismissRewardedVideo;
#pragma warning restore 67
		public static event Action<CBLocation> didCloseRewardedVideo;

		internal static void Reset() { videoReady = false; }

		public static void cacheInterstitial(CBLocation location) { }

		public static void showInterstitial(CBLocation location) { Debug.Log("Chartboost: interstitial shown at " + location); }

		public static void cacheRewardedVideo(CBLocation location)
		{
			videoReady = true;
			if (didCacheRewardedVideo != null)
				didCacheRewardedVideo(location);
		}

		public static bool hasRewardedVideo(CBLocation location) { return videoReady; }

		public static void showRewardedVideo(CBLocation location)
		{
			if (!videoReady) {
				if (didFailToLoadRewardedVideo != null)
					didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
				return;
			}
			videoReady = false;
			Debug.Log("Chartboost: rewarded video played at " + location);
			if (didCompleteRewardedVideo != null)
				didCompleteRewardedVideo(location, 1);
			if (didCloseRewardedVideo != null)
				didCloseRewardedVideo(location);
		}
	}
}
