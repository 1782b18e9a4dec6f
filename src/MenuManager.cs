/*
 * Runs a menu of screen objects in menuComponents and tells each screen's MenuObject when it
 * starts, pauses or ends. SetCurrentScreen replaces the current screen and empties the back stack.
 * PushScreen and PopScreen instead layer screens on screenStack. Start also sets immersive mode,
 * loads settings, sets up Play Games and a banner ad, and signs the user in unless the last
 * attempt failed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GooglePlayGames;

public class MenuManager : MonoBehaviour
{
	public List<GameObject> menuComponents;
	/// <summary>
	/// Indices of screens paused by PushScreen, which PopScreen restores last-in first; it is
	/// created only when menuComponents is non-empty at Start.
	/// </summary>
	private Stack screenStack;
	public int currentScreen;
	private bool isChangingScreen = false;
	
	// Use this for initialization
	void Start ()
	{
		AndPlug.SetImmersiveMode();
		// The display never dims while the game is open.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Settings.Load();
		PlayGamesPlatform.Activate();
		
		GoogleMobileAdsPlugin.CreateBannerView("YOUR_AD_UNIT_ID", GoogleMobileAdsPlugin.AdSize.SmartBanner, true);
		GoogleMobileAdsPlugin.RequestBannerAd(false);
		// The default of 1 makes a first launch try to sign in; a failed attempt stores 0, and
		// later launches skip signing in.
		if (PlayerPrefs.GetInt("IsLogged", 1) == 1)
		{
			Social.localUser.Authenticate((bool success) =>
		                               {
				if(success)
				{
					PlayerPrefs.SetInt("IsLogged", 1);
				}
				else
				{
					PlayerPrefs.SetInt("IsLogged", 0);
				}
			});
		}
		
		if(menuComponents.Count > 0)
		{
			currentScreen = 0;
			screenStack = new Stack(64);
			StartScreen();
		}
	}
	
	public void SetCurrentScreen(int index)
	{
		// The banner is hidden only on screen index 3, and this runs even when the change below is
		// rejected.
		if(index != 3)
		{
			GoogleMobileAdsPlugin.ShowBannerView();
		}
		else
		{
			GoogleMobileAdsPlugin.HideBannerView();
		}
		
		if(index >= 0 && index < menuComponents.Count && currentScreen != index && !isChangingScreen)
		{
			menuComponents[currentScreen].GetComponent<MenuObject>().Ended();
			screenStack.Clear();
			// The new screen starts only after the old one has deactivated itself at the end of
			// its fade-out; until then further changes are ignored.
			isChangingScreen = true;
			StartCoroutine(WaitForPreviousScreenToClose(index));
		}
	}
	
	public void PushScreen(int index)
	{
		if(index >= 0 && index < menuComponents.Count)
		{
			menuComponents [currentScreen].GetComponent<MenuObject> ().Paused ();
			screenStack.Push(currentScreen);
			currentScreen = index;
			StartScreen ();
		}
	}
	
	public void PopScreen(int index)
	{
		if(screenStack.Count > 0)
		{
			menuComponents [currentScreen].GetComponent<MenuObject> ().Ended ();
			// The index argument is not used; the screen to return to comes from the stack.
			currentScreen = (int)screenStack.Pop();
			StartScreen();
		}
	}
	
	public void NextScreen()
	{
		if(currentScreen + 1 <  menuComponents.Count)
		{
			SetCurrentScreen(currentScreen + 1);
		}
	}
	
	public void PreviousScreen()
	{
		if(currentScreen - 1 >= 0)
		{
			SetCurrentScreen(currentScreen - 1);
		}
	}
	
	private void StartScreen()
	{
		if (!menuComponents [currentScreen].activeSelf) {
			menuComponents [currentScreen].SetActive (true);
		}
		
		MenuObject screen = menuComponents [currentScreen].GetComponent<MenuObject> ();
		
		if (screen != null) {
			screen.Started ();
		} else {
			Debug.LogError ("Not a MenuObject!");
		}
	}
	
	
	
	IEnumerator WaitForPreviousScreenToClose(int index)
	{
		// This relies on the ending screen calling SetActive(false) itself. Until it does,
		// isChangingScreen stays true and SetCurrentScreen ignores every request.
		while(menuComponents[currentScreen].activeSelf)
		{
			yield return 0;
		}
		currentScreen = index;
		isChangingScreen = false;
		StartScreen();
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		AndPlug.SetImmersiveMode();
	}
}
