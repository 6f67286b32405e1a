/*
 * Drives the main menu. On wake it shows the main panel, compares now with the last saved play
 * time and sets the GameCenterGraphic sprite. On start it sets first-run audio defaults, applies
 * the saved mute state and activates Google Play Games with a delayed sign-in. Button handlers
 * toggle the info panel and sound, open achievements, and load gameplay after a one-second wait.
 */
using UnityEngine;
using System.Collections;
using System;
using Prime31;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

public class MenuManager : MonoBehaviour {
	public GameObject openInfoButton;
	public GameObject mainUI;
	public GameObject infoUI;
	public GameObject SoundButton;
	public GameObject GameCenterGraphic;

	bool isMuted;
	bool isPaused;
	
	public delegate void GameCenterAction();
	public static event GameCenterAction OnPlayerCameBack;

	[SerializeField] private string flurryiOS = string.Empty;

	// The public property gets the instance value
	private static UIManager _instance;
	public static UIManager Instance
	{
		get
		{
			// If _instance hasn't been set yet, we grab it from the scene!
			// This will only happen the first time this reference is used.
			if(_instance == null)
				_instance = GameObject.FindObjectOfType<UIManager>();
			return _instance;
		}
	}

	void Awake() {
		CloseInfo ();

		CheckDate ();

		GameCenterGraphic.GetComponent<tk2dSprite>().SetSprite ("gp_button");
	}

	void OnEnable() {
	}

	// Use this for initialization
	void Start () {
		// GetInt returns 0 for a missing key, so without this first-run write the sound setting
		// would read as muted.
		if (PlayerPrefs.GetInt ("FirstRun") == 0) {
			PlayerPrefs.SetInt ("FirstRun", 1);
			PlayerPrefs.SetInt ("SettingsGlobalVolune", 1);
		}

		InitAudioSettings();
		InitGooglePlayServices();
	}

	void CheckDate() {
		DateTime now = DateTime.Now;

		string lastDayPlayed = PlayerPrefs.GetString(GameCenter.LAST_DAY_PLAYED);

		if (!String.IsNullOrEmpty(lastDayPlayed)) {
			long storedDate = System.Convert.ToInt64(lastDayPlayed);
			
			DateTime theDate = DateTime.FromBinary(storedDate);
			
			// Counts whole days elapsed: 30 hours ago gives 1 and raises the event, while 23 hours
			// gives 0. Listeners must already be subscribed when this Awake runs.
			if (now.Subtract(theDate).Days >= 1) {
				if (OnPlayerCameBack != null) {
					OnPlayerCameBack();
				}				
			}
		}

		// Always overwritten, so the next launch compares against this session.
		PlayerPrefs.SetString(GameCenter.LAST_DAY_PLAYED, now.ToBinary().ToString());
		
		print("Saving this date to prefs: " + now);
	}

	IEnumerator TapAnywhere() {
		if (!GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated()) {
			SocialAuthenticate();
		}
		// The sign-in attempt is not awaited; the scene loads after one second either way.
		yield return new WaitForSeconds(1);

		Application.LoadLevel("Gameplay");
	}

	void OpenInfo() {
		mainUI.SetActive(false);
		infoUI.SetActive(true);
		FlurryManagerOpen.logEvent("OpenInfo");
	}
	
	void OnDownOpenInfo() {
		openInfoButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_help_on01");
	}
	
	void OnUpOpenInfo() {
		openInfoButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_help_off01");
	}
	
	void CloseInfo() {
		mainUI.SetActive(true);
		infoUI.SetActive(false);
	}

	void InitGooglePlayServices() {
		// Activate the Google Play Games platform
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		GooglePlayGames.PlayGamesPlatform.Activate();
		// Sign-in is delayed one second after activation.
		Invoke ("SocialAuthenticate", 1);
	}

	void SocialAuthenticate() {
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				Debug.Log("Google Play Services auth succeeded");
			} else {
				Debug.Log("Google Play Services auth failed");
			}
		});
	}

	void InitAudioSettings() {
		// Start and OnSoundClicked use the same preference key, so all three must keep this exact
		// spelling.
		isMuted = PlayerPrefs.GetInt("SettingsGlobalVolune") == 0;
		
		if (isMuted) {
			AudioListener.volume = 0;
			SoundButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_sound_off01");
		} else {
			AudioListener.volume = 1;
			SoundButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_sound_on01");
		}
	}

	void OnSoundClicked() {
		if (isMuted) {
			isMuted = false;
			AudioListener.volume = 1;
			SoundButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_sound_on01");
			PlayerPrefs.SetInt("SettingsGlobalVolune", 1);
		} else {
			isMuted = true;
			AudioListener.volume = 0;
			SoundButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_sound_off01");
			PlayerPrefs.SetInt("SettingsGlobalVolune", 0);
		}
	}

	void LoadGameCenter() {
		if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated()) {
			Social.ShowAchievementsUI();
		} else {
			// Without sign-in this only starts authentication; achievements are shown only on a
			// later call.
			SocialAuthenticate();
		}
	}
}
