/*
 * Runs the in-game overlay UI: each button has touch-down and touch-up handlers that swap tk2d
 * sprites and turn bgCollider off while the button is held. Pausing goes through
 * AlternatePauseGame or PauseGame. Both raise OnPause with the state from before the change, set
 * Time.timeScale and then flip the shared isPaused flag. Collecting an ad sign pauses the game and
 * opens the ad panel, and Chartboost's close and dismiss callbacks re-enable the big unpause
 * button. Mute state is kept in PlayerPrefs, and the Twitter path initializes Soomla once, logs in
 * if needed and tweets the final score.
 */
using UnityEngine;

using ChartboostSDK;

using Soomla.Profile;

public class UIManager : MonoBehaviour 
{ 
	public delegate void UIAction(bool isOn);
	/// <summary>
	/// Listeners receive isPaused as it was before the change, so true means the game is about to
	/// resume.
	/// </summary>
	public static event UIAction OnPause;

	public GameObject menuButton;
	public GameObject soundButton;
	public GameObject pauseButton;
	public GameObject PauseButtonContainer;
	public GameObject unpauseButton;
	public GameObject retryButton;
	public GameObject confirmButton;
	public GameObject cancelButton;
	public GameObject confirmAdButton;
	public GameObject dismissAdButton;
	public GameObject unpauseBigButton;
	public GameObject GameCenterGraphic;
	public GameObject ExitConfirmationGO;
	public GameObject PausedGameGO;
	public GameObject AdContainerGO;
	public GameObject PointsContainerGO;
	
	/// <summary>
	/// Disabled on every button press and re-enabled on release, so the background collider is off
	/// only while a button is held.
	/// </summary>
	public BoxCollider2D bgCollider;

	/// <summary>
	/// Only the two pause methods toggle this flag, each right after setting Time.timeScale, so
	/// pause changes should go through them to keep the two in step.
	/// </summary>
	bool isPaused = false;
	bool isMuted = false;
	
	public GUIText FinalScoreGUI;

	/// <summary>
	/// Static, so it keeps its value across scene loads and SoomlaProfile.Initialize runs at most
	/// once per process.
	/// </summary>
	static bool hasInitSocial = false;
	
	/// <summary>
	/// Subscribes to static events and must match OnDisable exactly, or the static events would
	/// keep calling handlers on a disabled or destroyed instance.
	/// </summary>
	void OnEnable()
	{
		Ship.OnAdSignCollected += HandleOnAdSignCollected;
		GameplayManager.OnGameOver += HandleOnGameOver;
		
		ProfileEvents.OnLoginFailed += onLoginFailed;
		ProfileEvents.OnLoginFinished += onLoginFinished;
		ProfileEvents.OnSocialActionFailed +=  onSocialActionFailed;
		ProfileEvents.OnSocialActionFinished += onSocialActionFinished;
		
		Chartboost.didDismissRewardedVideo += HandledidDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo += HandledidCloseRewardedVideo;
	}

	void OnDisable()
	{
		Ship.OnAdSignCollected -= HandleOnAdSignCollected;
		GameplayManager.OnGameOver -= HandleOnGameOver;
		
		ProfileEvents.OnLoginFailed -= onLoginFailed;
		ProfileEvents.OnLoginFinished -= onLoginFinished;
		ProfileEvents.OnSocialActionFailed -=  onSocialActionFailed;
		ProfileEvents.OnSocialActionFinished -= onSocialActionFinished;
		
		Chartboost.didDismissRewardedVideo -= HandledidDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo -= HandledidCloseRewardedVideo;
	}

	/// <summary>
	/// Awake runs before Start, so the mute state and button sprites are set before the first frame
	/// is drawn.
	/// </summary>
	void Awake()
	{
		InitSocialSettings();
		InitAudioSettings();
	}

	// Use this for initialization
	void Start () 
	{
		DialogManager.Instance.SetLabel("Ok", "Cancel", "Close");
	}

	public void onLoginFailed(Provider provider, string errorMessage, string payload) {
		Debug.Log("#onLoginFailed:" + provider + errorMessage + payload);
	}
	public void onLoginFinished(UserProfile userProfileJson, string payload) {
		Debug.Log("#onLoginFinished:" + userProfileJson + payload);
		// LoadTwitter's login branch ends here, so both of its branches end in the same Tweet
		// call.
		Tweet();
	}
	public void onSocialActionFailed(Provider provider, SocialActionType socialAction, string errorMessage, string payload) {
		Debug.Log("#onSocialActionFailed:" + provider + socialAction + errorMessage + payload);
	}
	public void onSocialActionFinished(Provider provider, SocialActionType socialAction, string payload) {
		Debug.Log("#onSocialActionFinished:" + provider + socialAction + payload);
		// Only a completed Twitter status update shows the confirmation, and the empty delegate
		// ignores the dialog result.
		if(provider == Provider.TWITTER && socialAction == SocialActionType.UPDATE_STATUS)
			DialogManager.Instance.ShowSubmitDialog("Tweet sent. :)", delegate(bool result){});
	}
	
	
	void LoadMenuLevel()
	{
		if(isPaused) Time.timeScale = 1f;
		OpenAlert();
	}
	
	void OnDownMenu()
	{
		bgCollider.enabled = false;
		menuButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_menu_on01");
	}
	void OnUpMenu()
	{
		bgCollider.enabled = true;
		menuButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_menu_off01");
	}
	
	/// <summary>
	/// Trace: while playing (isPaused false), AlternatePauseGame pauses, isPaused becomes true, the
	/// exit confirmation shows and the pause buttons hide. If it is called again while paused, the
	/// game resumes and the confirmation hides. After game over it loads Menu directly.
	/// </summary>
	void OpenAlert()
	{
		if(!GameplayManager.Instance.isGameOver)
		{
			AlternatePauseGame(false);

			if(isPaused)
			{
				ExitConfirmationGO.SetActive(true);
				PauseButtonContainer.SetActive(false);
			}
			else
			{
				ExitConfirmationGO.SetActive(false);
				PauseButtonContainer.SetActive(true);
			}

			ExternalManagers.Instance.IncrementAndCheckInterstitial();
		}
		else
		{
			CallMenu();
		}

	}
	
	void OnDownConfirmExit()
	{
		bgCollider.enabled = false;

		confirmButton.SetActive(true);
	}
	void OnUpConfirmExit()
	{
		bgCollider.enabled = true;
		// The confirmation was opened while paused, so this toggle resumes and restores
		// Time.timeScale to 1 before the Menu scene loads.
		AlternatePauseGame(false);

		confirmButton.SetActive(false);
        ExitConfirmationGO.SetActive(false);
		
		CallMenu();
	}
	
	void CallMenu()
	{
		Application.LoadLevel("Menu");
	}

	void OnDownCancelExit()
	{
		bgCollider.enabled = false;

		cancelButton.SetActive(true);
	}
	void OnUpCancelExit()
	{
		bgCollider.enabled = true;
		// Cancelling toggles back out of the pause that OpenAlert entered, and shows the pause
		// buttons again.
		AlternatePauseGame(false);

		cancelButton.SetActive(false);
        ExitConfirmationGO.SetActive(false);
		PauseButtonContainer.SetActive(true);
	}

	void InitAudioSettings()
	{
		// GetInt returns 0 for a missing key, so on a first run with nothing saved the game starts
		// muted.
		isMuted = (PlayerPrefs.GetInt("SettingsGlobalVolune") == 0);
		if(isMuted)
		{
			AudioListener.volume = 0f;
			soundButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_sound_off01");
		}
		else
		{
			AudioListener.volume = 1f;
			soundButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_sound_on01");
		}
	}

	void OnDownSoundClicked()
	{
		bgCollider.enabled = false;
	}
	void OnUpSoundClicked()
	{
		bgCollider.enabled = true;
	}
	
	/// <summary>
	/// Flips mute and saves 1 or 0 under the key that InitAudioSettings reads.
	/// </summary>
	void OnSoundClicked()
	{
		if(isMuted)
		{
			isMuted = false;
			AudioListener.volume = 1f;
			soundButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_sound_on01");

			PlayerPrefs.SetInt("SettingsGlobalVolune", 1);
		}
		else
		{
			isMuted = true;
			AudioListener.volume = 0f;
			soundButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_sound_off01");

			PlayerPrefs.SetInt("SettingsGlobalVolune", 0);
		}
	}
	
	/// <summary>
	/// Always flips the current state. The argument only decides whether PausedGameGO is shown or
	/// hidden too, not which way the pause goes.
	/// </summary>
	public void AlternatePauseGame(bool showPausedGameUI)
	{
		Debug.Log("AlternatePauseGame");
		if(isPaused)
		{
			if(OnPause != null) OnPause(isPaused);

			if(showPausedGameUI) PausedGameGO.SetActive(false);
			Time.timeScale = 1f;
		}
		else
		{
			if(OnPause != null) OnPause(isPaused);

			if(showPausedGameUI) PausedGameGO.SetActive(true);
			Time.timeScale = 0f;
		}
		
		isPaused = !isPaused;
	}

	public void PauseGame()
	{
		// Always requests the opposite state, so it never hits the early return below.
		PauseGame(!isPaused);
	}

	public void PauseGame(bool pause)
	{
		Debug.Log("PAUSEGAME:" + pause);
		// Returns early when the game is already in the requested state, so OnPause fires only on
		// a real change, with the state from before it as in AlternatePauseGame, and isPaused stays
		// in step with the toggle at the end.
		if((pause == true && isPaused == true) || (pause == false && isPaused == false))
		{
			return;
		}

		if(OnPause != null) OnPause(isPaused);

		// The paused panel and the points display are kept opposite to each other.
		PausedGameGO.SetActive(pause);
		PointsContainerGO.SetActive(!pause);
		if(pause)
		{
			Time.timeScale = 0f;
			menuButton.transform.parent.gameObject.SetActive(false);
			soundButton.transform.parent.gameObject.SetActive(false);
			
			// Pausing mutes only in memory and writes nothing to PlayerPrefs. On resume,
			// InitAudioSettings reads the saved value back, restoring the player's choice.
			isMuted = true;
			AudioListener.volume = 0f;
			soundButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_sound_off01");
		}
		else
		{
			// Re-enables the big unpause collider that OpenAdContainer turns off.
			unpauseBigButton.GetComponent<BoxCollider>().enabled = true;
			Time.timeScale = 1f;
			menuButton.transform.parent.gameObject.SetActive(true);
			soundButton.transform.parent.gameObject.SetActive(true);

			InitAudioSettings();
		}

		isPaused = !isPaused;
	}
	
	void OnDownPause()
	{
		bgCollider.enabled = false;
		pauseButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_pause_on01");
	}
	void OnUpPause()
	{
		bgCollider.enabled = true;
		pauseButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_pause_off01");
	}
	
	
	void OnDownUnpause()
	{
		unpauseButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_paused_on01");
	}
	void OnUpUnpause()
	{
		unpauseButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_paused_off01");
	}
	
	void RetryGame()
	{
		// Time.timeScale is global and carries across scene loads, so a paused game would reload
		// frozen without this reset.
		if(isPaused) Time.timeScale = 1f;
		Application.LoadLevel("Gameplay");
	}
	

	void OnDownRetry()
	{
		retryButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_playagain_on01");
	}
	void OnUpRetry()
	{
		retryButton.GetComponent<tk2dSprite>().SetSprite("UI_menu_playagain_off01");
	}
	
	void InitSocialSettings()
	{
		GameCenterGraphic.GetComponent<tk2dSprite>().SetSprite("gp_button");
	}
	
	
	void LoadGameCenter()
	{
		UnityEngine.Social.ShowAchievementsUI();
	}
	
	/// <summary>
	/// The ad panel and the pause buttons are kept opposite. The big unpause collider is turned off
	/// both on open and on close; PauseGame(false) or the Chartboost callbacks turn it back on.
	/// </summary>
	void OpenAdContainer(bool open)
	{
		AdContainerGO.SetActive(open);

		PauseButtonContainer.SetActive(!open);
		unpauseButton.GetComponent<MeshRenderer>().enabled = !open;

		unpauseBigButton.GetComponent<BoxCollider>().enabled = false;
	}

	void HandleOnAdSignCollected ()
	{
		// Pausing first and then opening the panel leaves PauseButtonContainer hidden by the ad
		// panel.
		PauseGame(true);
		OpenAdContainer(true);
	}
	
	void OnDownOpenAd()
	{
		bgCollider.enabled = false;
		confirmAdButton.SetActive(true);
	}
	/// <summary>
	/// Shows the rewarded video and then caches the next one. The game stays paused, and the first
	/// tagged ad sign found is returned to the pool.
	/// </summary>
	void OnUpOpenAd()
	{
		confirmAdButton.SetActive(false);
		OpenAdContainer(false);
		
		Chartboost.showRewardedVideo(CBLocation.Default);
		Chartboost.cacheRewardedVideo(CBLocation.Default);
		
		bgCollider.enabled = true;
		
		GameObject ad = GameObject.FindWithTag(TagManager.TAG_AD_SIGN);
		if(ad != null)
		{
			PoolManager.Instance.Add(ad.tag, ad);
		}
	}
	void OnDownDismissAd()
	{
		bgCollider.enabled = false;
		dismissAdButton.SetActive(true);
	}
	void OnUpDismissAd()
	{
		dismissAdButton.SetActive(false);
		OpenAdContainer(false);
		
		bgCollider.enabled = true;
		
		// Dismissing the ad resumes the game, which also turns the big unpause collider back on.
		PauseGame(false);
	}
	
	void HandleOnGameOver ()
	{
		// Closes the ad panel so it does not stay open over the game-over screen.
		OpenAdContainer(false);
	}
	
	void HandledidCloseRewardedVideo (CBLocation obj)
	{
		unpauseBigButton.GetComponent<BoxCollider>().enabled = true;
	}
	void HandledidDismissRewardedVideo (CBLocation obj)
	{
		unpauseBigButton.GetComponent<BoxCollider>().enabled = true;
	}
	
	void LoadTwitter()
	{
		if(!hasInitSocial)
		{
			hasInitSocial = true;
			// Initializes Soomla once; a login that is not finished goes through onLoginFinished,
			// which then tweets.
			SoomlaProfile.Initialize();
		}

		if(SoomlaProfile.IsLoggedIn(Provider.TWITTER))
			Tweet();
		else
			SoomlaProfile.Login(Provider.TWITTER, string.Empty, null);
	}
	
	void Tweet()
	{
		string APP_TWITTERLINK = "http://play.google.com/store/apps/details?id=com.lanralix.spaceminer";
		
		// The tweet carries whatever FinalScoreGUI shows at the time of the call.
		string twitterMessage = "You will never destroy more meteors than me! -> " + FinalScoreGUI.text + " #MeteorMiner " + APP_TWITTERLINK;
		
		SoomlaProfile.UpdateStatus(Provider.TWITTER, twitterMessage, string.Empty, null);
	}
}
