/*
 * Checks that played games, best scores and mined asteroids are stored in PlayerPrefs and turned
 * into achievement reports, which are read back from the printed output. Each test boots or starts
 * a game through Play, drives it with scripted commands or direct calls, then filters Play.Printed
 * through Reported so only achievement ids are compared. The played-games test passes one prefs
 * file to two boots, so the count must survive a restart. The milestone test reboots for every
 * count, so reports from one check cannot reach the next.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	/// <summary>
	/// Keeps only the lines that start with the 22-character prefix "Reporting achievement " and
	/// returns the text after it, in the order printed, so tests can compare sequences: "Reporting
	/// achievement X" gives "X".
	/// </summary>
	static string[] Reported(string printed)
	{
		return printed.Split('\n').Where(l => l.StartsWith("Reporting achievement ")).Select(l => l.Substring(22)).ToArray();
	}

	[Fact]
	public void EachGameOverCountsAPlayedGameAcrossRuns()
	{
		string prefs = Play.TempFile();
		// The same prefs file goes to both boots, so the second run must read the count stored by
		// the first; two game overs give 2.
		for (int run = 1; run <= 2; run++) {
			Play.Boot(prefs);
			// Tapping the menu and waiting 90 seconds is expected to end the game without any
			// other input, as the next assertion checks.
			Play.Run("press MenuManager TapAnywhere", "wait 90");
			Assert.True(GameplayManager.Instance.isGameOver);
		}
		File.Delete(prefs);

		Assert.Equal(2, PlayerPrefs.GetInt(GameCenter.PLAYED_GAMES_ALLTIME));
		Assert.Contains("YOUR_ACHIEVEMENT_ID_PLAY_1", Reported(Play.Printed));
	}

	[Fact]
	public void NewBestGoesToTheLeaderboardWithItsMilestones()
	{
		GameplayManager manager = Play.Game();
		// 400 is exactly the second score milestone, so the new best reports 200 and 400 but not
		// 600, after the game over's play milestone of 1.
		manager.AddToScore(400);
		manager.GameOver(GameplayManager.GameoverTypes.OutOfBounds);
		string best = manager.FinalScoreGUI.text;

		Assert.Contains("Play Games: score " + best + " on YOUR_LEADERBOARD_ID", Play.Printed);
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_PLAY_1", "YOUR_ACHIEVEMENT_ID_SCORE_200", "YOUR_ACHIEVEMENT_ID_SCORE_400" }, Reported(Play.Printed));
	}

	[Fact]
	public void EachMinedAsteroidIsCounted()
	{
		GameplayManager manager = Play.Game();
		// 49 is one below the first mining milestone, so a single pull must reach 50 and report
		// only that id.
		PlayerPrefs.SetInt("asteroid_mining_count", 49);
		GameObject rock = GameObject.FindWithTag("Asteroid1");
		Vector3 ship = Play.Ship.transform.position;
		// Two units to the ship's right is within laser reach, so the touch pulls the rock in.
		rock.transform.position = new Vector3(ship.x + 2, ship.y, -1);
		Host.Touch(Play.Pixel(rock), 0);
		Play.Run("wait 0.8");

		Assert.Equal(50, PlayerPrefs.GetInt("asteroid_mining_count"));
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_ASTEROIDS_50" }, Reported(Play.Printed));
	}

	/// <summary>
	/// A count one short of, at and past each milestone reports exactly the milestones reached.
	/// </summary>
	[Fact]
	public void MilestonesAreReportedFromTheirThresholdOn()
	{
		var rules = new[] {
			new { key = GameCenter.PLAYED_GAMES_ALLTIME, id = "PLAY_", steps = new[] { 1, 10, 50, 100, 500 } },
			new { key = GameCenter.PLAYER_HIGH_SCORE, id = "SCORE_", steps = new[] { 200, 400, 600, 800, 1000, 1200, 1500, 2000 } },
			new { key = "asteroid_mining_count", id = "ASTEROIDS_", steps = new[] { 50, 500, 1000, 5000, 10000 } },
		};
		foreach (var rule in rules)
			foreach (int count in rule.steps.SelectMany(s => new[] { s - 1, s, s + 1 })) {
				Play.Boot();
				GameCenter center = Play.Get<GameCenter>("GameCenter");
				// The high score is stored before its event; the two counters are counted by it.
				PlayerPrefs.SetInt(rule.key, rule.id == "SCORE_" ? count : count - 1);
				// The mining handler is called directly with null arguments; the other two
				// handlers are reached by message name on GameCenter's object.
				if (rule.id == "ASTEROIDS_")
					center.HandleOnAsteroidCollected(null, null, false);
				else
					center.gameObject.SendMessage(rule.id == "PLAY_" ? "HandleOnGameOver" : "HandleOnNewHighScore");

				// For the two counters, the handler must have added one to the count - 1 stored
				// above, which leaves the key at count.
				Assert.Equal(count, PlayerPrefs.GetInt(rule.key));
				// Only reports containing this rule's id prefix are compared, so reports from the
				// other rules are ignored.
				Assert.Equal(rule.steps.Where(s => s <= count).Select(s => "YOUR_ACHIEVEMENT_ID_" + rule.id + s), Reported(Play.Printed).Where(r => r.Contains(rule.id)));
			}
	}
}
