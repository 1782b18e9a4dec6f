// Stand-in for the Android side behind Unity's AndroidJavaClass/AndroidJavaObject. It answers
// UnityPlayer's currentActivity and the game's AndroPlugin: SetImmersiveMode does nothing here, and
// GetDefaultMusicPath answers the MUSIC_DIR setting (default: the home folder's Music).
using System;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject(string className)
		{
			this.className = className;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
			{
				return (T)(object)new AndroidJavaObject("android.app.Activity");
			}
			throw new InvalidOperationException("no static field " + className + "." + fieldName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			if (className != "com.quatazo.plugin2.lib.AndroPlugin" || methodName != "SetImmersiveMode")
			{
				throw new InvalidOperationException("no static method " + className + "." + methodName);
			}
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (className == "com.quatazo.plugin2.lib.AndroPlugin" && methodName == "GetDefaultMusicPath")
			{
				return (T)(object)(Environment.GetEnvironmentVariable("MUSIC_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Music"));
			}
			throw new InvalidOperationException("no static method " + className + "." + methodName);
		}
	}
}
