/*
 * Runs a main menu screen whose children fade in when it starts and fade out when it ends, with a
 * settings button and a sign-in button kept at the bottom-right corner of the view. Started places
 * the menu, fades it in and builds both buttons. Update keeps the buttons in the corner, calls
 * CheckState and dispatches touches by the name of the collider hit. Ended sets isClosing, and
 * CheckState then deactivates the object once every child is fully transparent. While
 * IsShowingSettings is set, OnGUI draws the settings menu and touch input is ignored.
 */
using UnityEngine;

public class MainScreen : MenuObject
{

	// Private fields

	bool isClosing;
	bool IsShowingSettings;
	GameObject SettingsButtonInstance;
	GameObject PlayGamesButtonInstance;

	private  void  Update ()
	{
		if (PlayGamesButtonInstance != null && SettingsButtonInstance != null) {
			// Depth is the distance from camera to this menu, so the top-right screen corner maps
			// onto the menu's plane. Placing at -topRightCorner.y mirrors it to the bottom-right
			// corner when the camera is centred on y=0.
			Vector3 topRightCorner = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, Mathf.Abs (this.transform.position.z - Camera.main.transform.position.z)));
			SettingsButtonInstance.transform.position = new Vector3 (topRightCorner.x - this.SettingsButtonInstance.transform.localScale.x / 2, -topRightCorner.y + this.SettingsButtonInstance.transform.localScale.y / 2, 0);
			// The sign-in button sits left of the settings button, offset by that button's full
			// width: with the corner at x = 5 and both buttons 1 unit wide, settings centres at
			// 4.5 and sign-in at 3.5.
			PlayGamesButtonInstance.transform.position = new Vector3 (topRightCorner.x - this.SettingsButtonInstance.transform.localScale.x - this.PlayGamesButtonInstance.transform.localScale.x / 2, -topRightCorner.y + this.PlayGamesButtonInstance.transform.localScale.y / 2, 0);
		}

		CheckState ();
		CheckTouch ();


		if (PlayGamesButtonInstance != null) {
			// The texture is only reassigned when it no longer matches the sign-in state, so a
			// sign-in or sign-out that finishes later shows on the next frame.
			if(Social.localUser.authenticated && PlayGamesButtonInstance.renderer.material.mainTexture == PlayGamesLoggedOut){
				PlayGamesButtonInstance.renderer.material.mainTexture = PlayGamesLoggedIn;
			}else if(!Social.localUser.authenticated && PlayGamesButtonInstance.renderer.material.mainTexture == PlayGamesLoggedIn){
				PlayGamesButtonInstance.renderer.material.mainTexture = PlayGamesLoggedOut;

			}
		}
	}

	private  void  OnGUI ()
	{
		if(IsShowingSettings){
			GUIDrawer.DrawSettingsMenu(SettingsCallback);
		}
	}

	private  int  SettingsCallback ( string str )
	{
		// Reactivates every child hidden by the settings touch, then clears the flag so OnGUI
		// stops drawing the menu and input resumes; the return value is always 0.
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(true);
		}
		
		IsShowingSettings = false;

		return 0;
	}
	
	public  override  void  Started ()
	{
		Vector3 topRightCorner = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, Mathf.Abs (this.transform.position.z - Camera.main.transform.position.z)));
		// Anchors the menu at the right screen edge at its own depth, with y at 0.
		this.transform.position = new Vector3 (topRightCorner.x, 0, 0);
		
		this.FadeIn ();

		// A screen popped back to starts again, so the buttons of its last start go first.
		Destroy (SettingsButtonInstance);
		Destroy (PlayGamesButtonInstance);

		SettingsButtonInstance = Instantiate (SettingsButton, Vector3.zero, Quaternion.identity) as GameObject;
		SettingsButtonInstance.transform.parent = this.transform;
		SettingsButtonInstance.transform.position = new Vector3 (topRightCorner.x - this.SettingsButtonInstance.transform.localScale.x / 2, -topRightCorner.y + this.SettingsButtonInstance.transform.localScale.y / 2, 0);
		// CheckTouch matches on this tag and name, so changing either stops the button from
		// responding.
		SettingsButtonInstance.tag = "Selectable";
		SettingsButtonInstance.name = "Settings";

		PlayGamesButtonInstance = Instantiate (PlayGamesButton, Vector3.zero, Quaternion.identity) as GameObject;
		PlayGamesButtonInstance.transform.parent = this.transform;
		PlayGamesButtonInstance.transform.position = new Vector3 (topRightCorner.x - this.SettingsButtonInstance.transform.localScale.x - PlayGamesButtonInstance.transform.localScale.x / 2, -topRightCorner.y + PlayGamesButtonInstance.transform.localScale.y / 2, 0);
		PlayGamesButtonInstance.tag = "Selectable";
		PlayGamesButtonInstance.name = "PlayGames";

		if (Social.localUser.authenticated) {
			PlayGamesButtonInstance.renderer.material.mainTexture = PlayGamesLoggedIn;
		} else {
			PlayGamesButtonInstance.renderer.material.mainTexture = PlayGamesLoggedOut;
		}
	}

	public  override  void  Ended ()
	{
		isClosing = true;
		// Abs(ModeModifier - 1) maps music mode (1) to child 0 and practice mode (0) to child 1;
		// that child fades over 0.5 s and the rest over 0.3 s.
		FadeOut (Mathf.Abs(Global.ModeModifier-1));

		Destroy (SettingsButtonInstance);
		Destroy (PlayGamesButtonInstance);
	}

	void CheckTouch() {
		// Only the first touch in its Began phase is read, so a held finger fires a button once.
		if (Input.touchCount > 0 && !IsShowingSettings) {
			RaycastHit hit = new RaycastHit();
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
				// Only colliders tagged Selectable count, and the switch dispatches on the
				// GameObject name.
				if( Physics.Raycast(ray, out hit) && hit.collider.tag == "Selectable" ){
					switch(hit.collider.name){
					case "MusicMode":
						Global.ModeModifier = 1;
						this.manager.NextScreen();
						break;
					case "PracticeMode":
						Global.ModeModifier = 0;
						this.manager.NextScreen();
						break;
					case "Settings":
						IsShowingSettings = true;
						// Deactivating the children hides them and their colliders while the
						// settings menu is open; SettingsCallback turns them back on.
						for (int i = 0; i < transform.childCount; i++) {
							transform.GetChild(i).gameObject.SetActive(false);
						}
						break;
					case "PlayGames":
						// Signs in when signed out and signs out otherwise; the sign-out path
						// casts Social.Active to PlayGamesPlatform.
						if(!Social.localUser.authenticated){
							// The result arrives later and is stored in PlayerPrefs under IsLogged
							// as 1 or 0.
							Social.localUser.Authenticate((bool success) => {
								if (success) {
									PlayerPrefs.SetInt("IsLogged", 1);
								} else {
									PlayerPrefs.SetInt("IsLogged", 0);
								}
							});
						}else{
							((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
						}
						break;
					default: break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Mouse counterpart of CheckTouch for the mode and settings buttons; it has no PlayGames case.
	/// </summary>
	void CheckClicks() {
		if (Input.GetMouseButtonDown(0) && !IsShowingSettings) {
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if ( Physics.Raycast (ray, out hit) && hit.collider.tag == "Selectable") {
				switch(hit.collider.name){
				case "MusicMode":
					Global.ModeModifier = 1;
					this.manager.NextScreen();
					break;
				case "PracticeMode":
					Global.ModeModifier = 0;
					this.manager.NextScreen();
					break;
				case "Settings":
					IsShowingSettings = true;
					for (int i = 0; i < transform.childCount; i++) {
						transform.GetChild(i).gameObject.SetActive(false);
					}
					break;
				}
			}
		}
	}


	/// <summary>
	/// Once every child reaches zero alpha the object is deactivated, which stops its Update and
	/// OnGUI.
	/// </summary>
	void CheckState() {
		if (isClosing) {
			if(isTransparent()){
				isClosing = false;
				this.gameObject.SetActive(false);
			}
		}
	}

	void FadeOut(int index) {
		// With -1 every child fades over 0.5 s; with any other index that child takes 0.5 s and
		// the rest 0.3 s, so the chosen item lingers.
		if (index == -1) {
			for (int i = 0; i < this.transform.childCount; i++) {
				this.transform.GetChild (i).gameObject.AddComponent<FadeOut>().duration = 0.5f;
			}
		} else {
			this.transform.GetChild (index).gameObject.AddComponent<FadeOut>().duration = 0.5f;
			for (int i = 0; i < this.transform.childCount; i++) {
				if(i != index){
					this.transform.GetChild (i).gameObject.AddComponent<FadeOut>().duration = 0.3f;
				}
			}
		}
	}
	
	void FadeIn() {
		for (int i = 0; i < this.transform.childCount; i++) {
			this.transform.GetChild (i).gameObject.AddComponent<FadeIn> ().duration = 0.3f;
		}
	}

	/// <summary>
	/// Every child needs a TextMesh. The loop returns false at the first child with non-zero alpha,
	/// and removes FadeOut from each transparent child it passes, even when a later child makes the
	/// result false.
	/// </summary>
	bool isTransparent() {
		for (int i = 0; i < this.transform.childCount; i++) {
			Transform menu = this.transform.GetChild (i);
			TextMesh tm = menu.gameObject.GetComponent<TextMesh>();
			if(tm.color.a != 0){
				return false;
			}

			Destroy(menu.gameObject.GetComponent<FadeOut>());
		}
		return true;
	}
	
	bool isVisible() {
		for (int i = 0; i < this.transform.childCount; i++) {
			Transform menu = this.transform.GetChild (i);
			TextMesh tm = menu.gameObject.GetComponent<TextMesh>();
			if(tm.color.a != 1){
				return false;
			}
		}
		return true;
	}

	public GameObject SettingsButton;
	public GameObject PlayGamesButton;

	/// <summary>
	/// Update compares the button's current texture with these two references to decide when to
	/// swap.
	/// </summary>
	public Texture PlayGamesLoggedIn;
	public Texture PlayGamesLoggedOut;
	
	public MenuManager manager;
}
