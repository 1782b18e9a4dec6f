// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform). No sign-in service is reached:
// sign-in succeeds at once, SignOut signs out, and each call is printed with its achievement id.
using System;
using StandIn;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static PlayGamesPlatform Instance { get; internal set; } = new PlayGamesPlatform();

		bool signedIn;

		public static void Activate()
		{
			Social.Active = Instance;
		}

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return signedIn; } }

		public void Authenticate(Action<bool> callback)
		{
			signedIn = true;
			Player.Print("sign-in: success");
			callback(true);
		}

		public void SignOut()
		{
			signedIn = false;
			Player.Print("sign-out");
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Player.Print("achievement " + achievementID + " progress " + progress);
			callback(true);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			Player.Print("achievement " + achievementID + " increment " + steps);
			callback(true);
		}

		public void ShowAchievementsUI()
		{
			Player.Print("achievements shown");
		}
	}
}
