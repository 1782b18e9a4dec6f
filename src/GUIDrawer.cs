/*
 * Draws the immediate-mode pause and settings menus and a progress bar, each sized to the screen.
 * The menu methods must be called from OnGUI every frame. A click is reported by passing a button
 * name to the callback, and the callback's int result is ignored. The settings menu edits the
 * Global vibration and difficulty values directly, then on Save or Cancel persists or restores
 * them through Settings.
 */
using System;
using UnityEngine;

public class GUIDrawer
{
	public static void DrawPauseMenu(Func<string,int> callBackReceiver)
	{
		Rect areaToDraw = new Rect(Screen.width * 0.01f,Screen.height * 0.25f, Screen.width * 0.98f, Screen.height * 0.5f);
		// Font sizes scale against a 1080-pixel reference. A 1080-wide screen gives a 1058.4-wide
		// area and a multiplier of 0.98, so button text gets size 82.
		float multiplier = (areaToDraw.width / 1080f);
		
		
		// Creates the buttons.
		GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
		GUIStyle labelStyle = new GUIStyle(GUI.skin.box);
		buttonStyle.fontSize = (int)(84*multiplier);
		buttonStyle.normal.textColor = new Color(0.7f,0.7f,0.7f);
		// Clearing the background for every state leaves the buttons as bare grey text.
		buttonStyle.normal.background = null;
		buttonStyle.active.background = null;
		buttonStyle.focused.background = null;
		buttonStyle.hover.background = null;
		labelStyle.richText = true;
		labelStyle.fontSize = (int)(102*multiplier);
		
		// Box Creation.
		areaToDraw = new Rect(Screen.width * 0.2f,Screen.height/2 - ((int)(buttonStyle.CalcHeight(GUIContent.none,Screen.width * 0.6f)*4) + (int)(52 * multiplier))/2,Screen.width * 0.6f,(int)(buttonStyle.CalcHeight(GUIContent.none,Screen.width * 0.6f)*4) + (int)(52 * multiplier));
		// The box is 60% of the screen width, starts 20% in from the left and is centred
		// vertically. Its height is four empty-button heights plus 52 scaled pixels.
		GUI.Box(areaToDraw,"Paused",labelStyle);
		
		// The layout starts below the box top by the label font size plus 2 pixels, so the buttons
		// sit under the "Paused" title.
		GUILayout.BeginArea(new Rect(areaToDraw.x,areaToDraw.y + (labelStyle.fontSize + 2),areaToDraw.width,areaToDraw.height - (labelStyle.fontSize + 2)));
		GUILayout.BeginVertical();
		
		
		bool ContinueButton = GUILayout.Button("Resume",buttonStyle,GUILayout.Width(areaToDraw.width));
		bool AchievementsButton = GUILayout.Button("Achievements",buttonStyle,GUILayout.Width(areaToDraw.width));
		bool ExitButton = GUILayout.Button("Exit",buttonStyle,GUILayout.Width(areaToDraw.width));

		
		// At most one callback fires per pass, checked in the order Resume, Achievements, Exit.
		if(ContinueButton)
		{
			callBackReceiver.Invoke("Resume");
		}

		else if(AchievementsButton)
		{
			callBackReceiver.Invoke("Achievements");
		}
		else if(ExitButton)
		{
			callBackReceiver.Invoke("Exit");
		}

		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	public static void DrawSettingsMenu(Func<string,int> callBackReceiver)
	{
		Rect areaToDraw = new Rect(Screen.width * 0.01f,Screen.height * 0.25f, Screen.width * 0.98f, Screen.height * 0.5f);
		float multiplier = (areaToDraw.width / 1080f);
		
		
		// Creates the buttons.
		GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
		GUIStyle buttonStyle2 = new GUIStyle(GUI.skin.button);
		GUIStyle labelStyle = new GUIStyle(GUI.skin.box);
		buttonStyle.fontSize = (int)(84*multiplier);
		buttonStyle2.fontSize = (int)(84*multiplier);
		buttonStyle.normal.textColor = new Color(0.7f,0.7f,0.7f);
		buttonStyle2.normal.textColor = new Color(0.7f,0.7f,0.7f);
		buttonStyle.normal.background = null;
		buttonStyle.active.background = null;
		buttonStyle.focused.background = null;
		buttonStyle.hover.background = null;
		labelStyle.richText = true;
		labelStyle.fontSize = (int)(102*multiplier);
		
		// Box Creation.
		areaToDraw = new Rect(Screen.width * 0.05f,Screen.height/2 - ((int)(buttonStyle.CalcHeight(GUIContent.none,Screen.width * 0.9f)*4) + (int)(52 * multiplier))/2,Screen.width * 0.9f,(int)(buttonStyle.CalcHeight(GUIContent.none,Screen.width * 0.6f)*4) + (int)(52 * multiplier));
		GUI.Box(areaToDraw,"Settings",labelStyle);
		
		GUILayout.BeginArea(new Rect(areaToDraw.x,areaToDraw.y + (labelStyle.fontSize + 2),areaToDraw.width,areaToDraw.height - (labelStyle.fontSize + 2)));
		GUILayout.BeginVertical();
		
		bool VibrationButton;
		if(Global.isVibrationOn)
		{
			VibrationButton = GUILayout.Button("Vibration: ON",buttonStyle);
		}
		else
		{
			VibrationButton = GUILayout.Button("Vibration: OFF",buttonStyle);
		}

		GUILayout.Space(5);

		bool DifficutyButton = GUILayout.Button("Difficulty: " + TextManager.DifficultyParser(Global.Difficulty),buttonStyle);
		


		GUILayout.BeginHorizontal();
		GUILayout.Space(10);
		bool SaveButton = GUILayout.Button("Save",buttonStyle2);
		GUILayout.Space(5);
		bool CancelButton = GUILayout.Button("Cancel",buttonStyle2);
		GUILayout.Space(10);
		GUILayout.EndHorizontal();

		
		// Only one change applies per pass. Difficulty cycles 0, 1, 2, 3 and back to 0; a value
		// above 3 matches neither branch and stays as it is.
		if(VibrationButton)
		{
			Global.isVibrationOn = !Global.isVibrationOn;
		}
		else if(DifficutyButton && Global.Difficulty < 3)
		{
			Global.Difficulty ++;
		}
		else if(DifficutyButton && Global.Difficulty == 3)
		{
			Global.Difficulty = 0;
		}
		else if(SaveButton)
		{
			// Save writes the edited Global values to PlayerPrefs, while Cancel reloads the stored
			// ones and so drops edits made since the last save. Both then report End.
			Settings.Save();
			callBackReceiver.Invoke("End");
		}
		else if(CancelButton)
		{
			Settings.Load();
			callBackReceiver.Invoke("End");
		}
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	
	public static void DrawProgress(Vector2 CenterLocation, Vector2 Size, float Progress, Texture ProgressForeground)
	{
		// The bar grows both ways from CenterLocation.x. The first rect has a negative width, so
		// it extends left by half of Size.x times Progress, and the second extends right by the
		// same amount. With Size.x 200 and Progress 0.5, the bar spans 50 pixels on each side. Its
		// top edge sits at CenterLocation.y.
		GUI.DrawTexture(new Rect(CenterLocation.x,CenterLocation.y,-((Size.x * Progress)/2),Size.y),ProgressForeground);
		GUI.DrawTexture(new Rect(CenterLocation.x,CenterLocation.y,(Size.x * Progress)/2,Size.y),ProgressForeground);
	}
}
