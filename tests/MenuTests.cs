/*
 * Exercises the main menu, its settings and world panels, the settings screen, set and level
 * selection, and the robot-star rule through the Play harness's scripted taps, drags and waits.
 * State that must outlast a run is written with Save before Start reads it. It is checked by
 * calling Start again and reading Config.Cfg. Lock tells locked sets and levels from open ones by
 * whether their Lock child is drawn. Waits are long enough for sliding panels to finish before
 * positions are compared.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	// what an earlier run of the program left in the config file
	internal static void Save(Action<Config> set)
	{
		// Cfg is replaced first, so only what set changes differs from a new user's defaults, both
		// in the file and in memory.
		Config.Cfg = new Config();
		set(Config.Cfg);
		Config.SaveCfg();
	}

	// "OBJECT/Lock": is its lock icon shown
	static bool Lock(string path)
	{
		// Only the first two parts are used; a path without a slash throws
		// IndexOutOfRangeException.
		string[] p = path.Split('/');
		return Find(p[0]).FindChildByName(p[1]).renderer.enabled;
	}

	[Fact]
	public void MainMenuShowsVersionAndBannerPulsesPlaysAndQuits()
	{
		Start();
		Run("tap btnPlay", "tap btnBack", "wait 1.5");
		Assert.Equal(Game.VERSION, Label("TextVersion"));
		Assert.Equal(new[] { "scene: scMenu", "scene: scMenuSetSelect", "scene: scMenu" }, Output.Where(l => l.StartsWith("scene: ")));
		// Coming back from set select shows the big banner again.
		Assert.Equal("log: Advertisement: big banner", Output.Last(l => l.StartsWith("log: Advertisement")));
		// The background pulses, so after 1.5 s its scale sits just above 1.
		Assert.InRange(Find("Menu_Bck").transform.localScale.x, 1.004f, 1.01f);
		// The first on-screen GUI button quits; after a restart the Escape key quits too, which
		// gives two quit lines.
		Run("gui #1");
		Assert.Equal("quit", Output.Last());
		Start();
		Run("key Escape");
		Assert.Equal(2, Output.Count(l => l == "quit"));
	}

	[Fact]
	public void SettingsPanelSlidesAndKeepsSoundAndMusicOverARestart()
	{
		Start();
		Run("tap btnSettings", "wait 1");
		// The open panel stacks Music, Sound, No-ADS and Reset 120 apart.
		Assert.Equal(new[] { -120f, 0f, 120f, 240f }, new[] { "btnMusic", "btnSound", "btnNoADS", "btnReset" }.Select(n => At(n).y));
		// With sound and music both off, the camera's audio source is muted, and this lasts over
		// the restart below.
		Run("tap btnSound", "tap btnMusic");
		Assert.True(Camera.main.audio.mute);
		Start();
		Assert.False(Config.Cfg.SoundOn || Config.Cfg.MusicOn);
		Assert.Equal("btnSound_Off", Find("btnSound").GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(Camera.main.audio.mute);
		Run("tap btnSettings", "wait 1", "tap btnSettings", "wait 1");
		// A second tap closes the panel and parks Reset at y -250.
		Assert.Equal(-250f, At("btnReset").y);
		// A tap at the screen point -300,-250 must open the panel again so that No-ADS can be
		// reached.
		Run("tap -300,-250", "wait 1", "tap btnNoADS");
		Assert.Equal("scene: scNoAdvertisement", LastScene());
	}

	[Fact]
	public void ResetAsksWithEveryOtherButtonOffAndOnlyYesClearsResults()
	{
		Save(c => c.Results[0, 0] = 100);
		Start();
		// While the reset question is up, Play must not leave the menu.
		Run("tap btnSettings", "wait 1", "tap btnReset", "wait 0.5", "tap btnPlay");
		Assert.Equal(0f, At("ResetAsk").y);
		Assert.DoesNotContain("scene: scMenuSetSelect", Output);
		Run("tap btnResetNo", "wait 1");
		// No slides the question back out to y 900 and keeps the saved result.
		Assert.Equal(900f, At("ResetAsk").y);
		Assert.Equal(100, Config.Cfg.Results[0, 0]);
		// Sound and music are turned off before Yes, so the checks show that a reset turns both
		// back on and unmutes the audio.
		Run("tap btnSettings", "wait 1", "tap btnSound", "tap btnMusic", "tap btnReset", "wait 0.5", "tap btnResetYes", "wait 1");
		Assert.Equal(new[] { "btnSound_On", "btnMusic_On" }, new[] { "btnSound", "btnMusic" }.Select(n => Find(n).GetComponent<SpriteRenderer>().sprite.name));
		Assert.False(Camera.main.audio.mute);
		Start();
		// After the restart the cleared result reads -1, the value for an unplayed level.
		Assert.Equal(-1, Config.Cfg.Results[0, 0]);
	}

	[Fact]
	public void WorldPanelOpensAddressesAndLeaderBoardWithNoLevel()
	{
		Start();
		// Both social buttons open their pages, which are logged as url lines.
		Run("tap btnWorld", "wait 1", "tap btnFacebook", "tap btnTwiter");
		Assert.Equal(new[] { -120f, 0f, 120f }, new[] { "btnFacebook", "btnTwiter", "btnLeaderBoard" }.Select(n => At(n).y));
		Assert.Contains(Output, l => l.StartsWith("url: https://www.facebook.com/"));
		Assert.Contains("url: https://twitter.com/Example_Studio", Output);
		Run("tap btnWorld", "wait 1");
		// Closing parks Leader Board at y -250, and a tap at 300,-250 opens the panel again.
		Assert.Equal(-250f, At("btnLeaderBoard").y);
		Run("tap 300,-250", "wait 1");
		Assert.Equal(120f, At("btnLeaderBoard").y);
		// The leaderboard must still open when the Advertisement object is gone, and it opens with
		// no set or level chosen (both -1).
		GameObject.Destroy(Find("Advertisement"));
		Run("tap btnLeaderBoard");
		Assert.Equal("scene: scLeaderBoard", LastScene());
		Assert.Equal(new[] { -1, -1 }, new[] { Game.LevelSet, Game.LevelNo });
	}

	[Fact]
	public void SetSelectOpensSetsByResultsScrollsAndOpensOnTapOnly()
	{
		// A result on set 1's last level, index 19, is what unlocks set 2.
		Save(c => c.Results[0, 19] = 100);
		Drag.Position = -100f;
		Start();
		// Two upward drags of 120 bring Set3 to y 0.
		Run("tap btnPlay", "wait 3", "drag 0,0 0,120", "wait 3", "drag 0,0 0,120", "wait 3");
		Assert.Equal("scene: scMenuSetSelect", LastScene());
		Assert.Equal(0f, At("Set3").y);
		Assert.Equal(new[] { false, false, true }, new[] { "Set1/Lock", "Set2/Lock", "Set3/Lock" }.Select(Lock));
		// Tapping the locked Set3 neither opens it nor scrolls the list.
		Run("tap Set3", "wait 3");
		Assert.Equal(0f, At("Set3").y);
		Run("tap Set2");
		Assert.Equal("scene: scMenuLevelSelect", LastScene());
		Assert.Equal(2, Game.LevelSet);
	}

	[Fact]
	public void LevelSelectShowsBestAndRobotsAndStartsOnlyOpenLevels()
	{
		Save(c => c.Results[0, 0] = 200);
		Drag.Position = -100f;
		Start();
		// Tapping the locked level 3 leaves the scene unchanged.
		Run("tap btnPlay", "wait 3", "tap Set1", "tap ButtonLevel(Clone)#3");
		Assert.Equal("scene: scMenuLevelSelect", LastScene());
		// Host.Show lists the scene's objects; a set has twenty level buttons.
		Assert.Equal(20, Host.Show().Count(l => l.StartsWith("ButtonLevel(Clone) ")));
		Assert.Equal("200", Text("Score"));
		// A best of 200 lights two of the three robots; Math.Min clamps red so that a lit robot
		// reads 1.
		Assert.Equal(new[] { 1f, 1f, 0f }, new[] { "Winner1", "Winner2", "Winner3" }.Select(w => Math.Min(1f, Find(w).GetComponent<SpriteRenderer>().color.r)));
		Assert.Equal(new[] { false, false, true }, new[] { 1, 2, 3 }.Select(i => Lock("ButtonLevel(Clone)#" + i + "/Lock")));
		Run("tap ButtonLevel(Clone)#2");
		Assert.Equal("scene: scGame", LastScene());
		Assert.Equal(2, Game.LevelNo);
	}

	[Fact]
	public void SettingsScreenCyclesDifficultyFollowsSavedLabelsAndSlidesReset()
	{
		Save(c => c.SoundOn = false);
		Start();
		// Two taps step from Easy to Hard (2), and ReadCfg shows the choice is saved at once.
		Run("load scMenuSettings", "tap btnDifficulty", "tap btnDifficulty");
		Assert.Equal(new[] { "Hard", "Sound OFF", "Music ON" }, new[] { "btnDifficulty", "btnSound", "btnMusic" }.Select(Label));
		Config.ReadCfg();
		Assert.Equal(2, Config.Cfg.Difficulty);
		// A third tap wraps to Easy; the music tap while the reset question is up is ignored, so
		// MusicOn stays true.
		Run("tap btnDifficulty", "tap btnReset", "wait 0.5", "tap btnMusic");
		Assert.Equal("Easy", Label("btnDifficulty"));
		Assert.Equal(0f, At("MenuReset").y);
		Assert.True(Config.Cfg.MusicOn);
		Run("tap btnResetNo", "wait 0.5");
		Assert.Equal(900f, At("MenuReset").y);
	}

	[Fact]
	public void NewUserGetsDefaultsAndOnlyTheFirstSetAndLevel()
	{
		Config.Cfg.SoundOn = false; // no config file: what is in memory must not survive the read
		Drag.Position = -100f;
		Start();
		// A new user gets sound and music on, ads on, difficulty 0 and -1 for every result.
		Assert.True(Config.Cfg.SoundOn && Config.Cfg.MusicOn && !Config.Cfg.No_ADS && Config.Cfg.Difficulty == 0);
		Assert.True(Config.Cfg.Results.Cast<int>().All(r => r == -1));
		Assert.False(Camera.main.audio.mute);
		Run("tap btnPlay", "wait 3", "tap Set1");
		// Only level 1 of set 1 is open to a new user.
		Assert.Equal(new[] { false, true }, new[] { "ButtonLevel(Clone)#1/Lock", "ButtonLevel(Clone)#2/Lock" }.Select(Lock));
		Run("tap ButtonLevel(Clone)");
		Assert.Equal("scene: scGame", LastScene());
		Assert.Equal(1, Game.LevelNo);
	}

	[Fact]
	public void NicknameButtonShowsTheTextItIsGiven()
	{
		Start();
		// The button is built by hand with a Text child, and the waits let it run before and after
		// Text is set.
		GameObject button = new GameObject("btnNickName");
		button.AddComponent<SpriteRenderer>();
		ButtonNickName nick = button.AddComponent<ButtonNickName>();
		TextMesh text = new GameObject("Text").AddComponent<TextMesh>();
		text.transform.parent = button.transform;
		Run("wait 0.1");
		nick.Text = "Ann";
		Run("wait 0.1");
		Assert.Equal("Ann", text.text);
	}

	[Fact]
	public void RobotsStartOverHalfThreeQuartersAndAtTheRecord()
	{
		// With a record of 220, more than half (111) gives one robot, more than three quarters
		// (166) gives two, and reaching the record gives three; 165 is exactly three quarters and
		// still gives one.
		Assert.Equal(new[] { 0, 0, 0, 1, 1, 2, 2, 3, 3 },
			new[] { -1, 0, 110, 111, 165, 166, 219, 220, 500 }.Select(s => Config.ComputeRobotStarsByScore(s, 220)));
	}
}
