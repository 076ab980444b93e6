/*
 * Plays the game through the Play harness and checks its rules. Each test opens a level, either
 * straight away by setting Game.LevelSet and Game.LevelNo or through menu taps, then drives it
 * with scripted tap, drag and wait steps. It then reads game state such as soul modes, kettle fire
 * and water, store capacities and coins, along with the lines written to Output, like sound and
 * scene entries. AssertRefusedWalksOn and Takes are shared checks for a station turning a soul
 * away. Game.Coin and other statics carry across scenes, which is why one test resets a private
 * counter through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;
using Xunit;
using M = Soul.eSoulMode;

public class GameTests : Play
{
	/// <summary>
	/// The Output line written whenever a station turns a dropped soul or resource away; several
	/// tests count it.
	/// </summary>
	const string Collide = "sound: SoundCollide";

	static Kettle Kettle(string name) { return Find(name).GetComponent<Kettle>(); }

	/// <summary>
	/// Parses a one-element XML snippet and returns its root element, which the Create factories
	/// take; malformed XML throws from LoadXml.
	/// </summary>
	internal static XmlNode Node(string xml)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);
		return doc.DocumentElement;
	}

	[Fact]
	public void LevelStandsWhereItsDataSaysWithItsMusicAndBackgroundAndCountsBirths()
	{
		// Set before Start so that scGame builds level 10 of set 2 directly instead of going
		// through the menus.
		Game.LevelSet = 2;
		Game.LevelNo = 10;
		Start("scGame");
		// The expected positions and clone names are paired in order, so both arrays must keep the
		// same length and order.
		Assert.Equal(new[] { new Vector3(150, -200), new Vector3(-250, -150), new Vector3(250, 100), new Vector3(0, 370), new Vector3(150, 370), new Vector3(-580, 200), new Vector3(-580, 80) },
			new[] { "Station_Kettle2(Clone)", "Station_Wood(Clone)", "Station_Coal(Clone)", "Resource_Wood(Clone)", "Resource_Coal(Clone)", "Spell_HeavenLight(Clone)", "Spell_MaxFire(Clone)" }.Select(At));
		Assert.Equal("InGame2(Clone)", Camera.main.audio.clip.name);
		Assert.True(Camera.main.audio.isPlaying);
		Assert.Equal("Background_2", Find("Background").GetComponent<SpriteRenderer>().sprite.name);
		Assert.False(Find("Game").GetComponent<Tutorial>().enabled);
		// The count of souls still to appear falls from 2 to 1 after one second and to 0 after
		// another 1.1 s.
		Assert.Equal("2", Text("SoulsToBorn_Text"));
		Run("wait 1");
		Assert.Equal("1", Text("SoulsToBorn_Text"));
		Run("wait 1.1");
		Assert.Equal("0", Text("SoulsToBorn_Text"));
	}

	[Fact]
	public void NormalSoulIsPurifiedLeavesForTenCoinsAndTapsOnItBringAPot()
	{
		Drag.Position = -100f;
		Start();
		// Reaches the level by menu taps: Play, set 1, the level button, then the normal soul is
		// dropped on the kettle.
		Run("tap btnPlay", "wait 3", "tap Set1", "tap ButtonLevel(Clone)", "wait 0.1", "drag Soul_Normal(Clone) Station_Kettle1(Clone)");
		Soul soul = SoulOf("Soul_Normal(Clone)");
		Kettle kettle = Kettle("Station_Kettle1(Clone)");
		Assert.Equal(M.SM_InKettle, soul.Mode);
		Run("wait 5.1");
		Assert.Equal(M.SM_Leave, soul.Mode);
		// Purifying takes just over five seconds, after which the soul leaves, Game.Coin is 10 and
		// the kettle's WaterState reads 2.
		Assert.Equal(10, Game.Coin);
		Assert.Equal(2, kettle.WaterState);
		// Resets the private static _CoinClicks by reflection so the tap count below does not
		// depend on earlier taps.
		typeof(Game).GetField("_CoinClicks", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		// Fifteen taps bring no pot; the sixteenth below does, and collecting it lifts Game.Coin
		// from 10 to 46, that is 36 coins.
		Run(Enumerable.Repeat("tap Soul_Normal(Clone)", 15).ToArray());
		Assert.Null(Find("PotWithMoney(Clone)"));
		Run("tap Soul_Normal(Clone)", "tap PotWithMoney(Clone)", "wait 0.6");
		Assert.Equal(46, Game.Coin);
		Assert.Null(Find("PotWithMoney(Clone)"));
		Run("wait 12");
		Assert.Equal(1, Game.SoulsSaved);
		// With the water lowered by two more, the kettle refuses the soul: it stays normal and the
		// collide sound plays.
		kettle.DecreaseWaterState(2);
		Run("drag Soul_Normal(Clone) Station_Kettle1(Clone)");
		Assert.Equal(M.SM_Normal, SoulOf("Soul_Normal(Clone)").Mode);
		Assert.True(Printed(Collide));
	}

	[Fact]
	public void StrongSoulWorksAtWoodFillsTheStoreAndTurnsNormalWhileANormalSoulIsRefused()
	{
		PlayLevel(1, 4);
		Run("drag Soul_Strong(Clone) Station_Wood(Clone)");
		Soul strong = SoulOf("Soul_Strong(Clone)");
		Assert.Equal(M.SM_InWood, strong.Mode);
		Run("wait 20");
		Assert.Equal(Globals.eActorTypes.A_Normal, strong.Type);
		Assert.Equal(M.SM_Normal, strong.Mode);
		// The expected 33.2 is written as 20 + 20 × 0.66 and allowed 0.2 either way.
		Assert.Equal(20f + 20f * 0.66f, Game.ResourceWood.Capacity, 0.2f);
		AssertRefusedWalksOn("Soul_Normal(Clone)", "Station_Wood(Clone)");
	}

	// a soul dropped on a station that does not take it: the collide sound, and it walks on
	void AssertRefusedWalksOn(string soul, string station)
	{
		Run("drag " + soul + " " + station);
		Soul refused = SoulOf(soul);
		Assert.Equal(M.SM_Normal, refused.Mode);
		Assert.True(Printed(Collide));
		// The position is taken right after the refusal, so any change half a second later shows
		// the soul walked on.
		Vector3 dropped = refused.transform.position;
		Run("wait 0.5");
		Assert.NotEqual(dropped, refused.transform.position);
	}

	[Fact]
	public void FireBurnsDownAndWoodRelightsItForTenEachUntilTheStoreRunsLow()
	{
		PlayLevel(1, 4);
		Kettle kettle = Kettle("Station_Kettle1(Clone)");
		Run("wait 20");
		Assert.Equal(0, kettle.FireState);
		Run("drag Resource_Wood(Clone) Station_Kettle1(Clone)");
		// Each wood drag takes 10 from the store, 20 to 10 to 0; the progress line's x scale is
		// checked to three decimals.
		Assert.Equal(10f, Game.ResourceWood.Capacity);
		Assert.Equal(0.6f, Find("Resource_Wood(Clone)").FindChildByName("ProgressLine").transform.localScale.x, 3);
		Run("drag Resource_Wood(Clone) Station_Kettle1(Clone)");
		Assert.Equal(0f, Game.ResourceWood.Capacity);
		// The range allows the fire to burn down by a point between the drag and the check.
		Assert.InRange(kettle.FireState, 39, 40);
		// A third drag with the store empty is refused: collide sound, fire not raised, and the
		// store's progress line turns red.
		Run("drag Resource_Wood(Clone) Station_Kettle1(Clone)");
		Assert.True(Printed(Collide));
		Assert.InRange(kettle.FireState, 38, 40);
		Assert.Equal(new Color(1f, 0f, 0f, 1f), Find("Resource_Wood(Clone)").FindChildByName("ProgressLine").GetComponent<SpriteRenderer>().color);
		Assert.False(Printed("sound: SoundLostGame"));
	}

	[Fact]
	public void WaterGivesThreeUsesAndCoalFeedsOnlyABurningFire()
	{
		PlayLevel(1, 5);
		// Adds a water resource holding 20 so level 5 has water to drag.
		Resource.Create(Node("<ActorResource Style=\"Resource_Water\" AktCapacity=\"20\"/>"));
		Kettle kettle = Kettle("Station_Kettle1(Clone)");
		kettle.DecreaseWaterState(3);
		// The water is drawn down by 3 and the fire by its excess over 40 before the two drags.
		kettle.DecreaseFireState(kettle.FireState - 40);
		Run("wait 0.1", "drag Resource_Water(Clone) Station_Kettle1(Clone)", "drag Resource_Coal(Clone) Station_Kettle1(Clone)");
		Assert.Equal(3, kettle.WaterState);
		Assert.Equal(new[] { 10f, 10f }, new[] { Game.ResourceWater.Capacity, Game.ResourceCoal.Capacity });
		// One use each leaves both stores at 10, water back at 3 and the fire near 74.
		Assert.InRange(kettle.FireState, 73, 75);
		// With the fire put out, coal is refused: the fire stays 0, the store keeps 10 and the
		// collide sound plays.
		kettle.DecreaseFireState(100);
		Run("drag Resource_Coal(Clone) Station_Kettle1(Clone)");
		Assert.Equal(0, kettle.FireState);
		Assert.Equal(10f, Game.ResourceCoal.Capacity);
		Assert.True(Printed(Collide));
	}

	[Fact]
	public void EverySoulSavedOpensLevelEndWithTheCoinsAndStoresLeft()
	{
		PlayLevel(1, 2);
		// Four normal souls go into Kettle2 between waits; the level must not end within the 10 s
		// wait but does within the next 1.5 s.
		Run("drag Soul_Normal(Clone) Station_Kettle2(Clone)", "wait 1.5", "drag Soul_Normal(Clone)#2 Station_Kettle2(Clone)", "wait 5.2",
			"drag Soul_Normal(Clone)#3 Station_Kettle2(Clone)", "drag Soul_Normal(Clone)#4 Station_Kettle2(Clone)", "wait 10");
		Assert.DoesNotContain("scene: scLevelEnd", Output);
		Run("wait 1.5");
		Assert.Equal("scene: scLevelEnd", LastScene());
		Assert.Equal(new[] { 40, 50 }, new[] { Game.Coin, Game.LevelEnd_Water });
		// The stat record is tab separated: an empty name, set 1, level 2, score 90 and 1 for
		// completed.
		Assert.Equal(new[] { "\t1\t2\t90\t1" }, Config.ReadStatInfo());
		Run("wait 4");
		Assert.Equal("90", Label("ScoreValue"));
	}

	[Fact]
	public void PauseSlidesInAndStopsTimeContinueResumesAndLevelsOrMenuLeaveWithARecord()
	{
		PlayLevel(1, 1);
		Kettle kettle = Kettle("Station_Kettle1(Clone)");
		Run("tap btnPause", "wait 0.5");
		Assert.Equal(0f, At("MenuPause").y);
		double fire = kettle.FireState;
		Run("wait 1");
		// The fire holding still for a second shows the pause stopped time; after Continue it
		// burns down again.
		Assert.Equal(fire, kettle.FireState);
		Run("tap btnContinue", "wait 0.5");
		Assert.Equal(900f, At("MenuPause").y);
		Assert.True(kettle.FireState < fire);
		Run("tap btnPause", "wait 0.5", "tap btnLevels");
		Assert.Equal("scene: scMenuLevelSelect", LastScene());
		// Leaving from the pause menu must put timeScale back to 1.
		Assert.Equal(1f, Time.timeScale);
		PlayLevel(1, 1);
		Run("tap btnPause", "wait 0.5", "tap btnMainMenu");
		Assert.Equal("scene: scMenu", LastScene());
		// Both exits store an uncompleted record: no name, set 1, level 1, score 0, completed 0.
		Assert.Equal(new[] { "\t1\t1\t0\t0", "\t1\t1\t0\t0" }, Config.ReadStatInfo());
	}

	[Fact]
	public void KettleFireOutWithSoulsWaitingAndNoWoodLosesAndReplayRestarts()
	{
		PlayLevel(1, 1);
		// With no wood to add, the level is lost between 49.5 and 50.5 s.
		Run("wait 49.5");
		Assert.False(Printed("sound: SoundLostGame"));
		Run("wait 1");
		Assert.True(Printed("sound: SoundLostGame"));
		Run("wait 0.2");
		Assert.True(Find("btnReplay").transform.localScale.x > 1.05f);
		Run("tap btnPause", "wait 0.5", "tap btnReplay");
		Assert.Equal(2, Output.Count(l => l == "scene: scGame"));
		// Replay loads scGame a second time with the fire back at 100, and the lose sound is not
		// played again.
		Assert.Equal(100, Kettle("Station_Kettle1(Clone)").FireState, 0);
		Assert.Single(Output, "sound: SoundLostGame");
	}

	[Fact]
	public void EachStationTakesOnlyItsSoulsAndRefusesTheRestWithTheCollideSound()
	{
		PlayLevel(1, 1);
		string[] types = { "Normal", "Fat", "Strong", "Spit", "Urinate", "Hypnotize", "Thief", "Spy", "Boss" };
		// Adds one soul of each type except Normal, which level 1 already has, and one of each
		// extra station.
		foreach (string t in types.Skip(1))
		{
			global::Soul.Create(Node("<ActorSoul Style=\"Soul_" + t + "\"/>"));
		}
		foreach (string xml in new[] { "<ActorWheel Style=\"Station_Wheel\"/>", "<ActorWood Style=\"Station_Wood\"/>", "<ActorCoal Style=\"Station_Coal\"/>",
			"<ActorPump Style=\"Station_Pump\"/>", "<ActorPump Style=\"Station_BigPump\"/>", "<ActorCage Style=\"Station_Cage\"/>" })
		{
			Station.Create(Node(xml));
		}
		Run("wait 0.1");
		var taken = new Dictionary<string, string>();
		foreach (string s in new[] { "Kettle1", "Wheel", "Wood", "Coal", "Pump", "BigPump", "Cage" })
		{
			GameObject station = Find("Station_" + s + "(Clone)");
			// Joins the types each station takes with spaces, in the order of the types array.
			taken[s] = string.Join(" ", types.Where(t => Takes(SoulOf("Soul_" + t + "(Clone)"), station)));
		}
		Assert.Equal("Normal", taken["Kettle1"]);
		Assert.Equal("Fat Spit Urinate", taken["Wheel"]);
		Assert.Equal("Strong Spit Urinate Boss", taken["Wood"]);
		Assert.Equal("Strong Hypnotize Thief Spy Boss", taken["Coal"]);
		Assert.Equal("Strong Boss", taken["Pump"]);
		Assert.Equal("Strong Boss", taken["BigPump"]);
		Assert.Equal(string.Join(" ", types), taken["Cage"]);
		// Each refusal plays the collide sound once: Kettle refuses 8 types, Wheel 6, Wood 5, Coal
		// 4, Pump 7, BigPump 7, Cage none, 37 in all.
		Assert.Equal(8 + 6 + 5 + 4 + 7 + 7, Output.Count(l => l == Collide));
	}

	/// <summary>
	/// Calls the touch handlers directly to drop the soul on the station, notes whether it left
	/// normal mode, then picks it up and drops it on nothing before the next station is tried.
	/// </summary>
	static bool Takes(Soul soul, GameObject station)
	{
		soul.OnBeginTouch();
		soul.OnEndTouch(station);
		bool taken = soul.Mode != M.SM_Normal;
		soul.OnBeginTouch();
		soul.OnEndTouch(null);
		return taken;
	}

	[Fact]
	public void FullCageRefusesASoulWithTheCollideSoundAndItWalksOn()
	{
		PlayLevel(1, 12);
		// The spy fills the cage, so the normal soul dropped there next is refused.
		Run("drag Soul_Spy(Clone) Station_Cage(Clone)", "wait 2");
		Assert.Equal(M.SM_InCage, SoulOf("Soul_Spy(Clone)").Mode);
		Assert.False(Printed(Collide));
		AssertRefusedWalksOn("Soul_Normal(Clone)", "Station_Cage(Clone)");
	}

	[Fact]
	public void BigPumpFillsTheWaterStoreFasterWithTwoStrongSouls()
	{
		PlayLevel(1, 11);
		Run("drag Soul_Strong(Clone) Station_BigPump(Clone)");
		float before = Game.ResourceWater.Capacity;
		Run("wait 1");
		Assert.Equal(1f, Game.ResourceWater.Capacity - before, 0.05f);
		Run("drag Soul_Strong(Clone)#2 Station_BigPump(Clone)");
		Assert.Equal(M.SM_InPump, SoulOf("Soul_Strong(Clone)#2").Mode);
		before = Game.ResourceWater.Capacity;
		Run("wait 1");
		// One strong soul adds 1 in a second; two add 2 × 1.8 = 3.6, both within 0.05.
		Assert.Equal(2 * 1.8f, Game.ResourceWater.Capacity - before, 0.05f);
	}
}
