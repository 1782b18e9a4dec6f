/*
 * Runs one play session of a three-lane tap game, paced by the song playing in remoteSource.
 * Started resets scores, builds the score and time text and the pause button, and seeds the
 * spawner. Update then counts down, starts the clip, and each frame runs the normal or music-mode
 * spawn logic followed by CommonUpdate, which reads input, moves blocks and refreshes the HUD.
 * Tapping a lane scores its lowest block by how far down it has fallen. Scores and session
 * settings live in the static Global class, which BlockSelfManager also changes when a block falls
 * past DestroyY. Ended clears everything, works out the hit percentage and reports achievements.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

/// <summary>
/// Session state shared across screens: the chosen song and its MD5 hash, mode and difficulty
/// choices, and the scores that GameManager and BlockSelfManager both change.
/// </summary>
public static class Global
{
	public static string CurrentSongPlaying;
	/// <summary>
	/// Started builds the spawn seed from its first four bytes, so it must hold at least four bytes
	/// before a session starts or BitConverter throws.
	/// </summary>
	public static byte[] CurrentSongMd5;
	/// <summary>
	/// A value of 0 runs NormalModeUpdate and 1 runs MusicModeUpdate; with any other value input
	/// still works but nothing spawns.
	/// </summary>
	public static int ModeModifier;
	public static bool isAuto;
	/// <summary>
	/// Misses and early taps subtract from it, so it can go below zero.
	/// </summary>
	public static int currentScore;
	
	public static float Percentage;
	
	//this is a little tricky: its used to maintain a score reference when playing auto
	public static int controlScore = 200;

	public static long LastHighscore;

	public static bool isVibrationOn;

	/// <summary>
	/// Started maps 0 to 3 onto a Difficulty multiplier of 25, 50, 75 or 100; any other value keeps
	/// the multiplier from before.
	/// </summary>
	public static int Difficulty = 1;
}

public class GameManager : MenuObject {
	
	public float timeForSpawns = 1;
	/// <summary>
	/// MusicModeUpdate uses it to scale music energy into block speed; Started overwrites it from
	/// Global.Difficulty.
	/// </summary>
	public float Difficulty = 50;
	/// <summary>
	/// World units per hundredth of the screen height, so a block velocity of 20 crosses the whole
	/// screen in five seconds.
	/// </summary>
	public float pixelIntensity = 1;
	public float BlockStartSpeed = 20;
	/// <summary>
	/// A block below this height counts as missed. Start sets it to the negative of the screen
	/// top's world height.
	/// </summary>
	public float DestroyY = - 1;
	
	public MusicDataCollector musicLizer;
	public AudioSource remoteSource;
	public MenuManager menuManager;
	public bool isStarted = false;
	public bool isPaused = false;
	
	private Vector3[] spawns;
	public GameObject blockPrefab; 
	
	/// <summary>
	/// Seconds of countdown left; Update does nothing else until it reaches zero.
	/// </summary>
	private float counter = 3;
	private float currentTimer = 0;
	private GameObject scoreObj, timeObj;
	private TextMesh scoreText,timeText;
	private GameObject pauseButton;
	private float currentBlockVelocity;
	private float displayedScore;
	private int currentCombo = 0;
	private int TotalSpawned, TotalGot;
	private bool isHighScore;
	
	/// <summary>
	/// One list per lane, in spawn order. MoveBlocks moves every entry, and pressed or missed
	/// blocks are removed from their lane.
	/// </summary>
	public System.Collections.ArrayList[] spawnedBlocks;
	public GameObject BlockExplosionPrefab;
	public GameObject LateExplosionPrefab;
	public Font FontToUse;
	public GameObject BackPrefab;
	private System.Random randomSpawner;
	
	/// <summary>
	/// During auto play, blocks about to miss are gathered here because the lane lists cannot
	/// change while they are being enumerated.
	/// </summary>
	private List<GameObject> ToRemoveQueue;

	public Texture ProgressBarTexture;

	void Start ()
	{
		spawns = new Vector3[3];

		ToRemoveQueue = new List<GameObject>();
		spawnedBlocks = new System.Collections.ArrayList[3]{new System.Collections.ArrayList(16), new System.Collections.ArrayList(16), new System.Collections.ArrayList(16)};

		// The depth is the distance from the camera to this object's plane, so screen points map
		// onto the plane the blocks move in.
		Vector3 upperLeftScreen = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height,Mathf.Abs( transform.position.z - Camera.main.transform.position.z)));

		float pixelSpace = Mathf.Abs(upperLeftScreen.y * 2);
		// For example, if the screen top is at y 5, the visible height is 10 units and
		// pixelIntensity is 0.1.
		pixelIntensity = pixelSpace / 100;
		
		for (int i = 0; i < spawns.Length; i++)
		{
			float sizeperspawn = 1f / spawns.Length;
			float laneCenter = sizeperspawn * (i + 0.5f);
			// Each lane's spawn point is at the centre of its third of the screen width along the
			// top edge: 1/6, 1/2 and 5/6 of the width.
			spawns[i] = Camera.main.ScreenToWorldPoint( new Vector3(Screen.width * laneCenter, Screen.height, Mathf.Abs(Camera.main.transform.position.z - transform.position.z)));
		}

		DestroyY = -upperLeftScreen.y;
	}

	/// <summary>
	/// Resets all per-session state, builds the HUD and restarts the three-second countdown.
	/// </summary>
	public override void Started()
	{
		currentBlockVelocity = BlockStartSpeed;
		timeForSpawns = 1f;

		//Give the seed for the spawn controller to be the MD5 of the song currently playing
		randomSpawner = new System.Random(BitConverter.ToInt32(Global.CurrentSongMd5, 0));
				
		Global.controlScore = 200;
		Global.currentScore = 0;
		Global.Percentage = 0;
		ResetCombo();
		displayedScore = 0;
		TotalGot = TotalSpawned = 0;

		scoreObj = new GameObject("Score");
		// The text object is scaled to one twentieth of its size.
		scoreObj.transform.localScale = new Vector3(scoreObj.transform.localScale.x / 20, scoreObj.transform.localScale.y / 20, scoreObj.transform.localScale.z / 20);
		scoreObj.transform.parent = this.gameObject.transform;
		var upPos = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0.5f));

		scoreObj.transform.position = new Vector3(upPos.x, upPos.y, -9.5f);
		scoreObj.AddComponent<MeshRenderer>().material = FontToUse.material;
		scoreText = scoreObj.AddComponent<TextMesh>();
		scoreText.text = "0P";
		scoreText.anchor = TextAnchor.UpperLeft;
		scoreText.font = FontToUse;
		scoreText.fontStyle = FontStyle.Normal;
		scoreText.fontSize = 25;
		scoreText.characterSize = 0.12f;
		
		timeObj = new GameObject("Time");
		timeObj.transform.localScale = new Vector3(timeObj.transform.localScale.x / 20, timeObj.transform.localScale.y / 20, timeObj.transform.localScale.z / 20);
		timeObj.transform.parent = this.gameObject.transform;
		timeObj.transform.position = new Vector3(0, upPos.y, -9.5f);
		timeObj.AddComponent<MeshRenderer>().material = FontToUse.material;
		timeText = timeObj.AddComponent<TextMesh>();
		timeText.text = string.Empty;
		timeText.anchor = TextAnchor.UpperCenter;
		timeText.font = FontToUse;
		timeText.fontStyle = FontStyle.Normal;
		timeText.fontSize = 25;
		timeText.characterSize  = 0.12f;
		
		// Placed just inside the corner opposite the score, mirroring upPos.x.
		pauseButton = Instantiate(BackPrefab, new Vector3(-upPos.x - 0.0175f, upPos.y - 0.0175f, -9.5f),Quaternion.identity) as GameObject;
		pauseButton.transform.localScale = new Vector3(0.05f,0.05f,0.05f);
		pauseButton.transform.parent = this.transform;
		// CheckTouch and CheckClicks recognise this button by its collider name, so the name must
		// match.
		pauseButton.name = "pauseButton";
		
		counter = 3;

		switch(Global.Difficulty)
		{
			case 0:
				Difficulty = 25;
			break;
			
			case 1:
				Difficulty = 50;
			break;
			
			case 2:
				Difficulty = 75;
			break;
			
			case 3:
				Difficulty = 100;
			break;
		}
	}

	public override void Ended()
	{
		for(int i=0; i < spawnedBlocks.Length; i++)
		{
			foreach(GameObject obj in spawnedBlocks[i])
			{
				Destroy(obj);
			}
			spawnedBlocks[i].Clear();
		}

		Destroy(scoreObj);
		Destroy(timeObj);
		Destroy(pauseButton);

		// Destroy takes effect only at the end of the frame, so childCount and the child indices
		// stay fixed while this loop runs.
		for(int i=0; i < transform.childCount; i++)
		{
			Destroy(transform.GetChild(i).gameObject);
		}

		scoreText = null;
		timeText = null;
		
		isStarted = false;
		remoteSource.Stop();
		
		if(TotalSpawned > 0)
		{
			// Rounded to two decimals; for example, 45 hits out of 60 spawns gives 75. With no
			// spawns, the 0 set by Started stays.
			Global.Percentage = (float)Math.Round((((float)TotalGot/TotalSpawned) * 100), 2);
		}

		isHighScore = false;

		// Achievements count only for a positive score from a signed-in player who was not on auto
		// play.
		if(Global.currentScore > 0 && Social.localUser.authenticated && !Global.isAuto)
		{
			((GooglePlayGames.PlayGamesPlatform)Social.Active).IncrementAchievement("YOUR_ACHIEVEMENT_ID_01", 1, (success) => { });
			((GooglePlayGames.PlayGamesPlatform)Social.Active).IncrementAchievement("YOUR_ACHIEVEMENT_ID_02", 1, (success) => { });
			((GooglePlayGames.PlayGamesPlatform)Social.Active).IncrementAchievement("YOUR_ACHIEVEMENT_ID_03", 1, (success) => { });

			//This are curated achievements. They will only count if the player didnt missed any block, which equalizes at 100% precision
			if(Global.ModeModifier == 1 && Global.currentScore == Global.controlScore - 200)
			{
				//BeatMusicArcadeUp10K
				if(Global.currentScore >= 10000)
				{
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_04", 100, (success) => { });
				}
				
				//BeatMusicArcadeUp100K
				if(Global.currentScore >= 100000)
				{
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_05", 100, (success) => { });
				}

				//BeatMusicArcadeUp1M
				if(Global.currentScore >= 1000000)
				{
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_06", 100, (success) => { });
				}

				//BeatMusicModePrecision100
				if(Global.Percentage == 100)
				{
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_07", 100, (success) => { });
				}
			}
		}

		// After an auto run, both scores return to their starting values and auto play is switched
		// off.
		if(Global.isAuto)
		{
			Global.controlScore = 200;
			Global.currentScore = 0;
			Global.isAuto = false;
		}
		
		ToRemoveQueue.Clear();
		// Deactivating the object stops Update and OnGUI until the next session.
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Only one branch runs per frame, tried in order: countdown, resume after a pause, play, first
	/// start of the clip, song end, and held pause.
	/// </summary>
	void Update()
	{
		if(counter > 0)
		{
			// The truncated value changes only when the counter crosses a whole second, so each
			// digit is shown once. The first frame from 3 already shows "3".
			if((int)(counter - Time.deltaTime) != (int)counter)
			{
				TextManager.SpawnCentralMessage(((int)counter).ToString(),1,new Color(1,1,1),FontToUse);
			}
			counter -= Time.deltaTime;
		}
		else if(isPaused && Time.timeScale > 0 && !remoteSource.isPlaying) 
		{
			isPaused = false;
			remoteSource.Play();
		}
		else if(isStarted && !isPaused && remoteSource.isPlaying)
		{
			switch(Global.ModeModifier)
			{
				case 0:
					NormalModeUpdate();
				break;
				case 1:
					MusicModeUpdate();
				break;
			}
			CommonUpdate();
		}
		else if ( (remoteSource.clip != null && remoteSource.clip.isReadyToPlay) && remoteSource.time == 0 && !remoteSource.isPlaying && !isStarted)
		{
			remoteSource.Play();
			isStarted = true;
		}
		else if (!remoteSource.isPlaying && isStarted && !isPaused)
		{
			// The clip has finished on its own, so the session leaves its screen.
			menuManager.PreviousScreen();
		}
		else if (isPaused)
		{
			Time.timeScale = 0;
		}
	}
	
	/// <summary>
	/// Spawns into a random lane once every timeForSpawns seconds. Both the interval and the speed
	/// follow the score.
	/// </summary>
	void NormalModeUpdate()
	{
		// Nothing spawns in the last seven seconds of the clip, so the blocks already on screen
		// can clear.
		if (currentTimer > timeForSpawns && remoteSource.time < remoteSource.clip.length - 7 )
		{
			currentTimer = 0;
			SpawnBlock(randomSpawner.Next(spawns.Length));
		}
		else
		{
			currentTimer += Time.deltaTime;
		}
		// At a score of zero or below, the interval and speed keep their last values.
		if(Global.currentScore > 0)
		{
			if((4000f / Global.currentScore) <= 2 && (4000f / Global.currentScore) > 0.2f)
			{
				// A score of 4000 gives one second and 8000 gives half a second. Above 20000 the
				// ratio is 0.2 or less, so the interval stops shrinking.
				timeForSpawns = 4000f / Global.currentScore;
			}

			if(BlockStartSpeed + Global.currentScore / 250 < 150)
			{
				// Integer division: with a start speed of 20 and a score of 5000, the speed is 40.
				currentBlockVelocity = BlockStartSpeed + (Global.currentScore / 250);
			}
		}
	}
	
	/// <summary>
	/// Timing and speed follow the band averages from musicLizer. A spawn slot passes without a
	/// block when all three bands are quiet.
	/// </summary>
	void MusicModeUpdate()
	{
		if (currentTimer >= timeForSpawns && remoteSource.time < remoteSource.clip.length - 7)
		{
			currentTimer = 0;
			if(musicLizer.AvarageBass >= 0.04 || musicLizer.AvarageHigh >= 0.015 || musicLizer.AvarageMedium >= 0.02)
			{
				SpawnBlock(randomSpawner.Next(spawns.Length));
			}
		}
		else
		{
			currentTimer += Time.deltaTime;
		}
		
		// For example, bass 0.06, medium 0.03 and high 0.015 sum to 0.129. Divided by 3 that is
		// 0.043, and times 50 it is 2.15, so a start speed of 20 becomes 20 + 43 = 63.
		currentBlockVelocity = BlockStartSpeed + ((BlockStartSpeed) * (((musicLizer.AvarageBass / 2) + (musicLizer.AvarageMedium * 1.55f) + (musicLizer.AvarageHigh * 3.5f)) / 3 * Difficulty));
		// Averages the last interval with the inverse speed ratio, then adds bass times half the
		// block height. At a speed ratio of 3.15 and an interval of 1, this gives about 0.66 plus
		// the bass term.
		timeForSpawns = ((1 / (currentBlockVelocity / BlockStartSpeed)) + timeForSpawns ) / 2 + (musicLizer.AvarageBass * (blockPrefab.transform.localScale.y / 2));
	}
	
	void CommonUpdate()
	{
		// Input is handled before blocks move, so a press is judged on the previous frame's
		// positions.
		CheckKeys();
		CheckTouch();
	
		MoveBlocks();
		
		if(Mathf.RoundToInt(displayedScore) != Global.currentScore && scoreText != null)
		{
			// Moves the shown score 15% of the remaining gap each frame for a count-up effect. The gap
			// shrinks without ever closing, so the shown value is rounded.
			displayedScore += ((Global.currentScore - displayedScore)/100) * 15;
			scoreText.text = Mathf.RoundToInt(displayedScore) + "P";
		}

		if(remoteSource.isPlaying)
		{
			timeText.text = (int)(remoteSource.clip.length - remoteSource.time) + "s";
		}
	}

	void OnGUI()
	{
		if(isPaused && Time.timeScale == 0)
		{
			// The pause menu appears only once time has actually stopped. Otherwise a progress bar
			// at 70% of the screen width shows how much of the song has played.
			GUIDrawer.DrawPauseMenu(PauseMenuReceiver);
		}
		else if(remoteSource.isPlaying)
		{
			float percentageDone = remoteSource.time / remoteSource.clip.length;

			GUIDrawer.DrawProgress( new Vector2(Screen.width * 0.5f, (Screen.height * 0.03f)), new Vector2(Screen.width * 0.7f,Screen.height * 0.01f), percentageDone, ProgressBarTexture);
		}
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// Whether the app is paused or resumed while a song plays, the game enters its own pause,
		// so play never continues unattended.
		if(!pauseStatus && !isPaused && remoteSource.isPlaying)
		{
			Time.timeScale = 0;
			remoteSource.Pause();
			isPaused = true;
		}
		else if(pauseStatus && !isPaused && remoteSource.isPlaying)
		{
			Time.timeScale = 0;
			remoteSource.Pause();
			isPaused = true;
		}
	}
	
	/// <summary>
	/// Handles pause menu choices. Resume leaves isPaused set and restarts a two-second countdown,
	/// after which Update continues the audio.
	/// </summary>
	public int PauseMenuReceiver(string method)
	{
		switch(method)
		{
		case "Resume":
			Time.timeScale = 1;
			counter = 2;
			break;

		case "Exit":
			Time.timeScale = 1;
			isPaused = false;
			Global.currentScore = 0;
			Global.controlScore = 200;
			// Exit resets both scores before leaving, so an abandoned run has no score.
			menuManager.PreviousScreen();
			break;

		case "Achievements":
			if(Social.localUser.authenticated) Social.ShowAchievementsUI();
			else if(!Application.isEditor) Social.localUser.Authenticate((success) => {
				if(success) PlayerPrefs.SetInt("IsLogged",1);
				else PlayerPrefs.SetInt("IsLogged",0);
			});
		break;
	}

		
		// The result is always 0.
		return 0;
	}
	
	/// <summary>
	/// In auto play, a block is queued while below the centre when its next step would reach
	/// DestroyY, so it is pressed for points before BlockSelfManager counts it as a miss.
	/// </summary>
	void MoveBlocks()
	{
		for(int i=0; i < spawnedBlocks.Length; i++)
		{
			foreach(GameObject obj in spawnedBlocks[i])
			{
				obj.transform.Translate(0, -(pixelIntensity) * currentBlockVelocity * Time.deltaTime, 0);
				if(Global.isAuto && obj.transform.position.y < 0 && obj.transform.position.y - pixelIntensity * currentBlockVelocity * Time.deltaTime <= DestroyY)
				{
					ToRemoveQueue.Add(obj);
				}
			}
		}

		//this is done to avoid issues while looping the collection. Cannot remove within its loop
		if(Global.isAuto)
		{
			foreach(GameObject obj in ToRemoveQueue)
			{
				// BlockPressed takes the lowest block in the lane, which may be a different one if
				// several are queued there.
				BlockPressed(obj.GetComponent<BlockSelfManager>().collumn_index);
			}

			ToRemoveQueue.Clear();
		}
	}

	void SpawnBlock(int index)
	{
		

		// One block height above the lane's spawn point, so the block enters from just above the
		// screen.
		GameObject block = Instantiate(blockPrefab, new Vector3(spawns[index].x, spawns[index].y + blockPrefab.transform.localScale.y,spawns[index].z), Quaternion.identity) as GameObject;
		
		BlockSelfManager selfManager = block.AddComponent<BlockSelfManager>();
		selfManager.gameManager = this;
		selfManager.collumn_index = index;
		selfManager.explodeObj = LateExplosionPrefab;

		ScaleLizer scale = block.AddComponent<ScaleLizer>();
		scale.referenceCollector = musicLizer;
		
		// Parented to this object so that Ended's child loop removes it.
		spawnedBlocks[index].Add(block);
		block.transform.parent = this.transform;
		// TotalSpawned is the divisor of the hit percentage in Ended.
		TotalSpawned ++;
	}
	
	/// <summary>
	/// The A, S and D keys press lanes 0 to 2, and Escape toggles the pause.
	/// </summary>
	void CheckKeys()
	{
		if(Input.GetKeyDown(KeyCode.A))
		{
			BlockPressed(0);
		}
		if(Input.GetKeyDown(KeyCode.S))
		{
			BlockPressed(1);
		}
		if(Input.GetKeyDown(KeyCode.D))
		{
			BlockPressed(2);
		}
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(!isPaused)
			{
				Time.timeScale = 0;
				remoteSource.Pause();
				isPaused = true;
			}
			else
			{
				PauseMenuReceiver("Resume");
			}
		}
	}
	
	void CheckTouch()
	{
		if(Input.touchCount > 0)
		{
			foreach(Touch t in Input.touches)
			{
				// Touches in the lower half press the lane under their x. For example, on a
				// 900-pixel-wide screen, x 400 falls in lane 1 (from 300 up to 600).
				if(t.phase == TouchPhase.Began && t.position.y <= Screen.height / 2)
				{
					for(int i = 0; i < spawns.Length; i++)
					{
						if(t.position.x < Screen.width * ((1f / spawns.Length) * (i+1)) && t.position.x >= Screen.width * ((1f / spawns.Length) * (i)))
						{
							BlockPressed(i);
						}
					}
				}
				else if(t.phase == TouchPhase.Began)
				{
					// Touches in the upper half only act when they hit the pause button.
					Ray ray = Camera.main.ScreenPointToRay(t.position);
					RaycastHit hit;
					if(Physics.Raycast(ray, out hit)) 
					{
						if(hit.collider.name == "pauseButton")
						{
							if(!isPaused)
							{
								Time.timeScale = 0;
								remoteSource.Pause();
								isPaused = true;
							}
							else
							{
								PauseMenuReceiver("Resume");
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Mouse version of CheckTouch with the same lane and pause-button rules.
	/// </summary>
	void CheckClicks()
	{
		if(Input.GetMouseButtonDown(0))
		{
			if(Input.mousePosition.y <= Screen.height / 2)
			{
				for(int i = 0; i < spawns.Length; i++)
				{
					if(Input.mousePosition.x < Screen.width * ((1f / spawns.Length) * (i+1)) && Input.mousePosition.x >= Screen.width * ((1f / spawns.Length) * (i)))
					{
						BlockPressed(i);
					}
				}
			
			}
			else
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); 
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit)) 
				{
					if(hit.collider.name == "pauseButton")
					{
						if(!isPaused)
						{
							Time.timeScale = 0;
							remoteSource.Pause();
							isPaused = true;
						}
						else
						{
							PauseMenuReceiver("Resume");
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Nothing happens in an empty lane. Otherwise the lowest block is judged: points are its
	/// distance below the centre as a percentage of DestroyY. Blocks below the centre add the
	/// points times the multiplier; blocks above it cost the points and reset the combo.
	/// </summary>
	void BlockPressed(int index)
	{
		GameObject objectPressed = null;
		
		foreach(GameObject obj in spawnedBlocks[index])
		{
			if(objectPressed == null || obj.transform.position.y < objectPressed.transform.position.y)
			{
				objectPressed = obj;
			}
		}
		if(objectPressed != null)
		{
			// For example, with DestroyY at -5, a block at y -3 is worth 60 points, and one at y 2
			// costs 40.
			int valueToadd = (int)(Mathf.Abs(objectPressed.transform.position.y / DestroyY) * 100);
			// The multiplier comes from the combo before this press and rises by one every 50
			// hits: a combo of 120 gives x3.
			int mult = 1 + currentCombo / 50;

			if(objectPressed.transform.position.y < 0)
			{
				currentCombo ++;
				TotalGot ++;
				Global.controlScore += valueToadd * mult;
				Global.currentScore += valueToadd * mult;
				
				//All this means are the numbers that floats away from the position of the block
				if(currentCombo <= 50)
				{
					TextManager.SpawnTextOnPosition("+" + valueToadd, objectPressed.transform.position, (timeForSpawns * 1.5f), new Color(1,1,1, 0.5f), 60, 0.006f, FontToUse, TextAnchor.MiddleCenter);
				}
				else
				{
					TextManager.SpawnTextOnPosition("+" + valueToadd + " x" + mult, objectPressed.transform.position, (timeForSpawns * 1.5f), new Color(1,1,1), 60, 0.006f, FontToUse, TextAnchor.MiddleCenter);
				}
				
				// Shown once per session, and only when a previous high score exists.
				if(!Global.isAuto && Global.LastHighscore != 0 && Global.currentScore > Global.LastHighscore && !isHighScore)
				{					
					TextManager.SpawnCentralMessage("NEW HIGHSCORE", 1.5f, new Color(1,1,1),FontToUse);
					isHighScore = true;
				}
			}
			else
			{
				ResetCombo();
				Global.controlScore -= valueToadd;
				Global.currentScore -= valueToadd;
				TextManager.SpawnTextOnPosition("-" + valueToadd, objectPressed.transform.position, (timeForSpawns * 1.5f), new Color(1,0,0,0.5f), 60, 0.006f, FontToUse, TextAnchor.MiddleCenter);
			}

			Instantiate(BlockExplosionPrefab, objectPressed.transform.position, Quaternion.identity);
			ComputeCombos();
			

			objectPressed.renderer.enabled = false; //Don't destroy it NOW, otherwhise the explosion wouldnt work
			// Removing the block from its lane stops it from being moved or pressed again.
			// BlockSelfManager sees the hidden renderer and hands cleanup to the particles.
			spawnedBlocks[index].Remove(objectPressed);
		}
	}

	/// <summary>
	/// Runs after every press. The milestones use exact equality, so each fires once per streak; a
	/// miss resets the combo.
	/// </summary>
	void ComputeCombos()
	{
		if(currentCombo == 201)
		{
			TextManager.SpawnCentralMessage("Great!", 1.5f, new Color(1,1,1), FontToUse);

			if(!Global.isAuto && Social.localUser.authenticated)
			{
				switch(Global.ModeModifier)
				{
				case 0://BeatRegularGreat
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_08", 100, (success) => { });
					break;
				case 1://BeatMusicGreat
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_09", 100, (success) => { });
					break;
				}
			}
		}
		else if(currentCombo == 451)
		{
			TextManager.SpawnCentralMessage("Perfect!", 1.5f, new Color(1,1,1), FontToUse);

			if(!Global.isAuto && Social.localUser.authenticated)
			{
				switch(Global.ModeModifier)
				{
				case 0://BeatRegularPerfect
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_10", 100, (success) => { });
					break;
				case 1://BeatPerfectMusic
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_11", 100, (success) => { });
					break;
				}
			}
		}
		else if(!Global.isAuto && Social.localUser.authenticated && currentCombo == 701)
		{
			switch(Global.ModeModifier)
			{
				case 0://BeatRegularAwesome
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_12", 100, (success) => { });
					break;
				case 1://BeatMusicAwesome
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_13", 100, (success) => { });
					break;
			}
		}
		else if(!Global.isAuto && currentCombo == 951)
		{
			TextManager.SpawnCentralMessage("Insane!", 1.5f, new Color(1,1,1), FontToUse);

			if(Social.localUser.authenticated)
			{
				switch(Global.ModeModifier)
				{
					case 0://BeatRegularInsane
						Social.ReportProgress("YOUR_ACHIEVEMENT_ID_14", 100, (success) => { });
						break;
					case 1://BeatMusicInsane
						Social.ReportProgress("YOUR_ACHIEVEMENT_ID_15", 100, (success) => { });
						//BeatMusicInsaneLunatic
						if(Global.Difficulty == 4) Social.ReportProgress("YOUR_ACHIEVEMENT_ID_16", 100, (success) => { });
						break;
				}
			}
		}
		else if(currentCombo == 1951)
		{
			TextManager.SpawnCentralMessage("HOLY SHIT!", 1.5f, new Color(1,1,1), FontToUse);

			if(!Global.isAuto && Social.localUser.authenticated)
			{
				switch(Global.ModeModifier)
				{
				case 0://BeatRegularHolyshit
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_17", 100, (success) => { });
					break;
				case 1://BeatMusicHolyShit
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_18", 100, (success) => { });
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Also called by BlockSelfManager when a block falls past DestroyY.
	/// </summary>
	public void ResetCombo()
	{
		currentCombo = 0;
	}
}
