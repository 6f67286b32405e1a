/*
 * Drives the menu scene through the Play helpers and checks the results. Each test boots the host,
 * feeds it command lines such as button presses and timed waits, then asserts on engine state
 * (volume, prefs, active objects, loaded level) and on the console text the game printed. Tests
 * whose prefs must outlive a reboot pass Boot a temp file and delete it afterwards; the rest keep
 * prefs in memory.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static string Sprite(string objectName) { return Play.Get<tk2dSprite>(objectName).spriteName; }

	[Fact]
	public void FirstLaunchTurnsSoundOnAndTheButtonTogglesAndStoresIt()
	{
		Play.Boot();
		Assert.Equal(1, PlayerPrefs.GetInt("FirstRun"));
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal("UI_menu_sound_on01", Sprite("SoundButton"));

		Play.Run("press MenuManager OnSoundClicked");
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("UI_menu_sound_off01", Sprite("SoundButton"));
		// The default of -1 makes this fail if the key was never written, instead of passing on a
		// default of 0.
		Assert.Equal(0, PlayerPrefs.GetInt("SettingsGlobalVolune", -1));

		Play.Run("press MenuManager OnSoundClicked");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal("UI_menu_sound_on01", Sprite("SoundButton"));
	}

	[Fact]
	public void MutedChoiceLastsIntoTheNextRun()
	{
		string prefs = Play.TempFile();
		Play.Boot(prefs);
		Play.Run("press MenuManager OnSoundClicked");
		// Booting again with the same file makes the second run read the mute choice back from
		// disk. The asserts below read engine state, so deleting the file first does not affect
		// them.
		Play.Boot(prefs);
		File.Delete(prefs);

		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("UI_menu_sound_off01", Sprite("SoundButton"));
	}

	[Fact]
	public void InfoScreenOpensAndClosesWithItsButtonSprites()
	{
		Play.Boot();
		MenuManager menu = Play.Get<MenuManager>("MenuManager");
		// Press-down and release only swap the Info button sprite; the panels are switched by the
		// separate OpenInfo call.
		Play.Run("press MenuManager OnDownOpenInfo");
		Assert.Equal("UI_menu_help_on01", Sprite("InfoButton"));
		Play.Run("press MenuManager OnUpOpenInfo");
		Assert.Equal("UI_menu_help_off01", Sprite("InfoButton"));

		Play.Run("press MenuManager OpenInfo");
		Assert.False(menu.mainUI.activeSelf);
		Assert.True(menu.infoUI.activeSelf);
		Assert.Contains("Flurry: OpenInfo", Play.Printed);

		Play.Run("press MenuManager CloseInfo");
		Assert.True(menu.mainUI.activeSelf);
		Assert.False(menu.infoUI.activeSelf);
	}

	[Fact]
	public void SignsInOneSecondAfterStartAndThenShowsAchievements()
	{
		Play.Boot();
		Play.Run("wait 0.9");
		Assert.DoesNotContain("auth succeeded", Play.Printed);
		// The waits total 1.1 seconds, so sign-in, which has not happened at 0.9, must fall
		// between 0.9 and 1.1 seconds after boot.
		Play.Run("wait 0.2", "press MenuManager LoadGameCenter");

		Assert.Contains("Google Play Services auth succeeded", Play.Printed);
		Assert.Contains("Play Games achievements:", Play.Printed);
	}

	[Fact]
	public void AchievementsBeforeSignInAskToSignInInstead()
	{
		Play.Boot();
		// Pressed before the timed sign-in, LoadGameCenter authenticates instead of listing
		// achievements.
		Play.Run("press MenuManager LoadGameCenter");

		Assert.Contains("Google Play Services auth succeeded", Play.Printed);
		Assert.DoesNotContain("Play Games achievements:", Play.Printed);
	}

	[Fact]
	public void TapAnywhereSignsInAndLoadsGameplayASecondLater()
	{
		Play.Boot();
		Play.Run("press MenuManager TapAnywhere");
		Assert.Contains("Google Play Services auth succeeded", Play.Printed);
		Play.Run("wait 0.9");
		Assert.Equal("Menu", Application.loadedLevelName);
		Play.Run("wait 0.2");
		// The level is still Menu at 0.9 seconds and Gameplay by 1.1, so the load follows the tap
		// by about one second.
		Assert.Equal("Gameplay", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(48, true)]
	[InlineData(2, false)]
	public void ComingBackAfterADayReportsTheCameBackAchievement(int hoursAgo, bool reported)
	{
		string prefs = Play.TempFile();
		// Seeds the prefs file with last_day_played as a DateTime.ToBinary value from hoursAgo
		// earlier. With 48 hours the achievement is reported; with 2 it is not.
		File.WriteAllText(prefs, "{\"strings\":{\"last_day_played\":\"" + DateTime.Now.AddHours(-hoursAgo).ToBinary() + "\"}}");
		Play.Boot(prefs);
		string stored = File.ReadAllText(prefs);
		File.Delete(prefs);

		Assert.Equal(reported, Play.Printed.Contains("Reporting achievement YOUR_ACHIEVEMENT_ID_PLAYER_CAME_BACK"));
		DateTime saved = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(GameCenter.LAST_DAY_PLAYED)));
		// Whatever the seed, boot overwrites the value with the current time and writes it back to
		// the file.
		Assert.InRange(DateTime.Now - saved, TimeSpan.Zero, TimeSpan.FromMinutes(1));
		Assert.Contains(PlayerPrefs.GetString(GameCenter.LAST_DAY_PLAYED), stored);
	}

	[Fact]
	public void LastScoreLabelShowsTheLastGamesScore()
	{
		Play.Boot();
		Assert.Equal("0", Play.Get<GUIText>("LastScore").text);

		// Ninety seconds with no input must end the game; the assert below checks it.
		Play.Run("press MenuManager TapAnywhere", "wait 90");
		GameplayManager manager = GameplayManager.Instance;
		Assert.True(manager.isGameOver);
		string final = manager.FinalScoreGUI.text;
		Play.Run("press UIManager LoadMenuLevel");

		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(final, Play.Get<GUIText>("LastScore").text);
	}
}
