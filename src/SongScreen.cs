/*
 * Screen with two modes chosen by Global.currentScore. At zero it shows the song's leaderboard,
 * loops a preview through remoteSource and offers back, play and auto-play buttons. Above zero it
 * counts the score up, asks for a name with the on-screen keyboard and saves the entry when play
 * is pressed. Started sets up each visit and Ended starts a fade-out. Once every child is
 * transparent, CheckState deactivates the object, which is what MenuManager waits for before it
 * starts the next screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SongScreen : MenuObject
{
	public MenuManager manager;
	
	public GameObject BackButton;
	public GameObject PlayButton;
	public GameObject AutoPlayButton;

	public AudioSource remoteSource;
	public Font FontToUse;
	
	private ScoreContainer SongScores;
	/// <summary>
	/// True from Ended until the fade-out finishes; during that time preview playback, GUI drawing
	/// and touch handling stop.
	/// </summary>
	private bool isClosing = false;
	
	private GameObject NameObject;
	private float ScreenInches;
	private string Name = string.Empty;
	
	private Vector2 scrollPosition = Vector2.zero;
	
	/// <summary>
	/// Value shown during the count-up; once its truncated value equals Global.currentScore,
	/// DrawResults shows the name form instead.
	/// </summary>
	private float AnimatedScore = 0;
	private float AnimationTime = 0f;
	
	/// <summary>
	/// True while GetName has a keyboard open, so DrawResults starts only one at a time.
	/// </summary>
	private bool WaitingInput = false;
	
	// Use this for initialization
	void Start ()
	{
		ResetAlpha();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The preview starts again whenever it stops, but only on the leaderboard view and not
		// while closing.
		if(!isClosing && !remoteSource.isPlaying && Global.currentScore == 0)
		{
			remoteSource.Play();
		}
		
		CheckState();
		CheckTouch();
		CheckKeys();
	}
	
	public override void Started ()
	{
		// World distance from camera to objects
		Vector3 objectMeasures = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, Mathf.Abs (this.transform.position.z - Camera.main.transform.position.z)));
		
		// objectMeasures is the bottom-left screen corner in world units. On the leaderboard view,
		// back sits near the left edge and play near the right, half a unit above the bottom. On
		// the results view only play moves, to the centre.
		if(Global.currentScore == 0)
		{
			BackButton.transform.position = new Vector3(0.5f  + objectMeasures.x, objectMeasures.y + 0.5f, 0);
			PlayButton.transform.position = new Vector3(-0.5f  - objectMeasures.x, objectMeasures.y + 0.5f, 0);
			AutoPlayButton.transform.position = new Vector3(0, objectMeasures.y + 0.5f, 0);
			
			FadeIn();
		}
		else
		{
			PlayButton.transform.position = new Vector3(0, objectMeasures.y + 0.5f, 0);
		}

		// Scores are kept per song, difficulty and mode. The key is the lower-case hex of the song
		// hash bytes with the dashes removed, followed by the difficulty and the mode, each after
		// an underscore. For example, bytes AB 01 with difficulty 2 and mode 0 give ab01_2_0. NOP
		// marks a missing key.
		string savedScores = PlayerPrefs.GetString(System.BitConverter.ToString(Global.CurrentSongMd5).Replace("-", string.Empty).ToLower() + "_" + Global.Difficulty + "_" + Global.ModeModifier, "NOP");
		if(savedScores != "NOP")
		{
			SongScores = ScoreContainer.LoadFromText(savedScores);
		}
		else
		{
			SongScores = new ScoreContainer();
		}
		
		NameObject = TextManager.SpawnTextOnPosition(Global.CurrentSongPlaying, new Vector3(0, -(objectMeasures.y * 0.75f), 0), 5.0f, new Color(1, 1, 1), 48, 1.0f, FontToUse, TextAnchor.MiddleCenter);
		// The title is sized to fit the visible width. If it is wider than the screen,
		// characterSize becomes the width ratio when that ratio is below 0.1 and 0.1 otherwise. A
		// 20-unit title on a 10-unit screen gives 0.5, so 0.1 is used. A 200-unit title gives
		// 0.05.
		if(NameObject.renderer.bounds.size.x > Mathf.Abs(objectMeasures.x * 2))
		{
			if(Mathf.Abs(objectMeasures.x * 2)/NameObject.renderer.bounds.size.x < 0.1f)
			{
				 NameObject.GetComponent<TextMesh>().characterSize = Mathf.Abs(objectMeasures.x * 2)/NameObject.renderer.bounds.size.x;
			}
			else
			{
				NameObject.GetComponent<TextMesh>().characterSize = 0.1f;
			}
		}
		else
		{
			NameObject.GetComponent<TextMesh>().characterSize = 0.1f;
		}
		
		// Each visit starts with the list at the top, a count-up from zero and a fresh name
		// prompt.
		scrollPosition = Vector2.zero;
		AnimatedScore = 0;
		AnimationTime = 0;
		Name = string.Empty;
	}
	
	public override void Ended ()
	{
		if(remoteSource.isPlaying)
		{
			remoteSource.Stop();
			remoteSource.clip = null;
		}
		Destroy(NameObject);
		// CheckState clears this again once every child has faded out.
		isClosing = true;
		FadeOut();
	}

	void OnGUI()
	{
		if(!isClosing)
		{
			if(Global.currentScore == 0)
			{
				DrawLeaderBoard();
			}
			else if(Global.currentScore > 0)
			{
				DrawResults();
			}
			else
			{
				// A negative score returns the screen to the leaderboard state that PlayPressed
				// leaves after a result, with controlScore back at 200.
				Global.currentScore = 0;
				Global.controlScore = 200;
				Started();
			}
		}
	}
    
	private void DrawLeaderBoard()
	{
		Rect rect = new Rect(Screen.width * 0.01f, Screen.height * 0.25f, Screen.width * 0.98f, Screen.height * 0.5f);
		// Sizes scale with the box width against a 1080-pixel reference. A 540-pixel box gives a
		// ratio of 0.5, so headers are 24 points, rows 19 and the title 26.
		float ratio = rect.width / 1080f;
        
		GUIStyle fontStyle = new GUIStyle ();
		GUIStyle boxStyle = new GUIStyle(GUI.skin.box);
        
		fontStyle.fontSize = (int)(48f * ratio);
		fontStyle.normal.textColor = new Color(0.7f, 0.7f, 0.7f);
		fontStyle.alignment = TextAnchor.MiddleCenter;
        
		boxStyle.richText = true;
		boxStyle.fontSize = (int)(52f * ratio);
        
		GUIStyle tableFontStyle = new GUIStyle ();
		tableFontStyle.fontSize = (int)(38f * ratio);
		tableFontStyle.normal.textColor = Color.grey;
		tableFontStyle.alignment = TextAnchor.MiddleCenter;
        
		GUI.Box (rect, TextManager.DifficultyParser(Global.Difficulty) + " - Leaderboard", boxStyle);
        
		// The area begins below the box title, lower by its font size plus 2 pixels.
		GUILayout.BeginArea (new Rect(rect.x, rect.y + (boxStyle.fontSize + 2), rect.width, rect.height - (boxStyle.fontSize + 2)));

		GUILayout.BeginHorizontal ();
			GUILayout.Label("#", fontStyle, GUILayout.Width(rect.width/4));
			GUILayout.Label("Name", fontStyle, GUILayout.Width(rect.width/4));
			GUILayout.Label("Points", fontStyle, GUILayout.Width(rect.width/4));
			GUILayout.Label("%", fontStyle, GUILayout.Width(rect.width/4));
		GUILayout.EndHorizontal();
        
		// Both scroll bar styles are none, so the list moves only through scrollPosition, which
		// CheckTouch changes by dragging.
		scrollPosition = GUILayout.BeginScrollView (scrollPosition, GUIStyle.none, GUIStyle.none);
		GUILayout.BeginVertical();
		for(int i = 0; i < SongScores.Scores.Count; i++)
		{
			GUILayout.BeginHorizontal ();
				GUILayout.Label((i + 1) + ".", tableFontStyle, GUILayout.Width(rect.width/4));
				GUILayout.Label(SongScores.Scores[i].NAME, tableFontStyle, GUILayout.Width(rect.width/4));
				GUILayout.Label(SongScores.Scores[i].POINTS.ToString(), tableFontStyle, GUILayout.Width(rect.width/4));
				GUILayout.Label(SongScores.Scores[i].PERCENT.ToString() + "%", tableFontStyle, GUILayout.Width(rect.width/4));
			GUILayout.EndHorizontal();
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}
	
	private void DrawResults()
	{
		Rect rect = new Rect(Screen.width * 0.01f, Screen.height * 0.25f, Screen.width * 0.98f, Screen.height * 0.5f);
		float ratio = rect.width / 1080f;
        
		GUIStyle fontStyle = new GUIStyle ();
		GUIStyle boxStyle = new GUIStyle(GUI.skin.box);
        
		fontStyle.fontSize = (int)(48f * ratio);
		fontStyle.normal.textColor = new Color(0.7f, 0.7f, 0.7f);
		fontStyle.alignment = TextAnchor.MiddleCenter;
        
		boxStyle.richText = true;
		boxStyle.fontSize = (int)(52f * ratio);
        
		// During the count-up the box is 160+52 ratio-scaled pixels tall and centred vertically.
		// Afterwards it grows to 288+52 to hold the three result rows.
		if((int)AnimatedScore != Global.currentScore)
		{
			rect = new Rect(Screen.width * 0.01f, Screen.height/2 - ((int)(160f * ratio) + (int)(52f * ratio))/2, Screen.width * 0.98f, (int)(160f * ratio) + (int)(52f * ratio));
		}
		else
		{
			rect = new Rect(Screen.width * 0.01f, Screen.height/2 - ((int)(288f * ratio) + (int)(52f * ratio))/2, Screen.width * 0.98f, (int)(288f * ratio) + (int)(52f * ratio));
		}
        
		if((int)AnimatedScore != Global.currentScore)
		{
			GUI.Box (rect, "Score", boxStyle);
            
			GUILayout.BeginArea (new Rect(rect.x, rect.y + (boxStyle.fontSize + 2), rect.width, rect.height - (boxStyle.fontSize + 2)));
			// Mathf.Lerp clamps t to 1. t grows by deltaTime/5 on each repaint, the frame's last GUI
			// pass, so the layout pass of a frame always takes the same branch as its repaint; the
			// count ends when the truncated value equals the score.
			if(Event.current.type == EventType.Repaint)
			{
				AnimatedScore = Mathf.Lerp(0, Global.currentScore, AnimationTime);
				AnimationTime += Time.deltaTime/5f;
			}
			fontStyle.fontSize = (int)(160f * ratio);
			GUILayout.Label((int)AnimatedScore + "", fontStyle, GUILayout.Width(rect.width), GUILayout.Height(rect.height));
		}
		else
		{
			GUI.Box (rect, "Score", boxStyle);
            
			GUILayout.BeginArea (new Rect(rect.x, rect.y + (boxStyle.fontSize + 2), rect.width, rect.height - (boxStyle.fontSize + 2)));
			GUILayout.BeginVertical();

			fontStyle.fontSize = (int)(72f * ratio);

			// StartCoroutine runs GetName up to its first yield at once, so WaitingInput is
			// already true on the next GUI pass. If a cancel leaves Name empty, the keyboard opens
			// again.
			if(!WaitingInput && Name == string.Empty)
			{
				StartCoroutine(GetName());
			}

			GUILayout.BeginHorizontal();
			if(Name != string.Empty)
			{
				GUILayout.Label("Name:", fontStyle, GUILayout.Width(rect.width/2));
			}
			else
			{
				GUILayout.Label("Ins. Name ->", fontStyle, GUILayout.Width(rect.width/2));
			}
			GUILayout.Label(Name, fontStyle, GUILayout.Width(rect.width/2));
			GUILayout.EndHorizontal();
            
			GUILayout.BeginHorizontal ();
			GUILayout.Label("Score:", fontStyle, GUILayout.Width(rect.width/2));
			GUILayout.Label(Global.currentScore.ToString(), fontStyle, GUILayout.Width(rect.width/2));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal ();
			GUILayout.Label("Percentage:", fontStyle, GUILayout.Width(rect.width/2));
			GUILayout.Label((Global.Percentage).ToString() + "%", fontStyle, GUILayout.Width(rect.width/2));
			GUILayout.EndHorizontal();
            
			GUILayout.EndVertical();
		}
        
		GUILayout.EndArea();
	}
	
	private void CheckTouch()
	{
		// Only the first touch is read. A tap that begins on a Selectable collider presses the
		// button of that name. A tap anywhere else spawns the title again and ends the count-up.
		// Any later phase of the touch scrolls the leaderboard.
		if(Input.touchCount > 0 && !isClosing)
		{
			RaycastHit hit = new RaycastHit ();
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				if (Physics.Raycast (Camera.main.ScreenPointToRay (Input.GetTouch(0).position), out hit) && hit.collider.tag == "Selectable"){
					switch (hit.collider.name) {
					case "BackButton":
						// Back works only on the leaderboard view.
						if(Global.currentScore == 0){
							manager.PreviousScreen ();
						}
						break;
					case "PlayButton":
						Global.isAuto = false;
						PlayPressed ();
						break;
					case "AutoButton":
						Global.isAuto = true;
						PlayPressed ();
						break;
					}
				} else {
					Destroy(NameObject);
					// World distance from camera to objects
					Vector3 objectMeasures = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, Mathf.Abs (this.transform.position.z - Camera.main.transform.position.z)));
					NameObject = TextManager.SpawnTextOnPosition(Global.CurrentSongPlaying, new Vector3(0, -(objectMeasures.y * 0.75f), 0), 5.0f, new Color(1, 1, 1), 48, 1.0f, FontToUse, TextAnchor.MiddleCenter);
					if(NameObject.renderer.bounds.size.x > Mathf.Abs(objectMeasures.x * 2))
					{
						if(Mathf.Abs(objectMeasures.x * 2)/NameObject.renderer.bounds.size.x < 0.1f)
						{
							NameObject.GetComponent<TextMesh>().characterSize = Mathf.Abs(objectMeasures.x * 2)/NameObject.renderer.bounds.size.x;
						}
						else
						{
							NameObject.GetComponent<TextMesh>().characterSize = 0.1f;
						}
					}
					else
					{
						NameObject.GetComponent<TextMesh>().characterSize = 0.1f;
					}
					// Jumping AnimatedScore to the score makes DrawResults show the result form at
					// once.
					AnimatedScore = Global.currentScore;
				}
			}
			else
			{
				// Moves the scroll offset by the touch's vertical movement since the last frame.
				scrollPosition.y += Input.GetTouch (0).deltaPosition.y;
			}
		}
	}
	
	/// <summary>
	/// Mouse version of CheckTouch, with the same buttons and the same title respawn.
	/// </summary>
	private void CheckClicks()
	{
		if(Input.GetMouseButtonDown(0) && !isClosing)
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit) && hit.collider.tag == "Selectable") {
				switch (hit.collider.name) {
				case "BackButton":
					if(Global.currentScore == 0){
						manager.PreviousScreen ();
					}
					break;
				case "PlayButton":
					Global.isAuto = false;
					PlayPressed ();
					break;
				case "AutoButton":
					Global.isAuto = true;
					PlayPressed ();
					break;
				}
			} else {
				Destroy(NameObject);
				// World distance from camera to objects
				Vector3 objectMeasures = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, Mathf.Abs (this.transform.position.z - Camera.main.transform.position.z)));
				NameObject = TextManager.SpawnTextOnPosition(Global.CurrentSongPlaying, new Vector3(0, -(objectMeasures.y * 0.75f), 0), 5.0f, new Color(1, 1, 1), 48, 1.0f, FontToUse, TextAnchor.MiddleCenter);
				if(NameObject.renderer.bounds.size.x > Mathf.Abs(objectMeasures.x * 2))
				{
					if(Mathf.Abs(objectMeasures.x * 2)/NameObject.renderer.bounds.size.x < 0.1f)
					{
						NameObject.GetComponent<TextMesh>().characterSize = Mathf.Abs(objectMeasures.x * 2)/NameObject.renderer.bounds.size.x;
					}
					else
					{
						NameObject.GetComponent<TextMesh>().characterSize = 0.1f;
					}
				}
				else
				{
					NameObject.GetComponent<TextMesh>().characterSize = 0.1f;
				}
				AnimatedScore = Global.currentScore;
			}
		}
	}

	private void CheckKeys()
	{
		// Escape, which Android's back key also sends, returns to the previous screen only from
		// the leaderboard view.
		if (Input.GetKeyDown (KeyCode.Escape) && Global.currentScore == 0) 
		{
			manager.PreviousScreen ();
		}
	}
    
	private void PlayPressed()
	{
		// From the leaderboard, play needs the preview to have run for at least one second. The
		// first saved entry is the best one, because InsertScore keeps the list sorted, and its
		// points go to Global.LastHighscore.
		if(remoteSource.time >= 1f && Global.currentScore == 0)
		{
			remoteSource.Stop();
			if(SongScores.Scores.Count > 0)
			{
				Global.LastHighscore = SongScores.Scores[0].POINTS;
			}
			else
			{
				Global.LastHighscore = 0;
			}
			manager.NextScreen();
		}
		else if(Global.currentScore > 0 && Name != string.Empty)
		{
			// On the results view a name is required. The entry is saved only when the score
			// equals controlScore minus 200, so 5000 needs a controlScore of 5200. Any other score
			// replaces the name, reports full progress on an achievement and saves nothing.
			if(Global.currentScore == Global.controlScore - 200)
			{
				SongScores.InsertScore(new Score(Name, Global.currentScore, Global.Percentage));
				PlayerPrefs.SetString(System.BitConverter.ToString(Global.CurrentSongMd5).Replace("-", string.Empty).ToLower() + "_" + Global.Difficulty + "_" + Global.ModeModifier, SongScores.SaveToText());
			}
			else
			{
				Name = "CHEATIN'!";
				if(Social.localUser.authenticated)
				{
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID", 100.0f, (bool success) => { });
				}
			}
			// Both values return to their leaderboard state, and Started reloads the table and
			// lays the buttons out for it.
			Global.currentScore = 0;
			Global.controlScore = 200;
			Started();
		}
	}
    
    private void CheckState()
    {
        // Fires only after Ended has begun closing and every child's _TintColor alpha has reached
        // zero.
        if(isClosing && isTransparent())
        {
            isClosing = false;
            this.gameObject.SetActive(false);
        }
    }
	
	/// <summary>
	/// Called from Start so the children stay invisible until FadeIn raises them. Each child needs
	/// a renderer whose material has a _TintColor.
	/// </summary>
	private void ResetAlpha()
	{
		//Set buttons Alpha to 0
		for(int i = 0; i < this.transform.childCount; i++)
		{
			Transform child = this.transform.GetChild(i);
			Color tint = child.gameObject.renderer.material.GetColor("_TintColor");
			tint.a = 0f;
			child.gameObject.renderer.material.SetColor("_TintColor", tint);
		}
	}
    
    private void FadeOut()
    {
        for(int i = 0; i < this.transform.childCount; i++)
        {
            // Each call adds a new FadeOut to every child, set to change _TintColor over 0.3
            // seconds.
            FadeOut fade = this.transform.GetChild(i).gameObject.AddComponent<FadeOut>();
            fade.duration = 0.3f;
            fade.objectToChange = this.transform.GetChild(i).gameObject;
            fade.ColorToChange = "_TintColor";
            fade.isObject = true;
        }
    }
    
    private void FadeIn()
    {
        for(int i = 0; i < this.transform.childCount; i++)
        {
            FadeIn fade = this.transform.GetChild(i).gameObject.AddComponent<FadeIn>();
            fade.duration = 0.3f;
            fade.objectToChange = this.transform.GetChild(i).gameObject;
            fade.ColorToChange = "_TintColor";
            fade.isObject = true;
        }
    }
    
    /// <summary>
    /// True when no child has a _TintColor alpha above zero, and also when there are no children.
    /// </summary>
    private bool isTransparent()
    {
        for(int i = 0; i < this.transform.childCount; i++)
        {
            Transform child = this.transform.GetChild(i);
            if(child.gameObject.renderer.material.GetColor("_TintColor").a > 0)
        	{
        		return false;
        	}
        }
        return true;
    }
    
    /// <summary>
    /// True only when every child has an alpha of at least 0.5.
    /// </summary>
    private bool isVisible()
    {
        for(int i = 0; i < this.transform.childCount; i++)
        {
            Transform child = this.transform.GetChild(i);
            if(child.gameObject.renderer.material.GetColor("_TintColor").a < 0.5f)
            {
                return false;
            }
        }
        return true;
    }
	
	/// <summary>
	/// Copies the keyboard text into Name each frame until the user finishes, cancels or the
	/// keyboard closes. A non-empty name makes the play button fully opaque, and immersive mode is
	/// set again afterwards.
	/// </summary>
	IEnumerator GetName()
	{
		if(Name != null)
		{
			WaitingInput = true;
			// The flags turn off autocorrection, multiline and secure entry and open the keyboard
			// in alert mode.
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open("Name", TouchScreenKeyboardType.Default, false, false, false, true, string.Empty);
			while(!keyboard.done && !keyboard.wasCanceled && keyboard.active)
			{
				if(keyboard.text.Length > 10)
				{
					// Remove(10) keeps the first 10 characters, so a 12-letter entry loses its
					// last 2.
					keyboard.text = keyboard.text.Remove(10);
				}
				Name = keyboard.text;
				yield return 0;
			}
			keyboard.active = false;
			if(Name != string.Empty)
			{
				Color tint = PlayButton.renderer.material.GetColor("_TintColor");
				tint.a = 1f;
				PlayButton.renderer.material.SetColor("_TintColor", tint);
			}
			WaitingInput = false;
			AndPlug.SetImmersiveMode();
		}
	}
}
