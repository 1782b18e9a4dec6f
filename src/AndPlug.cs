using UnityEngine;

public static class AndPlug
{
	#if UNITY_ANDROID
	public static void SetImmersiveMode()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		
		
		// Calls the AndroPlugin
		AndroidJavaClass jcPlugin = new AndroidJavaClass("com.quatazo.plugin2.lib.AndroPlugin");
		
		jcPlugin.CallStatic("SetImmersiveMode", activity);
	}
	#endif

	#if UNITY_ANDROID
	public static string GetDefaultMusicDir()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Calls the AndroPlugin
		AndroidJavaClass jcPlugin = new AndroidJavaClass("com.quatazo.plugin2.lib.AndroPlugin");
		
		string path = jcPlugin.CallStatic<string>("GetDefaultMusicPath");
		System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(path);
		if(info.Exists)
		{
			return path;
		}
		else
		{
			return "/sdcard/";
		}
	}
	#elif UNITY_STANDALONE
	// A desktop build has no Android side to ask: it opens the user's music folder, or the home
	// folder where there is none.
	public static string GetDefaultMusicDir()
	{
		string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic);
		return path != string.Empty ? path : System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
	}
	#endif
}
