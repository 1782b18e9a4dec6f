/*
 * Tests build the objects they need with AddComponent, or call Launch for the menu, then advance
 * game time with wait commands through Run and check state at set points; the score table test
 * needs no scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The game's components on objects of their own, run by the player loop's frames.
public class ComponentTests : GameTest
{
	[Fact]
	public void ScoreTableKeepsTheTop20ByPointsThenPercentageAndRoundTrips()
	{
		ScoreContainer table = new ScoreContainer();
		// Points run 0 to 200 in steps of 10. The expected order puts Tie ahead of P20 at 200
		// points because of its 90 percent, and the 20-entry cut drops P1, Low (5 points) and P0.
		for (int i = 0; i <= 20; i++)
		{
			table.InsertScore(new Score("P" + i, i * 10, 50));
		}
		table.InsertScore(new Score("Tie", 200, 90));
		table.InsertScore(new Score("Low", 5, 100));

		Assert.Equal(new[] { "Tie", "P20" }.Concat(Enumerable.Range(2, 18).Reverse().Select(i => "P" + i)), table.Scores.Select(s => s.NAME));
		ScoreContainer loaded = ScoreContainer.LoadFromText(table.SaveToText());
		Assert.Equal(table.Scores.Select(s => (s.NAME, s.POINTS, s.PERCENT)), loaded.Scores.Select(s => (s.NAME, s.POINTS, s.PERCENT)));
	}

	[Fact]
	public void PopScreenReturnsToTheCoveredScreenWhichCanStillBeLeft()
	{
		Launch();
		Manager.PushScreen(1);
		Assert.True(Manager.menuComponents[1].activeSelf);
		Manager.PopScreen(0);
		// A second pop, with no screen left covered, must keep screen 0 current.
		Manager.PopScreen(0);
		Assert.Equal(0, Manager.currentScreen);
		Assert.False(Manager.menuComponents[1].activeSelf);
		Assert.Contains("object MusicMode", Run("look"));
		Manager.SetCurrentScreen(1);
		Run("wait 1");
		Assert.Equal(1, Manager.currentScreen);
	}

	[Fact]
	public void CentralMessageFadesMovesTowardTheCameraAndGoes()
	{
		GameObject message = TextManager.SpawnCentralMessage("Go", 1.5f, Color.white, new Font());
		Run("wait 0.5");
		Assert.InRange(message.GetComponent<TextMesh>().color.a, 0.01f, 0.9f);
		Assert.InRange(message.transform.position.z, -9.9f, -1);
		// By 1.6 s the message is past its 1.5-second life; the null check relies on the stub's ==
		// treating a destroyed object as null.
		Run("wait 1.1");
		Assert.True(message == null);
	}

	[Fact]
	public void TranslateItemSlidesTogglesBackAndRefreshes()
	{
		GameObject item = new GameObject("Item");
		TranslateItem slide = item.AddComponent<TranslateItem>();
		Run("wait 0.1");
		slide.Toggle();
		Run("wait 2.1");
		Assert.Equal(-15, item.transform.position.z);
		slide.Toggle();
		Run("wait 2.1");
		Assert.Equal(0, item.transform.position.z);
		// After a move to z 5 and Refresh, the toggle lands at -10, so the slide goes 15 units
		// toward -z from the position current at Refresh.
		item.transform.position = new Vector3(0, 0, 5);
		slide.Refresh();
		slide.Toggle();
		Run("wait 2.1");
		Assert.Equal(-10, item.transform.position.z);
	}

	[Fact]
	public void ElevenCharacterNameScrollsToItsLastTenAndBack()
	{
		GameObject entry = new GameObject("Entry");
		DetailedBox box = entry.AddComponent<DetailedBox>();
		box.visualName = entry.AddComponent<TextMesh>();
		box.songName = "ABCDEFGHIJK";
		Run("wait 0.1");
		Assert.Equal("ABCDEFGHIJ", box.visualName.text);
		Run("wait 3.1");
		Assert.Equal("BCDEFGHIJK", box.visualName.text);
		Run("wait 1.1");
		Assert.Equal("ABCDEFGHIJ", box.visualName.text);
	}

	// Bands 0 bass (to 300 Hz), 1 medium (to 2400 Hz), 2 high.
	[Theory]
	[InlineData(100, 0, 2)]
	[InlineData(2000, 1, 2)]
	[InlineData(3000, 2, 0)]
	public void MusicBoxPlaysItsSongIntoTheBandAverages(double hertz, int louderBand, int quieterBand)
	{
		GameObject box = new GameObject("Box");
		AudioSource source = box.AddComponent<AudioSource>();
		MusicDataCollector bands = box.AddComponent<MusicDataCollector>();
		MusicBox music = box.AddComponent<MusicBox>();
		music.paths = new[] { Tone("Tone.wav", hertz, 1) };
		Run("wait 0.5");

		Assert.True(source.isPlaying);
		float[] averages = { bands.AvarageBass, bands.AvarageMedium, bands.AvarageHigh };
		float louder = averages[louderBand], quieter = averages[quieterBand];
		// The louder band must pass 0.02 and be five times the quieter one; disabling MusicBox
		// must bring every average to exactly 0 within 0.6 s.
		Assert.True(louder > 0.02f && louder > 5 * quieter, louder + " against " + quieter);
		music.enabled = false;
		Run("wait 0.6");
		Assert.Equal(new[] { 0f, 0f, 0f }, new[] { bands.AvarageBass, bands.AvarageMedium, bands.AvarageHigh });
	}
}
