/*
 * Checks each monster and each harmful soul on its own set 1 level, started by PlayLevel and
 * driven by timed waits, drags and taps. Results are read from soul modes through SoulOf, from
 * station and kettle components, from the shared Game coins and store capacities, and from sound
 * lines in Output. Monsters and souls stay hidden or harmless for their first seconds, so the
 * waits before each drag decide what happens. Shown tells a hidden monster from a missing one by
 * whether its renderer draws.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MonsterTests : Play
{
	internal static bool Shown(string name) { return Find(name).renderer.enabled; }

	[Fact]
	public void SpiderHoldsASoulGreenBurnsInTheFireAndTheSoulWalksOn()
	{
		PlayLevel(1, 6);
		// The spider stays hidden for the first seconds of the level.
		Run("wait 1.5");
		Assert.False(Shown("Monster_Spider(Clone)"));
		// At 3 s a soul dropped on the spider is caught: it turns green and a bite sound plays.
		Run("wait 1.5", "drag Soul_Normal(Clone) Monster_Spider(Clone)");
		Soul soul = SoulOf("Soul_Normal(Clone)");
		Assert.Equal(Soul.eSoulMode.SM_AtSpider, soul.Mode);
		Assert.Equal(new Color(0.39f, 1f, 0.39f, 1f), soul._rend.color);
		Assert.True(Printed("sound: SoundMonster_SpiderBite"));
		// Fire dropped on the spider removes it within 0.6 s, while the soul stays held.
		Run("drag Spell_Fire(Clone) Monster_Spider(Clone)", "wait 0.6");
		Assert.Null(Find("Monster_Spider(Clone)"));
		Vector3 held = soul.transform.position;
		// About 11.5 s later the soul is freed, turns white again and walks on.
		Run("wait 11.5");
		Assert.Equal(Soul.eSoulMode.SM_Normal, soul.Mode);
		Assert.Equal(Color.white, soul._rend.color);
		Assert.NotEqual(held, soul.transform.position);
	}

	[Fact]
	public void BugUnburiesDrainsAKettleRedAndATapKillsAWanderingBug()
	{
		PlayLevel(1, 7);
		Run("wait 1.5");
		// The second bug comes up at -400,200 and moves away within 2 s.
		Assert.True(Shown("Monster_Bug(Clone)#2"));
		Assert.Equal(new Vector3(-400, 200, 0), At("Monster_Bug(Clone)#2"));
		Run("wait 2");
		Assert.NotEqual(new Vector3(-400, 200, 0), At("Monster_Bug(Clone)#2"));
		Kettle kettle = Find("Station_Kettle2(Clone)").GetComponent<Kettle>();
		Assert.True(Printed("sound: SoundMonster_BugEat"));
		// Draining turns the kettle red and lowers its water by one every 3 s: 6, then 5, then 4.
		Assert.Equal(Color.red, Find("Station_Kettle2(Clone)").FindChildByName("Kettle").GetComponent<SpriteRenderer>().color);
		Assert.Equal(6, kettle.WaterState);
		Run("wait 3");
		Assert.Equal(5, kettle.WaterState);
		Run("wait 3");
		Assert.Equal(4, kettle.WaterState);
		// A single tap kills a bug that is wandering.
		Run("tap Monster_Bug(Clone)#2", "wait 0.6");
		Assert.True(Printed("sound: SoundMonster_KillBug"));
		Assert.Null(Find("Monster_Bug(Clone)#2"));
	}

	[Fact]
	public void DrainingBugDoesNotDieFromATap()
	{
		PlayLevel(1, 7);
		// A tap on a bug while it drains does nothing: there is no kill sound, both bugs remain,
		// and the kettle keeps draining to 5.
		Run("wait 4", "tap Monster_Bug(Clone)", "wait 3");
		Assert.False(Printed("sound: SoundMonster_KillBug"));
		Assert.Equal(2, Host.Show().Count(l => l.StartsWith("Monster_Bug(Clone) ")));
		Assert.Equal(5, Find("Station_Kettle2(Clone)").GetComponent<Kettle>().WaterState);
	}

	[Fact]
	public void TraderBlinksBuysAStoreForTwentyAndSellsOneForTen()
	{
		PlayLevel(1, 8);
		Run("wait 0.5");
		Assert.False(Shown("Monster_Trader(Clone)"));
		// Selling water drops its capacity from 50 to 40 and pays 10 coins.
		Run("wait 1", "drag Resource_Water(Clone) Monster_Trader(Clone)");
		Assert.Equal(10, Game.Coin);
		Assert.Equal(40f, Game.ResourceWater.Capacity);
		Assert.NotNull(Find("FlyingCoins(Clone)"));
		// A second sale leaves water at 30 and coins at 20; buying coal then costs 20 and raises
		// it from 50 to 60, leaving 0 coins, with three coin sounds in all.
		Run("drag Resource_Water(Clone) Monster_Trader(Clone)", "drag Monster_Trader(Clone) Resource_Coal(Clone)");
		Assert.Equal(0, Game.Coin);
		Assert.Equal(60f, Game.ResourceCoal.Capacity);
		Assert.Equal(3, Output.Count(l => l == "sound: SoundCoins"));
		// The trader hides after 7 s, and a drop on it while hidden leaves water at 30; 8 s later
		// it shows again.
		Run("wait 7");
		Assert.False(Shown("Monster_Trader(Clone)"));
		Run("drag Resource_Water(Clone) Monster_Trader(Clone)");
		Assert.Equal(30f, Game.ResourceWater.Capacity);
		Run("wait 8");
		Assert.True(Shown("Monster_Trader(Clone)"));
	}

	[Fact]
	public void TraderRefusesUnderTwentyCoinsWithTheCollideSoundAlone()
	{
		PlayLevel(1, 8);
		Run("wait 3");
		// This is one coin short of the 20 price, so only the collide sound follows and coins and
		// coal stay unchanged.
		Game.Coin = 19;
		int n = Output.Count;
		Run("drag Monster_Trader(Clone) Resource_Coal(Clone)");
		Assert.Equal(new[] { "sound: SoundCollide" }, Output.Skip(n));
		Assert.Equal(19, Game.Coin);
		Assert.Equal(50f, Game.ResourceCoal.Capacity);
	}

	[Fact]
	public void CoinBearerLaughsAndHidesOnALateTapAndPays25OnAQuickOne()
	{
		PlayLevel(1, 9);
		// By 2.5 s the coin bearer has a small fire and a spinning coin.
		Run("wait 2.5");
		Assert.NotNull(Find("Fire_Small(Clone)"));
		Assert.NotNull(Find("CoinSmall_Rotation(Clone)"));
		// At 5.5 s the tap is too late: the coin goes, the bearer laughs and hides, and it is
		// still hidden 9 s later.
		Run("wait 3", "tap Monster_Bangladeso(Clone)");
		Assert.Null(Find("CoinSmall_Rotation(Clone)"));
		Assert.True(Printed("sound: SoundMonsterLaugh"));
		Assert.False(Shown("Monster_Bangladeso(Clone)"));
		Run("wait 9");
		Assert.False(Shown("Monster_Bangladeso(Clone)"));
		// When it shows again, a prompt tap pays 25 coins and removes it.
		Run("wait 1.5", "tap Monster_Bangladeso(Clone)", "wait 0.1");
		Assert.Equal(25, Game.Coin);
		Assert.Null(Find("Monster_Bangladeso(Clone)"));
		Assert.True(Printed("sound: SoundCoins"));
	}

	[Fact]
	public void SpitSoulSpitsAndUrinateSoulPutsOutAKettleAfterTheirProtection()
	{
		PlayLevel(1, 13);
		// The spit soul holds off for its first 4.9 s and has spat by 14.9 s.
		Run("wait 4.9");
		Assert.False(Printed("sound: SoundSoulSpit"));
		Run("wait 10");
		Assert.True(Printed("sound: SoundSoulSpit"));
		Assert.NotNull(Find("Soul_Spit_Spit(Clone)"));

		PlayLevel(1, 14);
		// PlayLevel starts another level in the same test; at 6 s the urinate soul dropped by
		// Kettle1 starts harming it.
		Run("wait 6", "drag Soul_Urinate(Clone) -75,-240");
		Assert.Equal(Soul.eSoulMode.SM_DemageUrinate, SoulOf("Soul_Urinate(Clone)").Mode);
		Assert.True(Printed("sound: SoundSoulUrinate"));
		// Within 14 s Kettle1's fire is out and the soul is back to normal.
		Run("wait 14");
		Assert.Equal(0.0, Find("Station_Kettle1(Clone)").GetComponent<Kettle>().FireState);
		Assert.Equal(Soul.eSoulMode.SM_Normal, SoulOf("Soul_Urinate(Clone)").Mode);
	}

	[Fact]
	public void HypnotizeSoulDrainsTheSmallDevilAndThiefDrainsTheStore()
	{
		PlayLevel(1, 15);
		Run("wait 6", "drag Soul_Hypnotize(Clone) -340,-190");
		Station coal = Find("Station_Coal(Clone)").GetComponent<Station>();
		Assert.Equal(Soul.eSoulMode.SM_DemageHypnotize, SoulOf("Soul_Hypnotize(Clone)").Mode);
		Assert.True(Printed("sound: SoundSoulHypnotize"));
		Run("wait 4.5");
		// After 4.5 s the coal station's small devil is gone and no longer drawn.
		Assert.Null(coal.DevilSmall);
		Assert.False(Find("Station_Coal(Clone)").FindChildByName("DevilSmall").renderer.enabled);
		Assert.Equal(Soul.eSoulMode.SM_Normal, SoulOf("Soul_Hypnotize(Clone)").Mode);

		PlayLevel(1, 16);
		// A thief at the same spot drains the coal from 60: about half is left after 3 s, it is
		// empty by 7 s, and then the thief walks on.
		Run("wait 6", "drag Soul_Thief(Clone) -340,-190");
		Assert.Equal(Soul.eSoulMode.SM_DemageThief, SoulOf("Soul_Thief(Clone)").Mode);
		Run("wait 3");
		Assert.InRange(Game.ResourceCoal.Capacity, 25f, 35f);
		Run("wait 4");
		Assert.Equal(0f, Game.ResourceCoal.Capacity);
		Assert.Equal(Soul.eSoulMode.SM_Normal, SoulOf("Soul_Thief(Clone)").Mode);
	}

	[Fact]
	public void SpyLeavesTheCoalStationAndTheCageAfterItsTime()
	{
		PlayLevel(1, 12);
		// The spy leaves after more than 3.5 s and within 4.5 s, from the coal station and from
		// the cage alike.
		Run("wait 6", "drag Soul_Spy(Clone) Station_Coal(Clone)", "wait 3.5");
		Soul spy = SoulOf("Soul_Spy(Clone)");
		Assert.Equal(Soul.eSoulMode.SM_InCoal, spy.Mode);
		Run("wait 1");
		Assert.Equal(Soul.eSoulMode.SM_Normal, spy.Mode);
		Run("drag Soul_Spy(Clone) Station_Cage(Clone)", "wait 3.5");
		Assert.Equal(Soul.eSoulMode.SM_InCage, spy.Mode);
		Run("wait 1");
		Assert.Equal(Soul.eSoulMode.SM_Normal, spy.Mode);
	}

	[Fact]
	public void BossStopsAWorkingStationForThreeSecondsAndItsSoulWalksOff()
	{
		PlayLevel(1, 17);
		Run("wait 6", "drag Soul_Strong(Clone) Station_Wood(Clone)");
		Station wood = Find("Station_Wood(Clone)").GetComponent<Station>();
		Assert.True(wood.IsWorking);
		// The boss stops the working wood station and sends its soul back to normal; after 3 s it
		// leaves the station and is normal itself.
		Run("drag Soul_Boss(Clone) -340,-190");
		Assert.Equal(Soul.eSoulMode.SM_DemageBoss, SoulOf("Soul_Boss(Clone)").Mode);
		Assert.True(Printed("sound: SoundSoulBoss_Vrrr"));
		Assert.True(wood.IsBossNear);
		Assert.False(wood.IsWorking);
		Assert.Equal(Soul.eSoulMode.SM_Normal, SoulOf("Soul_Strong(Clone)").Mode);
		Run("wait 3");
		Assert.False(wood.IsBossNear);
		Assert.Equal(Soul.eSoulMode.SM_Normal, SoulOf("Soul_Boss(Clone)").Mode);
	}

	[Fact]
	public void ProtectedSoulDoesNoHarmBesideItsTarget()
	{
		PlayLevel(1, 16);
		// At 1 s the thief is still harmless: dropped at the coal station it stays normal, and
		// coal stays at 60.
		Run("wait 1", "drag Soul_Thief(Clone) -340,-190", "wait 3");
		Assert.Equal(Soul.eSoulMode.SM_Normal, SoulOf("Soul_Thief(Clone)").Mode);
		Assert.Equal(60f, Game.ResourceCoal.Capacity);
	}
}
