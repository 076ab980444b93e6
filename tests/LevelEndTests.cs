/*
 * Drives the level-end screen through the Play harness. Each test reaches it through End, which
 * restarts with Start, taps Play, puts the level, coins, leftover stores and world record into the
 * static Game, Level and GameAnalytics fields, and then loads scLevelEnd. Timing is checked with
 * scripted waits, and layout and text through At, Label and Text. Saved results are checked by
 * restarting and reading Config.Cfg. The last test instead plays set 5's final level in scGame, so
 * the real game flow records the result.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelEndTests : Play
{
	// from the main menu (its big banner hidden by Play) to the end of a level won with these coins and stores left
	void End(int set, int level, int coin, int water, int wood = 0, int coal = 0, int world = 1000)
	{
		Drag.Position = -100f;
		// Start re-reads the saved config, so each call begins from what is stored, not from what
		// an earlier End left in memory.
		Start();
		Run("tap btnPlay");
		// These are set after the menu has run and just before the scene loads, as a finished
		// level would leave them.
		Game.LevelSet = set;
		Game.LevelNo = level;
		Game.Coin = coin;
		Game.LevelEnd_Water = water;
		Game.LevelEnd_Wood = wood;
		Game.LevelEnd_Coal = coal;
		// Records are kept twenty to a set, so set 1 level 1 is index 0 and set 2 level 1 is index
		// 20.
		Level.LevelRecord = Level.LevelRecords[(set - 1) * 20 + level - 1];
		// The default of 1000 is above every score these tests reach, so the world record is
		// beaten only when world is lowered.
		GameAnalytics.WorldLevelRecord = world;
		Run("load scLevelEnd");
	}

	[Fact]
	public void TallyCountsCoinsThenDrainsStoresOneAfterAnother()
	{
		// The score is 40 coins plus 5 water, 3 wood and 2 coal, which gives the 50 checked below.
		End(1, 1, 40, 5, 3, 2);
		Run("wait 1.05");
		// At 1.05 s the coins are counted and the water is partly drained (41 to 44 of 45), while
		// wood is still at 3; the range allows for frame timing.
		Assert.InRange(int.Parse(Label("ScoreValue")), 41, 44);
		Assert.Equal("3", Label("Wood"));
		Run("wait 3");
		Assert.Equal("50", Label("ScoreValue"));
		Assert.Equal(50, Find("LevelEnd").GetComponent<LevelEnd>().Score);
		// Stores that were drained slide out to x 2000.
		Assert.Equal(new[] { 2000f, 2000f, 2000f }, new[] { "Water", "Wood", "Coal" }.Select(n => At(n).x));
	}

	[Fact]
	public void NothingLeftHidesStoresAndShowsLevelCompleted()
	{
		End(1, 2, 0, 0);
		Run("wait 3");
		// Stores that were empty go to x 3000 instead, the completed text takes y 188 and the
		// score is parked at y 1000.
		Assert.Equal(new[] { 3000f, 3000f, 3000f }, new[] { "Water", "Wood", "Coal" }.Select(n => At(n).x));
		Assert.Equal(188f, At("LevelCompletedText").y);
		Assert.Equal(1000f, At("ScoreValue").y);
		// Even a score of 0 is saved as the result of set 1 level 2, replacing the -1 that an
		// unplayed level holds.
		Assert.Equal(0, Config.Cfg.Results[0, 1]);
	}

	[Fact]
	public void RobotsFlyInOneByOneAsTheScorePassesThresholds()
	{
		End(1, 1, 120, 100);
		Run("wait 0.8");
		// At 0.8 s the first robot is moving in and the second has not started, so they arrive in
		// turn; each later gets one winner sound.
		Assert.NotEqual(1000f, At("Winner1").y);
		Assert.Equal(1000f, At("Winner2").y);
		Run("wait 3");
		Assert.Equal(new[] { -132f, 0f, 132f }, new[] { "Winner1", "Winner2", "Winner3" }.Select(n => At(n).x));
		Assert.Equal(new[] { -65f, -65f, -65f }, new[] { "Winner1", "Winner2", "Winner3" }.Select(n => At(n).y));
		Assert.Equal(3, Output.Count(l => l == "sound: SoundWinner"));
	}

	[Fact]
	public void NewBestIsSavedDropsItsBannerAndShowsTheWorldRecord()
	{
		// 150 is a new personal best but below the world record of 300, so the NewRecord banner
		// drops to y 300.
		End(1, 1, 150, 0, world: 300);
		Run("wait 2");
		Assert.Equal(300f, At("NewRecord").y);
		Assert.Equal("World Record: 300", Text("WorldRecordInfo"));
		Start();
		Assert.Equal(150, Config.Cfg.Results[0, 0]);
	}

	[Fact]
	public void KnownBestShowsAndABeatenWorldRecordDropsItsBanner()
	{
		MenuTests.Save(c => c.Results[0, 0] = 200);
		End(1, 1, 100, 0);
		Run("wait 2");
		Assert.Equal("Your Best Record: 200", Text("PlayerRecordInfo"));
		Assert.Equal(1000f, At("NewRecord").y);
		Assert.Equal(200, Config.Cfg.Results[0, 0]);
		// 250 beats both the best of 200 and the world record of 240, and only the world banner
		// drops.
		End(1, 1, 250, 0, world: 240);
		Run("wait 2");
		Assert.Equal(300f, At("WorldRecord").y);
		Assert.Equal(1000f, At("NewRecord").y);
	}

	[Fact]
	public void NextReplayAndMenuLeaveWithBannerAndInterstitial()
	{
		End(1, 5, 40, 0);
		Run("tap btnNext");
		// Only the first three ad lines after the screen opened are compared; Substring(20) cuts
		// off the "log: Advertisement: " prefix.
		Assert.Equal(new[] { "big banner", "no banner", "interstitial" },
			Output.SkipWhile(l => l != "scene: scLevelEnd").Where(l => l.StartsWith("log: Advertisement: ")).Take(3).Select(l => l.Substring(20)));
		Assert.Equal("scene: scGame", LastScene());
		Assert.Equal(6, Game.LevelNo);
		// Level 20 is the last of its set, so Next goes to set 2 level 1 on the set-select screen,
		// with set 2 unlocked.
		End(1, 20, 40, 0);
		Run("tap btnNext");
		Assert.Equal("scene: scMenuSetSelect", LastScene());
		Assert.Equal(new[] { 2, 1 }, new[] { Game.LevelSet, Game.LevelNo });
		Assert.False(Find("Set2").GetComponent<ButtonSet>().Locked);
		End(1, 5, 40, 0);
		Run("tap btnReplay");
		Assert.Equal("scene: scGame", LastScene());
		Assert.Equal(5, Game.LevelNo);
		End(1, 5, 40, 0);
		Run("tap btnMenu");
		Assert.Equal("scene: scMenu", LastScene());
	}

	[Fact]
	public void LevelSelectAfterwardsShowsTheScoreRobotsAndNextLevelOpen()
	{
		End(1, 1, 200, 0);
		Run("wait 3", "tap btnMenu", "tap btnPlay", "wait 3", "tap Set1");
		Assert.Equal("200", Text("Score"));
		// Mathf.Min clamps the red channel so a lit robot reads exactly 1; here the second robot
		// is lit and the third is dark.
		Assert.Equal(new[] { 1f, 0f }, new[] { "Winner2", "Winner3" }.Select(w => Mathf.Min(1f, Find(w).GetComponent<SpriteRenderer>().color.r)));
		// Level 2 opens because level 1 now has a result; level 3 stays locked.
		Assert.Equal(new[] { false, true }, new[] { 2, 3 }.Select(i => Find("ButtonLevel(Clone)#" + i).FindChildByName("Lock").renderer.enabled));
	}

	[Fact]
	public void WinningTheLastLevelEndsTheGame()
	{
		Drag.Position = -100f;
		Start();
		Game.LevelSet = 5;
		Game.LevelNo = 20;
		Game.LevelEnd_Water = 7; // left over from the level before; this one has no water store
		Run("load scGame");
		// Counting every soul as saved lets the level end by itself within the 4 s wait.
		Game.SoulsSaved = Level.SoulsToSave;
		Run("wait 4");
		Assert.Contains("scene: scLevelEnd", Output);
		// The stale water of 7 must not be tallied; the result of 60 is saved at index 4,19.
		Assert.Equal(60, Config.Cfg.Results[4, 19]);
		// One tab-separated stat line: set, level, score and a final 1.
		Assert.Equal(new[] { "\t5\t20\t60\t1" }, Config.ReadStatInfo());
		Run("tap btnNext", "wait 0.3");
		Assert.Equal("scene: scGameEnd", LastScene());
		// The Winner sprite pulses, so 0.3 s after Next its scale is above 1.02.
		Assert.True(Find("Winner").transform.localScale.x > 1.02f);
		Run("tap btnMenu", "tap btnPlay");
		Assert.False(Find("Set5").GetComponent<ButtonSet>().Locked);
	}
}
