/*
 * Static strings for the app version, the app identifier and two Chartboost location labels.
 */
using UnityEngine;

public class Lanralix : MonoBehaviour {
	// APP INFORMATION
	public static string VersionNumber = "1.0";
	public static string AppID = "com.lanralix.spaceminer";
	
	// CHARTBOOST
	public static string ChartboostVideo = "Video";
	public static string ChartboostInterstitial = "Interstitial";
}
