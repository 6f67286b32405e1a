using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Google Play Games Leaderboards and Achievements.
/// </summary>
public class GameCenter : MonoBehaviour
{
	/// <summary>
	/// Leaderboard ID for the global highschore leaderboard.
	/// </summary>
    private const string leaderboardID = "YOUR_LEADERBOARD_ID";

	/// <summary>
	/// Achievement for playing 1 game of the game.
	/// </summary>
    private const string achievementPlay1 = "YOUR_ACHIEVEMENT_ID_PLAY_1";
	/// <summary>
	/// Each ID must match an achievement set up for the game in Google Play Games, and each
	/// threshold below has to match the one its achievement promises.
	/// </summary>
	private const string achievementPlay10 = "YOUR_ACHIEVEMENT_ID_PLAY_10";
    private const string achievementPlay50 = "YOUR_ACHIEVEMENT_ID_PLAY_50";
    private const string achievementPlay100 = "YOUR_ACHIEVEMENT_ID_PLAY_100";
    private const string achievementPlay500 = "YOUR_ACHIEVEMENT_ID_PLAY_500";

    private const string achievementPlayerCameBack = "YOUR_ACHIEVEMENT_ID_PLAYER_CAME_BACK";

	// Score achievements
    private const string achievementScore200 = "YOUR_ACHIEVEMENT_ID_SCORE_200";
    private const string achievementScore400 = "YOUR_ACHIEVEMENT_ID_SCORE_400";
    private const string achievementScore600 = "YOUR_ACHIEVEMENT_ID_SCORE_600";
    private const string achievementScore800 = "YOUR_ACHIEVEMENT_ID_SCORE_800";
    private const string achievementScore1000 = "YOUR_ACHIEVEMENT_ID_SCORE_1000";
    private const string achievementScore1200 = "YOUR_ACHIEVEMENT_ID_SCORE_1200";
    private const string achievementScore1500 = "YOUR_ACHIEVEMENT_ID_SCORE_1500";
    private const string achievementScore2000 = "YOUR_ACHIEVEMENT_ID_SCORE_2000";

	// Asteroid collection achievements
    private const string achievementAsteroids50 = "YOUR_ACHIEVEMENT_ID_ASTEROIDS_50";
    private const string achievementAsteroids500 = "YOUR_ACHIEVEMENT_ID_ASTEROIDS_500";
    private const string achievementAsteroids1000 = "YOUR_ACHIEVEMENT_ID_ASTEROIDS_1000";
    private const string achievementAsteroids5000 = "YOUR_ACHIEVEMENT_ID_ASTEROIDS_5000";
    private const string achievementAsteroids10000 = "YOUR_ACHIEVEMENT_ID_ASTEROIDS_10000";

    [HideInInspector]
    private const string achievementTweet = "YOUR_ACHIEVEMENT_ID_TWEET";
    private const string achievementConnectTwitter = "YOUR_ACHIEVEMENT_ID_CONNECT_TWITTER";

	/// <summary>
	/// Keeps track of played games on the player's phone
	/// </summary>
	[HideInInspector]
	public static string PLAYED_GAMES_ALLTIME = "played_games_alltime";

	/// <summary>
	/// Keeps track of the last day when the game was played
	/// </summary>
	[HideInInspector]
	public static string LAST_DAY_PLAYED = "last_day_played";

	/// <summary>
	/// Changing any of these key strings makes stored counts read as 0 on existing devices.
	/// </summary>
	[HideInInspector]
	public static string PLAYER_HIGH_SCORE = "player_high_score";

	/// <summary>
	/// Keeps track of the all time amount of asteroid collection
	/// </summary>
    private static string ASTEROID_MINING_COUNT = "asteroid_mining_count";

	/// <summary>
	/// This only gates the counter logs; achievement reports are logged either way.
	/// </summary>
	public bool DebugMode = false;

    /// <summary>
    /// Subscribe to all events
    ///  - Game over
    ///  - New high score
    ///  - Asteroid collected
    ///  - Player came back
    ///  - Login finished
    ///  - Social action finished
    /// </summary>
    private void OnEnable()
    {
        // All of these events are static, so each subscription here needs its matching removal in
        // OnDisable. Otherwise the events keep calling a disabled or destroyed component.
        GameplayManager.OnGameOver += HandleOnGameOver;
        GameplayManager.OnNewHighScore += HandleOnNewHighScore;
        Ship.OnAsteroidCollected += HandleOnAsteroidCollected;
        MenuManager.OnPlayerCameBack += HandleOnPlayerCameBack;
        Soomla.Profile.ProfileEvents.OnLoginFinished += onLoginFinished;
        Soomla.Profile.ProfileEvents.OnSocialActionFinished += onSocialActionFinished;
    }

    /// <summary>
    /// Keep this list in step with OnEnable.
    /// </summary>
    private void OnDisable()
    {
        GameplayManager.OnGameOver -= HandleOnGameOver;
        GameplayManager.OnNewHighScore -= HandleOnNewHighScore;
        Ship.OnAsteroidCollected -= HandleOnAsteroidCollected;
        MenuManager.OnPlayerCameBack -= HandleOnPlayerCameBack;
        Soomla.Profile.ProfileEvents.OnLoginFinished -= onLoginFinished;
        Soomla.Profile.ProfileEvents.OnSocialActionFinished -= onSocialActionFinished;
    }

    /// <summary>
    /// Handles the on game over event.
    /// Counts played games and reports played games achievements
    /// </summary>
    private void HandleOnGameOver()
    {
		// Get number of played games from player's device
		int playedGames = PlayerPrefs.GetInt(PLAYED_GAMES_ALLTIME);

		// Increase the counter
		playedGames++;

		// Save back to the player's device
		PlayerPrefs.SetInt(PLAYED_GAMES_ALLTIME, playedGames);

		if(DebugMode)
			Debug.Log("Played games alltime: " + PlayerPrefs.GetInt(PLAYED_GAMES_ALLTIME));

		// Report Play achievements
		if(playedGames >= 1)
		{
			// PlayerPrefs.GetInt returns 0 for a missing key, so the first game ever finished
			// counts as 1 and always reaches this milestone.
			ReportAchievement(achievementPlay1);
		}

		// The checks are separate ifs, not else-if, so one call reports every milestone reached so
		// far. For example, 120 games reports the 1, 10, 50 and 100 achievements.
		if(playedGames >= 10)
		{
			ReportAchievement(achievementPlay10);
		}

		if(playedGames >= 50)
		{
			ReportAchievement(achievementPlay50);
		}

		if(playedGames >= 100)
		{
			ReportAchievement(achievementPlay100);
		}

		if(playedGames >= 500)
		{
			ReportAchievement(achievementPlay500);
		}
    }

	/// <summary>
	/// Handles the on new high score event.
	/// Reports new highscore to the leaderboard
	/// Reports scores
	/// </summary>
    private void HandleOnNewHighScore()
    {
		// This class only reads the high score, so the new score has to be saved under
		// PLAYER_HIGH_SCORE before OnNewHighScore is raised, or the previous best is reported.
		int highScore = PlayerPrefs.GetInt(PLAYER_HIGH_SCORE);

		// Report the score
		GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(highScore, leaderboardID, (bool success) => {
			Debug.Log("Google Play Store new highscore submitted successfully.");
		});

		// Report achievements
		if(highScore >= 200)
		{
			ReportAchievement(achievementScore200);
		}

		if(highScore >= 400)
		{
			ReportAchievement(achievementScore400);
		}

		if(highScore >= 600)
		{
			ReportAchievement(achievementScore600);
		}

		if(highScore >= 800)
		{
			ReportAchievement(achievementScore800);
		}

		if(highScore >= 1000)
		{
			ReportAchievement(achievementScore1000);
		}

		if(highScore >= 1200)
		{
			ReportAchievement(achievementScore1200);
		}

		if(highScore >= 1500)
		{
			ReportAchievement(achievementScore1500);
		}

		if(highScore >= 2000)
		{
			ReportAchievement(achievementScore2000);
		}
    }

    /// <summary>
    /// Handles the on asteroid collected event.
    /// Reports asteroid count achievements
    /// </summary>
    public void HandleOnAsteroidCollected(Transform ship, Transform asteroid, bool status)
    {
		// Get number of collected asteroids from player's device
		int asteroidsCollected = PlayerPrefs.GetInt(ASTEROID_MINING_COUNT);
			
		// Increase the counter
		asteroidsCollected++;
			
		// Save back to the player's device
		PlayerPrefs.SetInt(ASTEROID_MINING_COUNT, asteroidsCollected);
			
		if(DebugMode)
			Debug.Log("Asteroids collected alltime: " + PlayerPrefs.GetInt(ASTEROID_MINING_COUNT));
			
		// Report achievements
		if(asteroidsCollected >= 50)
		{
			// The count only grows, so from the 50th asteroid on this is sent on every collection.
			ReportAchievement(achievementAsteroids50);
		}
			
		if(asteroidsCollected >= 500)
		{
			ReportAchievement(achievementAsteroids500);
		}
			
		if(asteroidsCollected >= 1000)
		{
			ReportAchievement(achievementAsteroids1000);
		}
			
		if(asteroidsCollected >= 5000)
		{
			ReportAchievement(achievementAsteroids5000);
		}
			
		if(asteroidsCollected >= 10000)
		{
			ReportAchievement(achievementAsteroids10000);
		}
    }

    /// <summary>
    /// Handles the on player came back event.
    /// Reports the return achievement
    /// </summary>
    private void HandleOnPlayerCameBack()
    {
		ReportAchievement(achievementPlayerCameBack);
    }

	/// <summary>
	/// Handles successful login attemp via Soomla framework.
	/// </summary>
	public void onLoginFinished(Soomla.Profile.UserProfile userProfileJson, string payload)
	{
		// Every finished login reports this achievement, whatever the profile or payload.
		ReportAchievement (achievementConnectTwitter);
	}

	/// <summary>
	/// Handles twitter share via Soomla framework
	/// </summary>
	public void onSocialActionFinished(Soomla.Profile.Provider provider, Soomla.Profile.SocialActionType socialAction, string payload)
	{
		// Only Twitter status updates count; other providers and other social actions are ignored.
		if(provider == Soomla.Profile.Provider.TWITTER && socialAction == Soomla.Profile.SocialActionType.UPDATE_STATUS)
		{
			ReportAchievement(achievementTweet);
		}
	}

	/// <summary>
	/// Reports an achievement to Google Play Services
	/// </summary>
	private void ReportAchievement(string achievementId)
	{
		Debug.Log("Reporting achievement " + achievementId);
		// Reporting 100.0 progress unlocks the achievement in one step. Every handler re-reports
		// each milestone already reached, so one achievement is sent again on every event after it
		// first unlocks.
		GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(achievementId, 100.0, (bool success) => {
			Debug.Log("Success reporting " + achievementId + " to Google Play Services.");
		});
	}
}
