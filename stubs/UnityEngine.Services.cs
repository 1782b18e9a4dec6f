// Stand-in for the Unity engine (UnityEngine, 4.x script API): PlayerPrefs, kept as JSON in the file
// that the PLAYERPREFS setting names (default: ~/.playerprefs.json), and the Social API, which hands
// every call to the active platform (Google Play Games once PlayGamesPlatform.Activate ran).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs.json"); }
		}

		// Read at first use, so a new start (or Reset) picks up what the file holds.
		static Store Keys
		{
			get { return store ?? (store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store()); }
		}

		internal static void Reset()
		{
			store = null;
		}

		static void Write()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Keys));
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Keys.Ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Keys.Ints[key] = value;
			Write();
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Keys.Strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Keys.Strings[key] = value;
			Write();
		}
	}

	public static class Social
	{
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}
}
