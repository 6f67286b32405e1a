// Stand-in for the Google Play Games plug-in (GooglePlayGames): sign-in, achievements and the
// leaderboard. Nothing goes online: the local player signs in at once, and reports are kept and
// printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback(true);
			}
		}

		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; private set; }

		readonly LocalUser user = new LocalUser();
		readonly List<string> achievements = new List<string>();

		static PlayGamesPlatform() { Reset(); }

		internal static void Reset() { Instance = new PlayGamesPlatform(); }

		/// <summary>
		/// Makes this the platform behind UnityEngine's Social.
		/// </summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public bool IsAuthenticated() { return user.authenticated; }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!achievements.Contains(achievementID))
				achievements.Add(achievementID);
			Debug.Log("Play Games: achievement " + achievementID + " at " + progress + "%");
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Play Games: score " + score + " on " + board);
			callback(true);
		}

		public void ShowAchievementsUI() { Debug.Log("Play Games achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements))); }
	}
}

namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Only named in a using of src/; nothing of it is called.
	/// </summary>
	public class BasicApiPlaceholder { }
}
