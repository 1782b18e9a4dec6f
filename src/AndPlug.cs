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

	#if UNITY_ANDROID || UNITY_STANDALONE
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
	#endif
}
