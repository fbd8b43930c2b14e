// Stand-in for the Play Games sign-in and leaderboard service. No account exists here: sign-in and score
// reports answer false, and the leaderboard UI only says which leaderboard it would show.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		// Makes Play Games the platform behind Social.
		public static void Activate()
		{
			Social.Active = Instance;
			if (DebugLogEnabled) Debug.Log("Play Games activated");
		}

		public ILocalUser localUser => this;
		public string userName => "";
		public string id => "";
		public bool underage => false;
		public void Authenticate(Action<bool> callback) => callback(false);
		public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
		public void ShowLeaderboardUI(string leaderboardId) => Engine.Say("Play Games leaderboard " + leaderboardId);
	}
}
