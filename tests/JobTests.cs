/*
 * End-to-end checks of the app: each test prepares music files and PlayerPrefs, starts through
 * Launch or OpenSong, and sends taps, key and button presses and waits through Run. It then checks
 * Global values, the current screen index, stored tables and the printed look output. Screen
 * indices follow the menuComponents slots: 0 main menu, 1 song list, 2 song screen, 3 game.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using GooglePlayGames;
using StandIn;
using UnityEngine;
using Xunit;

// The jobs of ../shared/DESIGN.md, through the example's scene and the player loop's commands.
public class JobTests : GameTest
{
	[Fact]
	public void LaunchLoadsSettingsAndSignsInUnlessTheLastSignInFailed()
	{
		// These are written before Launch so the start reads them; IsLogged 0 makes the start skip
		// sign-in.
		PlayerPrefs.SetInt("Difficulty", 2);
		PlayerPrefs.SetInt("IsVibrationOn", 1);
		PlayerPrefs.SetInt("IsLogged", 0);
		Launch();
		Assert.Contains("banner: created SmartBanner\nbanner: requested\n", Printed);
		Assert.DoesNotContain("sign-in", Printed);
		Assert.Equal(2, Global.Difficulty);
		Assert.True(Global.isVibrationOn);
		// -1 is SleepTimeout.NeverSleep, so the start keeps the screen awake.
		Assert.Equal(-1, Screen.sleepTimeout);
		// x 270 is half the stub's 540-pixel width, so the title sits centred.
		Assert.Contains("text \"Music Mode\" at (270,576) alpha 1.00", Run("look"));

		PlayerPrefs.SetInt("IsLogged", 1);
		Launch();
		Assert.Contains("sign-in: success", Printed);
	}

	[Fact]
	public void ChoosingAModeOpensTheSongSelection()
	{
		Tone("Song.wav", 100, 3);
		Launch();
		Run("tap MusicMode", "wait 0.1", "tap MusicMode");
		// MusicMode sets ModeModifier 1; the practice tests below use mode 0 in their table keys.
		Assert.Equal(1, Global.ModeModifier);
		string screen = Run("wait 0.6", "look");
		Assert.DoesNotContain("Music Mode", screen);
		Assert.Contains("object Song", screen);
		Assert.Equal(1, Manager.currentScreen);

		Run("tap Song", "wait 1.2", "tap PlayButton", "wait 0.5");
		Assert.Equal(3, Manager.currentScreen);
	}

	[Fact]
	public void SettingsAreSavedAcrossARestartAndCancelRestoresThem()
	{
		Launch();
		string overlay = Run("tap Settings", "look");
		Assert.Contains("box \"Settings\"", overlay);
		Assert.DoesNotContain("object MusicMode", overlay);
		// Difficulty starts at 1 (Normal) and each press moves it one step, Normal to Hard to
		// Impossible and round to Easy, which is 0.
		Run("press Vibration: OFF", "press Difficulty: Normal", "press Difficulty: Hard", "press Difficulty: Impossible");
		Assert.Contains("button \"Vibration: ON\"\nbutton \"Difficulty: Easy\"", Run("look"));
		Assert.Contains("object MusicMode", Run("press Save", "look"));

		Launch();
		Assert.True(Global.isVibrationOn);
		Assert.Equal(0, Global.Difficulty);
		// Cancel must undo both changes, leaving the saved ON and Easy.
		Run("tap Settings", "press Vibration: ON", "press Difficulty: Easy", "press Cancel");
		Assert.True(Global.isVibrationOn);
		Assert.Equal(0, Global.Difficulty);
	}

	[Fact]
	public void PlayGamesButtonSignsOutAndInAndShowsIt()
	{
		Launch();
		MainScreen main = Manager.menuComponents[0].GetComponent<MainScreen>();
		Material button = main.transform.GetChild(3).renderer.material;
		Assert.Same(main.PlayGamesLoggedIn, button.mainTexture);
		Assert.Contains("sign-out", Run("tap PlayGames"));
		Assert.Same(main.PlayGamesLoggedOut, button.mainTexture);
		Assert.Contains("sign-in: success", Run("tap PlayGames"));
		Assert.Same(main.PlayGamesLoggedIn, button.mainTexture);
	}

	[Fact]
	public void SongSelectionOpensFoldersAndPicksASong()
	{
		Directory.CreateDirectory(Path.Combine(Music, "Album"));
		string song = Tone("Album/First.wav", 100, 2);
		Tone("Album/Second.WAV", 3000, 2);
		File.WriteAllText(Path.Combine(Music, "Album", "notes.txt"), "");
		Launch();
		Run("tap PracticeMode", "wait 0.6", "tap Album");
		// Keeps each object line up to its position. The list must hold a .. entry and both
		// sounds, including Second.WAV despite its capital extension, but not notes.txt; the order
		// is sorted here, not asserted.
		string[] entries = Run("look").Split('\n').Where(line => line.StartsWith("object")).Select(line => line.Split(" at ")[0]).ToArray();
		Assert.Equal(new[] { "object ..", "object First", "object Second" }, entries.OrderBy(e => e));

		Run("tap First", "wait 0.1");
		Assert.Equal(2, Manager.currentScreen);
		Assert.Equal("First", Global.CurrentSongPlaying);
		Assert.Equal(MD5.HashData(File.ReadAllBytes(song)), Global.CurrentSongMd5);
		Assert.Contains("text \"First\"", Run("look"));

		// Escape leaves the song screen for the list, .. goes up to the music folder, and a second
		// Escape returns to the main menu.
		Run("key Escape", "wait 0.5", "tap ..");
		Assert.Contains("object Album", Run("look"));
		Run("key Escape", "wait 0.1");
		Assert.Equal(0, Manager.currentScreen);
	}

	[Fact]
	public void SongScreenShowsTheSongsLeaderboardAndPlaysThePreview()
	{
		string song = Tone("Song.wav", 100, 3);
		ScoreContainer table = new ScoreContainer();
		table.InsertScore(new Score("Alice", 500, 90));
		// The table is stored under difficulty 1 and mode 0, the starting difficulty and practice
		// mode, so the song screen finds it and titles it Normal - Leaderboard.
		PlayerPrefs.SetString(TableKey(song, 1, 0), table.SaveToText());
		OpenSong("PracticeMode", "Song");
		string screen = Run("look");
		Assert.Contains("box \"Normal - Leaderboard\"", screen);
		Assert.Contains("label \"Alice\"\nlabel \"500\"\nlabel \"90%\"", screen);
		// After OpenSong's 1.2 s wait the preview has played 1.x of the 3 s tone.
		Assert.Matches("audio Song 1\\.[0-9]/3\\.0 s playing", screen);

		Run("drag 270 500 40");
		Assert.Equal(40, ((Vector2)Field(Songs, "scrollPosition")).y);
		Run("key Escape", "wait 0.5");
		Assert.Equal(1, Manager.currentScreen);

		// A PlayButton tap right after the song opens keeps screen 2; the same tap 0.6 s later
		// starts the game.
		Run("tap Song", "tap PlayButton", "wait 0.5");
		Assert.Equal(2, Manager.currentScreen);
		Run("wait 0.6", "tap PlayButton", "wait 0.5");
		Assert.Equal(500, Global.LastHighscore);
		Assert.Equal(3, Manager.currentScreen);
	}

	[Fact]
	public void PracticeGameScoresHitsAndChargesEarlyHitsAndMisses()
	{
		Tone("Song.wav", 100, 12);
		PlayerPrefs.SetInt("IsVibrationOn", 1);
		OpenSong("PracticeMode", "Song");
		string countdown = Run("tap PlayButton", "wait 1.1", "look", "wait 1", "look", "wait 1", "look");
		Assert.Contains("text \"3\"", countdown);
		Assert.Contains("text \"1\"", countdown);

		Run("wait 2.2");
		// The only block is still above y 0 when it is hit, and this early hit pulls the score
		// below 0.
		GameObject early = Blocks().Single();
		Assert.True(early.transform.position.y > 0);
		Run(Key(early));
		Assert.True(Global.currentScore < 0);

		GameObject low;
		// Waits in 0.05 s steps for a block below y -2; a hit there earns 40 to 100 points, shown
		// as +N.
		while ((low = Blocks().FirstOrDefault(b => b.transform.position.y < -2)) == null)
		{
			Run("wait 0.05");
		}
		int before = Global.currentScore;
		string hit = Run(Key(low), "look");
		Assert.InRange(Global.currentScore - before, 40, 100);
		Assert.Contains("text \"+" + (Global.currentScore - before) + "\"", hit);
		Assert.Contains("texture at", hit);
		Assert.Contains(Player.scene, o => o.name == "BlockExplosion(Clone)");

		GameObject missed = Blocks().First();
		before = Global.currentScore;
		// A block that passes unhit has its renderer turned off; by then 200 points are gone and,
		// with vibration on, vibrate is the last printed line.
		while (missed.renderer.enabled)
		{
			Run("wait 0.05");
		}
		Assert.Equal(before - 200, Global.currentScore);
		Assert.EndsWith("vibrate\n", Printed);
		Run("wait 1.2");
		Assert.True(missed == null);
		// A second later the score reads as its value followed by P, and no explosion is left.
		string shown = Run("wait 1", "look");
		Assert.Contains("text \"" + Global.currentScore + "P\"", shown);
		Assert.DoesNotContain(Player.scene, o => o.name == "BlockExplosion(Clone)");

		PlayToEnd(false);
		Assert.Equal(2, Manager.currentScreen);
		Assert.DoesNotContain("error", Printed);
	}

	[Fact]
	public void MusicGameSpawnsOnLoudPassagesAtASpeedSetByBandsAndDifficulty()
	{
		Tone("Loud.wav", 100, 10);
		Tone("Silent.wav", 100, 10, 0);
		PlayerPrefs.SetInt("Difficulty", 3);
		OpenSong("MusicMode", "Loud");
		Run("tap PlayButton", "wait 5");
		Assert.True(Blocks()[0].transform.localScale.x > 0.9f);
		MusicDataCollector bands = Game.musicLizer;
		// Weights the band averages by 0.5, 1.55 and 3.5, divides by three and scales. For
		// example, bass 0.1 alone gives 0.05 / 3 * 100 = 1.67 and a velocity of 20 + 20 * 1.67 =
		// 53.3, matched to 3 decimals.
		float speed = 20 + 20 * ((bands.AvarageBass / 2 + bands.AvarageMedium * 1.55f + bands.AvarageHigh * 3.5f) / 3 * 100);
		Assert.Equal(speed, (float)Field(Game, "currentBlockVelocity"), 3);

		OpenSong("MusicMode", "Silent");
		// A silent song still starts the game but spawns no block.
		Run("tap PlayButton", "wait 5");
		Assert.True(Game.isStarted);
		Assert.Empty(Blocks());
	}

	[Fact]
	public void PauseResumesAfterACountdownShowsAchievementsAndExits()
	{
		Tone("Song.wav", 100, 12);
		OpenSong("PracticeMode", "Song");
		AudioSource source = Game.remoteSource;
		string paused = Run("tap PlayButton", "wait 4.5", "key Escape", "look");
		Assert.Contains("box \"Paused\"\nbutton \"Resume\"\nbutton \"Achievements\"\nbutton \"Exit\"", paused);
		Assert.Contains("s paused", paused);
		float at = source.time;

		// The song stays silent 1.5 s after Resume and by 2.1 s plays on past its paused time.
		Run("press Resume", "wait 1.5");
		Assert.False(source.isPlaying);
		Run("wait 0.6");
		Assert.True(source.isPlaying && source.time > at);
		Assert.Contains("box \"Paused\"", Run("tap pauseButton", "look"));
		// After a resume, the player loop's pause and resume commands leave the game in its pause
		// box.
		Run("press Resume", "wait 2.2", "pause", "resume");
		Assert.Contains("box \"Paused\"", Run("look"));

		// When signed in, Achievements shows the list; when signed out, the same press signs in.
		Assert.Contains("achievements shown", Run("press Achievements"));
		PlayGamesPlatform.Instance.SignOut();
		Assert.Contains("sign-in: success", Run("press Achievements"));
		Run("press Exit", "wait 0.5");
		Assert.Equal(2, Manager.currentScreen);
		Assert.Equal(0, Global.currentScore);
		Assert.Contains("Leaderboard", Run("look"));
	}

	[Fact]
	public void ResultsSaveTheScoreUnderATypedNameUnlessItWasTamperedWith()
	{
		string song = Tone("Song.wav", 100, 12);
		OpenSong("PracticeMode", "Song");
		Run("tap PlayButton");
		PlayToEnd(true);
		int score = Global.currentScore;
		// Six seconds after the end the results ask for a name; a PlayButton tap with no name
		// typed leaves the score unchanged.
		string results = Run("wait 6", "look");
		Assert.Contains("keyboard: Name", results);
		Assert.Contains("label \"Score:\"\nlabel \"" + score + "\"", results);
		Run("tap PlayButton");
		Assert.Equal(score, Global.currentScore);

		Run("type Maximilianus", "tap PlayButton", "wait 0.1");
		Score saved = ScoreContainer.LoadFromText(PlayerPrefs.GetString(TableKey(song, 1, 0), "NOP")).Scores.Single();
		// Maximilianus is cut to its first 10 characters, and hitting every block gives 100
		// percent.
		Assert.Equal(("Maximilian", score, 100f), (saved.NAME, saved.POINTS, saved.PERCENT));
		Assert.Contains("label \"Maximilian\"", Run("look"));

		Run("wait 1", "tap PlayButton");
		PlayToEnd(true);
		// Once controlScore no longer matches the score, no second score is stored, though
		// achievement progress still prints.
		Global.controlScore++;
		Run("wait 6", "type Mallory", "tap PlayButton");
		Assert.Single(ScoreContainer.LoadFromText(PlayerPrefs.GetString(TableKey(song, 1, 0), "NOP")).Scores);
		Assert.EndsWith("achievement YOUR_ACHIEVEMENT_ID progress 100\n", Printed);
	}

	[Fact]
	public void AutoPlayHitsBlocksByItselfAndKeepsNoResult()
	{
		Tone("Song.wav", 100, 12);
		OpenSong("PracticeMode", "Song");
		// AutoButton starts auto-play, which scores with no key presses; 7 s later the game has
		// ended on the song screen with the score reset and no achievement sent.
		Run("tap AutoButton", "wait 10");
		Assert.True(Global.isAuto);
		Assert.True(Global.currentScore > 0);
		Run("wait 7");
		Assert.Equal(2, Manager.currentScreen);
		Assert.Equal(0, Global.currentScore);
		Assert.Contains("Leaderboard", Run("look"));
		Assert.DoesNotContain("achievement", Printed);
	}

	[Fact]
	public void AchievementsReachPlayGamesForCombosAndTheGamesEnd()
	{
		Tone("Song.wav", 100, 12);
		OpenSong("MusicMode", "Song");
		Run("tap PlayButton", "wait 1");
		// Forces a combo of 200 and a LastHighscore of 1, so the next hit passes both and shows
		// NEW HIGHSCORE, Great! and achievement 09.
		Game.GetType().GetField("currentCombo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Game, 200);
		GameObject low;
		while ((low = Blocks().FirstOrDefault(b => b.transform.position.y < -1)) == null)
		{
			Run("wait 0.05");
		}
		Global.LastHighscore = 1;
		string great = Run(Key(low), "look");
		Assert.Contains("text \"NEW HIGHSCORE\"", great);
		Assert.Contains("achievement YOUR_ACHIEVEMENT_ID_09 progress 100", great);
		Assert.Contains("text \"Great!\"", great);
		PlayToEnd(true);
		Assert.Contains("achievement YOUR_ACHIEVEMENT_ID_01 increment 1\nachievement YOUR_ACHIEVEMENT_ID_02 increment 1\nachievement YOUR_ACHIEVEMENT_ID_03 increment 1\nachievement YOUR_ACHIEVEMENT_ID_07 progress 100", Printed);
	}

	[Fact]
	public void VisualizersFollowThePlayingSong()
	{
		Tone("Song.wav", 3000, 3);
		OpenSong("PracticeMode", "Song");
		Run("wait 0.5");
		MusicDataCollector bands = Game.musicLizer;
		Assert.True(bands.AvarageHigh > 0.02f && bands.AvarageHigh > 2 * bands.AvarageMedium);

		GameObject Named(string name) => Player.scene.Find(o => o.name == name);
		Assert.True(Named("Background").renderer.material.GetColor("_Color").g > 0.2f);
		Assert.Contains(Named("MusicCircle").GetComponent<LineRenderer>().positions, p => p.y > 0.1f);
		Assert.Contains(Named("SpectrumLine").GetComponent<LineRenderer>().positions, p => p.y > 0.5f);
		// Particle speed is 1 plus the mean band average times 50; for example, a mean of 0.06
		// gives 1 + 3 = 4, matched to 4 decimals.
		Assert.Equal(1 + (bands.AvarageBass + bands.AvarageMedium + bands.AvarageHigh) / 3 * 50, Named("MusicParticles").particleSystem.startSpeed, 4);
		// The counter reads 60 or 61 fps at the stub's fixed 1/60 s frame.
		Assert.Matches("^6[01]fps$", Named("Fps").GetComponent<GUIText>().text);
	}
}
