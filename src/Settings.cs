/*
 * Persists the Global vibration and difficulty values to PlayerPrefs and reads them back. When no
 * difficulty is stored, Load keeps the current value.
 */
using UnityEngine;

public class Settings
{
	public static void Save()
	{
		// VIBRATION.
		if(Global.isVibrationOn)
		{
			PlayerPrefs.SetInt("IsVibrationOn",1);
		}
		else
		{
			PlayerPrefs.SetInt("IsVibrationOn",0);
		}
		
		// DIFFICULTY.
		PlayerPrefs.SetInt("Difficulty", Global.Difficulty);
	}
	
	public static void Load()
	{
		// DIFFICULTY.
		Global.Difficulty = PlayerPrefs.GetInt("Difficulty",Global.Difficulty);
		
		// VIBRATION.
		if(PlayerPrefs.GetInt("IsVibrationOn",-1) == -1 || PlayerPrefs.GetInt("IsVibrationOn",-1) == 0)
		{
			// A missing key, read as -1, or a stored 0 turns vibration off; any other stored value
			// turns it on.
			Global.isVibrationOn = false;
		}
		else
		{
			Global.isVibrationOn = true;
		}
	}
}
