// Stand-in for Prime31's Play Game Services plug-in and its Utils: sign-in is instant, the other calls print.
using System;
using System.Collections;

namespace Prime31
{
	public static class PlayGameServices
	{
		static bool signedIn;

		public static bool isSignedIn() { return signedIn; }

		public static void authenticate()
		{
			signedIn = true;
			Console.WriteLine("[PlayGames] authenticate -> signed in");
		}

		public static void showAchievements() { Console.WriteLine("[PlayGames] show achievements"); }

		public static void showLeaderboard(string leaderboardId) { Console.WriteLine("[PlayGames] show leaderboard " + leaderboardId); }

		public static void submitScore(string leaderboardId, long score, string scoreTag = "")
		{
			Console.WriteLine("[PlayGames] submit score " + leaderboardId + " " + score);
		}

		public static void unlockAchievement(string achievementId) { Console.WriteLine("[PlayGames] unlock achievement " + achievementId); }
	}

	public static class Utils
	{
		// Writes a short description to standard error (a debug log, not the outside world).
		public static void logObject(object obj)
		{
			string text = obj == null ? "null" : obj is ICollection c ? obj.GetType().Name.Split('`')[0] + " count " + c.Count : obj.ToString();
			Console.Error.WriteLine("[Utils] " + text);
		}
	}
}
