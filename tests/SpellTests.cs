/*
 * Covers each spell icon: dragging it onto a soul, station, store or empty ground, the effect and
 * sound that follow, and the shared count Spell.TotalGGSpells. Most tests start a set 1 level with
 * PlayLevel and use the spells that level places. AddSpell and Kettle.Create add actors from
 * hand-built XML elements so a level can be given pieces it lacks. An icon goes back to its slot
 * after use, and each cast lowers the count by one, but a drop that hits nothing does not.
 */
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

public class SpellTests : Play
{
	[Fact]
	public void SleepStopsAWalkingSoulFor12Seconds()
	{
		PlayLevel(1, 18);
		// Level 1-18 starts with four spells, so one cast leaves three.
		Run("wait 3", "drag Spell_Sleep(Clone) Soul_Normal(Clone)");
		Soul soul = SoulOf("Soul_Normal(Clone)");
		Assert.Equal(Soul.eSoulMode.SM_Sleep, soul.Mode);
		Assert.Equal("Spell_Sleep_ico(Clone)", soul.SpellEffect.name);
		Assert.True(Printed("sound: SoundSpell_Sleep"));
		// The icon goes back to its slot.
		Assert.Equal(new Vector3(-580, 200, 0), At("Spell_Sleep(Clone)"));
		Assert.Equal(3, Spell.TotalGGSpells);
		Vector3 asleep = soul.transform.position;
		// Asleep, the soul does not move for 11.5 s; by 12.5 s it wakes, its effect icon is
		// removed and it walks.
		Run("wait 11.5");
		Assert.Equal(asleep, soul.transform.position);
		Run("wait 1");
		Assert.Equal(Soul.eSoulMode.SM_Normal, soul.Mode);
		Assert.Null(soul.SpellEffect);
		Assert.NotEqual(asleep, soul.transform.position);
	}

	[Fact]
	public void ForkDoublesAStationSoulsSpeedAndBuBuBuTriplesKettleWork()
	{
		PlayLevel(1, 18);
		// Fork on the fat soul working the wheel doubles its own animation speed and the
		// station's.
		Run("wait 3", "drag Soul_Fat(Clone) Station_Wheel(Clone)", "drag Spell_Fork(Clone) Soul_Fat(Clone)");
		Soul fat = SoulOf("Soul_Fat(Clone)");
		Assert.Equal(Soul.eSoulMode.SM_InWheel, fat.Mode);
		Assert.Equal("Spell_Fork_ico(Clone)", fat.SpellEffect.name);
		Assert.Equal(2f, fat.GetAnimSpeed());
		Assert.Equal(2f, Find("Station_Wheel(Clone)").GetComponent<Station>()._anim.speed);
		Assert.True(Printed("sound: SoundSpell_Fork"));
		// BuBuBu on a kettle worker makes it leave within 2 s, and the two casts bring the count
		// from four to two.
		Run("drag Soul_Normal(Clone) Station_Kettle1(Clone)", "drag Spell_BuBuBu(Clone) Soul_Normal(Clone)");
		Soul soul = SoulOf("Soul_Normal(Clone)");
		Assert.Equal(Soul.eSoulMode.SM_InKettle, soul.Mode);
		Assert.Equal("Spell_Bububu_ico(Clone)", soul.SpellEffect.name);
		Run("wait 2");
		Assert.Equal(Soul.eSoulMode.SM_Leave, soul.Mode);
		Assert.Equal(2, Spell.TotalGGSpells);
	}

	static void AddSpell(string style, int y)
	{
		// Builds the element Spell.Create reads: a style name and a slot position, with X fixed at
		// the icon column -580.
		XmlElement node = new XmlDocument().CreateElement("ActorSpell");
		node.SetAttribute("Style", style);
		node.SetAttribute("X", "-580");
		node.SetAttribute("Y", y.ToString());
		Spell.Create(node);
	}

	[Fact]
	public void HeavenLightEndsASoulsHarmAndBigCryProtectsEverySoul()
	{
		PlayLevel(1, 14);
		AddSpell("Spell_HeavenLight", 200);
		AddSpell("Spell_BigCry", 80);
		Run("wait 6", "drag Soul_Urinate(Clone) -75,-240");
		Soul urinate = SoulOf("Soul_Urinate(Clone)");
		Assert.Equal(Soul.eSoulMode.SM_DemageUrinate, urinate.Mode);
		// HeavenLight ends the harm, and dropping the soul by the kettle again does not start it
		// within 1 s.
		Run("drag Spell_HeavenLight(Clone) Soul_Urinate(Clone)", "drag Soul_Urinate(Clone) -75,-240", "wait 1");
		Assert.Equal(Soul.eSoulMode.SM_Normal, urinate.Mode);
		Assert.Equal("Spell_HeavenLight_ico(Clone)", urinate.SpellEffect.name);
		Assert.True(Printed("sound: SoundSpell_HeavenLight"));
		// BigCry works wherever it is dropped and gives every soul the HeavenLight effect.
		Run("drag Spell_BigCry(Clone) 300,100");
		Assert.All(GameObject.FindGameObjectsWithTag("Soul"), s => Assert.Equal("Spell_HeavenLight_ico(Clone)", s.GetComponent<Soul>().SpellEffect.name));
		Assert.True(Printed("sound: SoundSpell_BigCry"));
		Assert.Equal(0, Spell.TotalGGSpells);
	}

	[Fact]
	public void LanternKeepsHarmOffAStationAndCallDevilBringsItsDevilBack()
	{
		PlayLevel(1, 15);
		Run("wait 6", "drag Soul_Hypnotize(Clone) -340,-190", "wait 4.5");
		Station coal = Find("Station_Coal(Clone)").GetComponent<Station>();
		Assert.Null(coal.DevilSmall);
		Run("drag Spell_Lantern(Clone) Station_Coal(Clone)", "drag Spell_CallDevil(Clone) Station_Coal(Clone)");
		// Lantern gives the station about 20 s of SafeTime, and CallDevil brings the small devil
		// back and draws it.
		Assert.InRange(coal.SafeTime, 19f, 20f);
		Assert.NotNull(coal.DevilSmall);
		Assert.True(coal.DevilSmall.renderer.enabled);
		Assert.True(Printed("sound: SoundSpell_CallDevil"));
		// While the station is safe, the hypnotize soul dropped there stays normal and the devil
		// stays.
		Run("drag Soul_Hypnotize(Clone) -340,-190", "wait 1");
		Assert.Equal(Soul.eSoulMode.SM_Normal, SoulOf("Soul_Hypnotize(Clone)").Mode);
		Assert.NotNull(coal.DevilSmall);
	}

	[Fact]
	public void MaxFireFillsAKettlesFireClearWaterItsWaterAndResourceMaxAStore()
	{
		PlayLevel(1, 19);
		// MaxFire fills Kettle1's fire to about 100.
		Run("wait 1", "drag Spell_MaxFire(Clone) Station_Kettle1(Clone)");
		Assert.InRange(Find("Station_Kettle1(Clone)").GetComponent<Kettle>().FireState, 99.0, 100.0);
		PlayLevel(1, 20);
		// ClearWater gives Kettle2 a WaterState of 6, and ResourceMax raises wood to 100 while
		// leaving water at 20.
		Run("wait 1", "drag Spell_ClearWater(Clone) Station_Kettle2(Clone)", "drag Spell_ResourceMax(Clone) Resource_Wood(Clone)");
		Assert.Equal(6, Find("Station_Kettle2(Clone)").GetComponent<Kettle>().WaterState);
		Assert.Equal(100f, Game.ResourceWood.Capacity);
		Assert.Equal(20f, Game.ResourceWater.Capacity);
		Assert.Equal(0, Spell.TotalGGSpells);
		PlayLevel(1, 20);
		// An added kettle that starts dry gets a WaterState of 3 from ClearWater and counts as a
		// working kettle, making two.
		Kettle.Create(GameTests.Node("<ActorKettle Style=\"Kettle1\" X=\"-300\" Y=\"-200\" WaterState=\"0\"/>"));
		Run("wait 1", "drag Spell_ClearWater(Clone) Station_Kettle1(Clone)");
		Assert.Equal(3, Find("Station_Kettle1(Clone)").GetComponent<Kettle>().WaterState);
		Assert.Equal(2, Kettle.TotalWorkingKettles);
	}

	[Fact]
	public void FireLaidInASpidersWayBurnsItAndBurnsOut()
	{
		PlayLevel(1, 6);
		// Fire dropped on the ground becomes a burning object at the drop point, tagged
		// Spell_Fire_Fire.
		Run("wait 3", "drag Spell_Fire(Clone) -150,170");
		GameObject fire = Find("Spell_Fire_Fire(Clone)");
		Assert.Equal("Spell_Fire_Fire", fire.tag);
		Assert.Equal(new Vector3(-150, 170, 0), fire.transform.position);
		Assert.True(Printed("sound: SoundSpell_Fire"));
		Assert.Equal(0, Spell.TotalGGSpells);
		Assert.NotNull(Find("Monster_Spider(Clone)"));
		// The spider walks into it and burns within 4 s; the fire goes out 1.5 s later.
		Run("wait 4");
		Assert.Null(Find("Monster_Spider(Clone)"));
		Run("wait 1.5");
		Assert.Null(Find("Spell_Fire_Fire(Clone)"));
	}

	[Fact]
	public void LevelWithItsSoulsGoneIsNotLostWhileASpellIsLeft()
	{
		PlayLevel(1, 6);
		// After 51 s no souls are left to be born and no kettle works, yet the level is not lost
		// while a spell remains.
		Run("wait 51");
		Assert.Equal(0, Game.SoulsToBorn);
		Assert.Equal(0, Kettle.TotalWorkingKettles);
		Assert.False(Printed("sound: SoundLostGame"));
		// Casting the remaining fire spell lets the loss happen.
		Run("drag Spell_Fire(Clone) -400,-300");
		Assert.True(Printed("sound: SoundLostGame"));
	}

	[Fact]
	public void DropOnEmptyGroundCostsNothingAndPlaysTheCollideSound()
	{
		PlayLevel(1, 19);
		Run("wait 1");
		int n = Output.Count;
		// Nothing at 300,100 can take the spell: only the collide sound plays, the count stays 3
		// and the icon goes back to -580,80.
		Run("drag Spell_HeavenLight(Clone) 300,100");
		Assert.Equal(new[] { "sound: SoundCollide" }, Output.Skip(n));
		Assert.Equal(3, Spell.TotalGGSpells);
		Assert.Equal(new Vector3(-580, 80, 0), At("Spell_HeavenLight(Clone)"));
	}

	[Fact]
	public void IconWithNoneLeftDoesNothing()
	{
		PlayLevel(1, 18);
		// The two casts use up the sleep spell, and its icon fades to an alpha of 0.3.
		Run("wait 5", "drag Spell_Sleep(Clone) Soul_Fat(Clone)", "drag Spell_Sleep(Clone) Soul_Normal(Clone)");
		Assert.Equal(0.3f, Find("Spell_Sleep(Clone)").GetComponent<SpriteRenderer>().color.a);
		int n = Output.Count;
		// A third drag only gives the collide sound; the soul stays normal and the count stays 2.
		Run("drag Spell_Sleep(Clone) Soul_Normal(Clone)#2");
		Assert.Equal(new[] { "sound: SoundCollide" }, Output.Skip(n));
		Assert.Equal(Soul.eSoulMode.SM_Normal, SoulOf("Soul_Normal(Clone)#2").Mode);
		Assert.Equal(2, Spell.TotalGGSpells);
	}
}
