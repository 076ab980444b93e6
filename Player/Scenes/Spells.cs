/*
 * Builds the spell prefabs for the game scene. Each spell is tagged Spell and has an 80 by 80
 * collider and a Spell component with its type. Spell_Fire_Fire is the flame that Spell.Cast
 * creates for the fire spell. It has no collider and its own tag, and its Update destroys it after
 * five seconds.
 */
using UnityEngine;

static partial class Scenes
{
	public static void SpellPrefabs()
	{
		SpellPrefab("Spell_Fork", Globals.eActorTypes.A_Spell_Fork);
		SpellPrefab("Spell_BuBuBu", Globals.eActorTypes.A_Spell_BuBuBu);
		SpellPrefab("Spell_Sleep", Globals.eActorTypes.A_Spell_Sleep);
		SpellPrefab("Spell_BigCry", Globals.eActorTypes.A_Spell_BigCry);
		SpellPrefab("Spell_HeavenLight", Globals.eActorTypes.A_Spell_HeavenLight);
		SpellPrefab("Spell_Lantern", Globals.eActorTypes.A_Spell_Lantern);
		SpellPrefab("Spell_Fire", Globals.eActorTypes.A_Spell_Fire);
		SpellPrefab("Spell_CallDevil", Globals.eActorTypes.A_Spell_CallDevil);
		SpellPrefab("Spell_MaxFire", Globals.eActorTypes.A_Spell_MaxFire);
		SpellPrefab("Spell_ClearWater", Globals.eActorTypes.A_Spell_ClearWater);
		SpellPrefab("Spell_ResourceMax", Globals.eActorTypes.A_Spell_ResourceMax);

		GameObject fire = Build.Prefab("Spell_Fire_Fire", "Spell_Fire_Fire");
		fire.AddComponent<SpriteRenderer>().sprite = Build.Blank("Spell_Fire_Fire_Sprite");
		fire.AddComponent<Spell>().Type = Globals.eActorTypes.A_Spell_Fire_Fire;
	}

	static void SpellPrefab(string name, Globals.eActorTypes type)
	{
		GameObject go = Build.Prefab(name, "Spell");
		go.AddComponent<SpriteRenderer>().sprite = Build.Blank(name + "_Sprite");
		go.AddComponent<BoxCollider2D>().size = new Vector2(80f, 80f);
		go.AddComponent<Spell>().Type = type;
	}
}
