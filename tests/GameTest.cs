using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using StandIn;
using UnityEngine;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own music folder and PlayerPrefs file, a fresh engine and the game's starting
/// values, and drives the example's scene with the player loop's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string Music;
	readonly string folder;
	readonly StringWriter output = new StringWriter();
	protected MenuManager Manager;

	protected GameTest()
	{
		folder = Directory.CreateTempSubdirectory("game-test").FullName;
		Music = Directory.CreateDirectory(Path.Combine(folder, "Music")).FullName;
		Environment.SetEnvironmentVariable("MUSIC_DIR", Music);
		Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(folder, "prefs.json"));
		Player.Output = output;
		Player.Reset();
	}

	public void Dispose()
	{
		Directory.Delete(folder, true);
	}

	protected GameManager Game { get { return Manager.menuComponents[3].GetComponent<GameManager>(); } }
	protected SongScreen Songs { get { return Manager.menuComponents[2].GetComponent<SongScreen>(); } }

	// A new start of the app: the game's starting values, then the example's scene, run until the menu has faded in.
	protected void Launch()
	{
		Player.Reset();
		Global.CurrentSongPlaying = null;
		Global.CurrentSongMd5 = null;
		Global.ModeModifier = 0;
		Global.isAuto = false;
		Global.currentScore = 0;
		Global.controlScore = 200;
		Global.Percentage = 0;
		Global.LastHighscore = 0;
		Global.isVibrationOn = false;
		Global.Difficulty = 1;
		Manager = Scene.Build();
		Run("wait 0.5");
	}

	// Runs the commands and returns what they printed.
	protected string Run(params string[] commands)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string command in commands)
		{
			Player.Execute(command);
		}
		return output.ToString().Substring(start);
	}

	protected string Printed { get { return output.ToString(); } }

	// A mono 44.1 kHz sine, 16 bit; gain 0 gives silence.
	protected string Tone(string name, double hertz, double seconds, float gain = 0.8f)
	{
		string path = Path.Combine(Music, name);
		ISampleProvider sine = new SignalGenerator(44100, 1) { Frequency = hertz, Gain = gain }.Take(TimeSpan.FromSeconds(seconds));
		WaveFileWriter.CreateWaveFile16(path, sine);
		return path;
	}

	// From the main menu to the song screen of a song in the music folder.
	protected void OpenSong(string mode, string song)
	{
		Launch();
		Run("tap " + mode, "wait 0.6", "tap " + song, "wait 1.2");
	}

	// The falling blocks, lowest first.
	protected GameObject[] Blocks()
	{
		return Game.spawnedBlocks.SelectMany(lane => lane.Cast<GameObject>()).OrderBy(b => b.transform.position.y).ToArray();
	}

	// The key command that hits the block's lane.
	protected static string Key(GameObject block)
	{
		return "key " + "ASD"[block.GetComponent<BlockSelfManager>().collumn_index];
	}

	// Runs the game to the song's end, hitting each block once it is in the lower half when hit is set.
	protected void PlayToEnd(bool hit)
	{
		while (!Game.gameObject.activeSelf)
		{
			Run("wait 0.1");
		}
		while (Game.gameObject.activeSelf)
		{
			GameObject low = Blocks().FirstOrDefault(b => b.transform.position.y < -1);
			Run(hit && low != null ? Key(low) : "wait 0.1");
		}
	}

	protected static object Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	// The table key SongScreen uses: the song's MD5 in lowercase hex, difficulty and mode.
	protected static string TableKey(string song, int difficulty, int mode)
	{
		return Convert.ToHexString(MD5.HashData(File.ReadAllBytes(song))).ToLower() + "_" + difficulty + "_" + mode;
	}
}
