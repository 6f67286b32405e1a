/*
 * Drives the in-game UI by pressing UIManager buttons: pause, the exit confirmation, retry and
 * menu after a game over, the sound toggle, the rewarded-video ad sign, interstitials, tweeting
 * and achievements. Tests start from Play.Game or the GameOver helper, press buttons by method
 * name through Play.Run, and check active objects, Time.timeScale, AudioListener.volume,
 * PlayerPrefs and the printed log. GameOver ends a game by leaving energy at 2 and waiting one
 * second.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class InGameTests
{
	/// <summary>
	/// Looked up on every use rather than kept, so it always finds the manager in the scene that is
	/// loaded now.
	/// </summary>
	static UIManager UI { get { return Play.Get<UIManager>("UIManager"); } }

	static GameplayManager GameOver()
	{
		GameplayManager manager = Play.Game();
		manager.Energy = 2;
		Play.Run("wait 1");
		return manager;
	}

	[Fact]
	public void PauseMutesWithoutStoringAndStopsTheEngineThenResumes()
	{
		Play.Game();
		UIManager ui = UI;
		Play.Run("press UIManager PauseGame");
		Assert.True(ui.PausedGameGO.activeSelf);
		Assert.False(ui.PointsContainerGO.activeSelf);
		Assert.False(ui.menuButton.activeInHierarchy);
		Assert.False(ui.soundButton.activeInHierarchy);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(0, AudioListener.volume);
		// Pausing sets the volume to 0 but leaves the stored setting at 1, so sound comes back on
		// resume; the log ends with the pause flag and the engine stopping.
		Assert.Equal(1, PlayerPrefs.GetInt("SettingsGlobalVolune"));
		Assert.EndsWith("PAUSEGAME:True\nSound: Engine stops\n", Play.Printed);

		Play.Run("press UIManager PauseGame");
		Assert.False(ui.PausedGameGO.activeSelf);
		Assert.True(ui.soundButton.activeInHierarchy);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, AudioListener.volume);
		Assert.EndsWith("PAUSEGAME:False\nSound: Engine plays engine_loop\n", Play.Printed);
	}

	[Fact]
	public void MenuButtonAsksToConfirmAndCancelResumes()
	{
		Play.Game();
		UIManager ui = UI;
		// Pressing the menu button down disables the background collider and shows the on sprite;
		// the up press and LoadMenuLevel then re-enable it and open the confirmation with time
		// frozen.
		Play.Run("press UIManager OnDownMenu");
		Assert.False(ui.bgCollider.enabled);
		Assert.Equal("UI_menu_menu_on01", ui.menuButton.GetComponent<tk2dSprite>().spriteName);
		Play.Run("press UIManager OnUpMenu", "press UIManager LoadMenuLevel");
		Assert.True(ui.bgCollider.enabled);
		Assert.True(ui.ExitConfirmationGO.activeSelf);
		Assert.Equal(0, Time.timeScale);

		// Cancel closes the confirmation, brings back the pause buttons and restarts time;
		// confirming on a second try loads the menu with time running.
		Play.Run("press UIManager OnDownCancelExit");
		Assert.True(ui.cancelButton.activeSelf);
		Play.Run("press UIManager OnUpCancelExit");
		Assert.False(ui.ExitConfirmationGO.activeSelf);
		Assert.True(ui.PauseButtonContainer.activeSelf);
		Assert.Equal(1, Time.timeScale);

		Play.Run("press UIManager LoadMenuLevel", "press UIManager OnUpConfirmExit");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void AfterGameOverMenuLeavesAtOnceAndRetryStartsWithoutCountdown()
	{
		GameOver();
		// Retry after a game over loads gameplay with time running, and a second later the ship is
		// there and the countdown label is hidden.
		Play.Run("press UIManager RetryGame", "wait 1");
		Assert.Equal("Gameplay", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
		Assert.NotNull(GameObject.FindWithTag("Player"));
		Assert.False(Play.Get<BootstrapGameplay>("Bootstrap").guiTxtCountdown.gameObject.activeSelf);

		GameOver();
		// After a game over the menu button loads the menu at once, with no confirmation.
		Play.Run("press UIManager LoadMenuLevel");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void SoundButtonInGameSharesTheMenusChoice()
	{
		Play.Game();
		// Sound turned off in game stays off on the menu: the volume is still 0 and the menu's
		// SoundButton shows the off sprite.
		Play.Run("press UIManager OnSoundClicked");
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("UI_menu_sound_off01", UI.soundButton.GetComponent<tk2dSprite>().spriteName);
		Play.Run("press UIManager LoadMenuLevel", "press UIManager OnUpConfirmExit");

		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("UI_menu_sound_off01", Play.Get<tk2dSprite>("SoundButton").spriteName);
	}

	[Fact]
	public void AdSignOpensTheAdAndTheVideoRefillsEnergyAndStartsAFrenzy()
	{
		GameplayManager manager = Play.Game();
		UIManager ui = UI;
		SpawnerManager spawner = Play.Get<SpawnerManager>("SpawnerManager");
		// Type 4 spawns the ad sign; touching it opens the ad panel and freezes time.
		spawner.CreateObject(4);
		GameObject sign = GameObject.FindWithTag("AdSign");
		manager.Energy = 40;
		Host.Touch(Play.Pixel(sign), 0);
		Assert.True(ui.AdContainerGO.activeSelf);
		Assert.Equal(0, Time.timeScale);

		// The video fills energy to MaxEnergyBar, removes the sign, raises the asteroid cap to 24
		// and enables the big unpause collider.
		Play.Run("press UIManager OnUpOpenAd");
		Assert.Contains("Chartboost: rewarded video played", Play.Printed);
		Assert.Equal(manager.MaxEnergyBar, manager.Energy);
		Assert.False(sign.activeSelf);
		Assert.Equal(24, spawner.ObjectsToSpawn[1].MaxActiveObjects);
		Assert.True(ui.unpauseBigButton.GetComponent<BoxCollider>().enabled);

		// Pressing PauseGame here leaves time running; the cap of 24 still holds after 5 s and is
		// back to 6 after five more.
		Play.Run("wait 5", "press UIManager PauseGame");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(24, spawner.ObjectsToSpawn[1].MaxActiveObjects);
		Play.Run("wait 5");
		Assert.Equal(6, spawner.ObjectsToSpawn[1].MaxActiveObjects);
	}

	[Fact]
	public void DismissingTheAdClosesItAndResumes()
	{
		Play.Game();
		UIManager ui = UI;
		Play.Get<SpawnerManager>("SpawnerManager").CreateObject(4);
		Host.Touch(Play.Pixel(GameObject.FindWithTag("AdSign")), 0);
		Play.Run("press UIManager OnUpDismissAd");

		Assert.False(ui.AdContainerGO.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("rewarded video played", Play.Printed);
	}

	[Fact]
	public void AdSignStaysOnlyWhileAVideoIsReady()
	{
		GameplayManager manager = Play.Game();
		SpawnerManager spawner = Play.Get<SpawnerManager>("SpawnerManager");
		// The first show uses the ready video, so no sign is made and the failure flag stays
		// false.
		ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
		spawner.CreateObject(4);
		Assert.Null(GameObject.FindWithTag("AdSign"));
		Assert.False(manager.GetDidFailToCacheVideoAds());

		// A second show sets the failure flag; the next spawn attempt clears it, and a video is
		// ready again.
		ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
		Assert.True(manager.GetDidFailToCacheVideoAds());
		spawner.CreateObject(4);
		Assert.False(manager.GetDidFailToCacheVideoAds());
		Assert.True(ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default));
	}

	[Fact]
	public void EveryThirdCallShowsAnInterstitialCountedAcrossRuns()
	{
		// The count is kept in this file across two boots: the first two LoadMenuLevel presses
		// show nothing, and the third shows an interstitial and resets the count to 0.
		string prefs = Play.TempFile();
		Play.Boot(prefs);
		Play.Run("press MenuManager TapAnywhere", "wait 5", "press UIManager LoadMenuLevel", "press UIManager OnUpCancelExit",
			"press UIManager LoadMenuLevel", "press UIManager OnUpConfirmExit");
		Assert.DoesNotContain("interstitial", Play.Printed);
		Play.Boot(prefs);
		Play.Run("press MenuManager TapAnywhere", "wait 5", "press UIManager LoadMenuLevel");
		File.Delete(prefs);

		Assert.Contains("Chartboost: interstitial shown at Default", Play.Printed);
		Assert.Equal(0, PlayerPrefs.GetInt("interstitial_count"));
	}

	[Fact]
	public void TweetLogsInPostsTheScoreAndReportsBothAchievements()
	{
		GameplayManager manager = GameOver();
		Play.Run("press UIManager LoadTwitter");

		// After a game over the tweet posts the final score, confirms in a dialog and reports both
		// Twitter achievements.
		Assert.Contains("status posted: You will never destroy more meteors than me! -> " + manager.FinalScoreGUI.text + " ", Play.Printed);
		Assert.Contains("Dialog: Tweet sent. :)", Play.Printed);
		Assert.Contains("Reporting achievement YOUR_ACHIEVEMENT_ID_CONNECT_TWITTER", Play.Printed);
		Assert.Contains("Reporting achievement YOUR_ACHIEVEMENT_ID_TWEET", Play.Printed);
	}

	[Fact]
	public void AchievementsButtonInGameShowsThem()
	{
		Play.Game();
		Play.Run("press UIManager LoadGameCenter");
		Assert.Contains("Play Games achievements:", Play.Printed);
	}
}
