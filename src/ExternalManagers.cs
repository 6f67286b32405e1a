/*
 * Shows a Chartboost interstitial on every third call, keeping the count in PlayerPrefs so it
 * carries across sessions. Instance finds the scene object lazily.
 */
using UnityEngine;
using ChartboostSDK;

public class ExternalManagers : MonoBehaviour {
	private static ExternalManagers _instance;
	
	public static ExternalManagers Instance {
		get {
			if (_instance == null) {
				_instance = GameObject.FindObjectOfType<ExternalManagers> ();
			}
			return _instance;
		}
	}
	
	public void IncrementAndCheckInterstitial() {
		int iCount = PlayerPrefs.GetInt("interstitial_count");

		iCount++;

		if (iCount == 3) {
			iCount = 0;
			Chartboost.showInterstitial(CBLocation.Default);
		}

		PlayerPrefs.SetInt("interstitial_count", iCount);
	}
}
