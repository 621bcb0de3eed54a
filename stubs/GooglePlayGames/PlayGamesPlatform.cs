// Stand-in for the Google Play Games plug-in: a local sign-in that says yes and records scores, achievements and UI calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		// Every call, e.g. "Authenticate", "ReportScore 120 board1", "ShowLeaderboardUI".
		public static readonly List<string> Calls = new List<string>();
		static PlayGamesPlatform instance;
		public static PlayGamesPlatform Instance { get { if (instance == null) instance = new PlayGamesPlatform(); return instance; } }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		class User : ILocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				Calls.Add("Authenticate");
				if (callback != null) callback(true);
			}
		}

		readonly User user = new User();
		public ILocalUser localUser { get { return user; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Calls.Add("ReportScore " + score.ToString(CultureInfo.InvariantCulture) + " " + board);
			if (callback != null) callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Calls.Add("ReportProgress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
			if (callback != null) callback(true);
		}

		public void ShowAchievementsUI() { Calls.Add("ShowAchievementsUI"); }
		public void ShowLeaderboardUI() { Calls.Add("ShowLeaderboardUI"); }
	}
}

namespace GooglePlayGames.BasicApi
{
	// Receives the results of AppStateClient's loads and updates.
	public interface OnStateLoadedListener
	{
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class TurnBasedMatch
	{
	}

	public class Invitation
	{
	}
}
