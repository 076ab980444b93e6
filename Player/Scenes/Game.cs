/*
 * Builds the game scene: the HUD texts, the pause panel and the prefabs that Station.Create and
 * Spell.Create load through their XML Style path. ActorPrefab gives every actor the same base: a
 * renderer, a box collider, the actor component with its Type, and an Animator, all linked into
 * _anim and _rend. The per-kind helpers then add child sprites and, on kettles and most stations,
 * a DevilSmall that Station.Start finds by tag. Spell prefabs come from SpellPrefabs, and effects
 * get only a sprite.
 */
using System.Reflection;
using UnityEngine;

static partial class Scenes
{
	public static void scGame()
	{
		Build.Common();
		for (int i = 1; i <= 5; i++)
		{
			// Five background sprites, Background_1 to Background_5.
			Resources.Register("Background_" + i, Build.Blank("Background_" + i));
		}
		Resources.Register("Audio/InGame", Build.Clip("InGame"));
		Resources.Register("Audio/InGame1", Build.Clip("InGame1"));
		Resources.Register("Audio/InGame2", Build.Clip("InGame2"));

		Build.Sprite("Background", 0f, 0f, tag: "Background");
		GameObject goGame = Build.Obj("Game");
		Game game = goGame.AddComponent<Game>();
		// GetFields() lists public fields only. Each AudioClip field gets a clip named after the
		// field, so a new AudioClip field on Game is filled without changing this scene.
		foreach (FieldInfo f in typeof(Game).GetFields())
		{
			if (f.FieldType == typeof(AudioClip))
			{
				f.SetValue(game, Build.Clip(f.Name));
			}
		}
		// An AudioClip[] field does not pass the type test above, so this one is set by hand.
		game.SoundPutToStation = new AudioClip[] { Build.Clip("SoundPutToStation") };
		goGame.AddComponent<Tutorial>();

		// CoinScore sits at (560, 394), the default point FlyingCoins flies to.
		Build.Sprite("CoinScore", 560f, 394f).AddComponent<Animator>();
		Build.Text("CoinScore_Text", 500f, 394f, "0");
		Build.Text("SoulsToBorn_Text", -400f, 394f, "0");
		Build.Text("DebugText", -520f, -400f);

		Build.Btn("btnPause", 590f, -390f, text: "Pause");
		// The pause panel starts at y 900, and its buttons are its children, so they move with it.
		GameObject pause = Build.Obj("MenuPause", 0f, 900f);
		Build.Analytics(pause);
		pause.AddComponent<MenuPause>();
		Build.Btn("btnContinue", 0f, 150f, parent: pause, text: "Continue");
		Build.Btn("btnReplay", 0f, 50f, parent: pause, text: "Replay");
		Build.Btn("btnLevels", 0f, -50f, parent: pause, text: "Levels");
		Build.Btn("btnMainMenu", 0f, -150f, parent: pause, text: "Main menu");
		// the panel's buttons lie in front of the level
		foreach (Transform button in pause.transform)
		{
			button.localPosition = new Vector3(button.localPosition.x, button.localPosition.y, -1f);
		}

		// Kettle1 is 120 square and Kettle2 is 160 square.
		KettlePrefab("Station_Kettle1", Globals.eActorTypes.A_Kettle, 120f);
		KettlePrefab("Station_Kettle2", Globals.eActorTypes.A_BigKettle, 160f);
		// The bool says whether the station gets a DevilSmall. BigPump, 260 wide, and Cage get
		// none, so Station.Start leaves DevilSmall null for them.
		StationPrefab("Station_Wheel", "Wheel", Globals.eActorTypes.A_Wheel, 140f, true);
		StationPrefab("Station_Wood", "Wood", Globals.eActorTypes.A_Wood, 140f, true);
		StationPrefab("Station_Coal", "Coal", Globals.eActorTypes.A_Coal, 140f, true);
		StationPrefab("Station_Pump", "Pump", Globals.eActorTypes.A_Pump, 140f, true);
		StationPrefab("Station_BigPump", "BigPump", Globals.eActorTypes.A_BigPump, 260f, false);
		StationPrefab("Station_Cage", "Cage", Globals.eActorTypes.A_Cage, 140f, false);

		// All souls share a 60 by 110 collider and the Soul tag, which Spell's BigCry search uses.
		SoulPrefab("Soul_Normal", Globals.eActorTypes.A_Normal);
		SoulPrefab("Soul_Fat", Globals.eActorTypes.A_Fat);
		SoulPrefab("Soul_Strong", Globals.eActorTypes.A_Strong);
		SoulPrefab("Soul_Spit", Globals.eActorTypes.A_Spit);
		SoulPrefab("Soul_Urinate", Globals.eActorTypes.A_Urinate);
		SoulPrefab("Soul_Hypnotize", Globals.eActorTypes.A_Hypnotize);
		SoulPrefab("Soul_Thief", Globals.eActorTypes.A_Thief);
		SoulPrefab("Soul_Spy", Globals.eActorTypes.A_Spy);
		SoulPrefab("Soul_Boss", Globals.eActorTypes.A_Boss);

		GameObject spider = MonsterPrefab<MonsterSpider>("Monster_Spider", "Monster", Globals.eActorTypes.A_Spider, 80f, 80f);
		spider.GetComponent<Animator>().AddEvent("IdAnim=1", "AnimFinish_SpiderFire", 0.5f);
		Build.Obj("Line", 0f, 0f, spider).AddComponent<LineRenderer>();
		GameObject bug = MonsterPrefab<MonsterBug>("Monster_Bug", "Monster", Globals.eActorTypes.A_Bug, 75f, 62f);
		bug.GetComponent<Animator>().AddEvent("animMonsterBug_Unbury", "AnimFinish_BugUnbury", 1f);
		bug.GetComponent<Animator>().AddEvent("DeathTrigger", "AnimFinish_BugDeath", 0.5f);
		MonsterPrefab<MonsterTrader>("Monster_Trader", "Monster_Trader", Globals.eActorTypes.A_Trader, 100f, 120f);
		MonsterPrefab<MonsterBangladeso>("Monster_Bangladeso", "Monster", Globals.eActorTypes.A_Bangladeso, 90f, 110f);

		// Three stores in a row at y 370, at x -150, 0 and 150.
		ResourcePrefab("Resource_Water", "ResourceWater", Globals.eActorTypes.A_Storage_Water, -150f);
		ResourcePrefab("Resource_Wood", "ResourceWood", Globals.eActorTypes.A_Storage_Wood, 0f);
		ResourcePrefab("Resource_Coal", "ResourceCoal", Globals.eActorTypes.A_Storage_Coal, 150f);

		SpellPrefabs();

		GameObject pot = Build.Prefab("PotWithMoney", "PotWithMoney");
		pot.AddComponent<SpriteRenderer>().sprite = Build.Blank("PotWithMoney_Sprite");
		pot.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
		Animator potAnim = pot.AddComponent<Animator>();
		potAnim.AddEvent("", "OnAnimFinish_Show", 1f);
		potAnim.AddEvent("DestroyTrigger", "OnAnimFinish_Destroy", 0.5f);
		pot.AddComponent<PotWithMoney>();
		Build.Obj("PointLight", 0f, 0f, pot);

		GameObject coins = Build.Prefab("FlyingCoins");
		coins.AddComponent<SpriteRenderer>().sprite = Build.Blank("FlyingCoins_Sprite");
		coins.AddComponent<FlyingCoins>();

		// Each effect prefab gets only a renderer with a blank sprite named NAME_Sprite.
		string[] effects = { "FireEnd_Particle", "Smoke_Small", "SpellEffect_Blast", "Fire_Small", "CoinSmall_Rotation", "Coin_Rotation",
			"Resources_All", "Soul_Spit_Spit", "Spell_HeavenLight_ico", "Spell_Sleep_ico", "Spell_Bububu_ico", "Spell_Fork_ico", "Spell_Hypnotize_Particle" };
		foreach (string name in effects)
		{
			Build.Prefab(name).AddComponent<SpriteRenderer>().sprite = Build.Blank(name + "_Sprite");
		}
	}

	static T ActorPrefab<T>(string path, string tag, Globals.eActorTypes type, float w, float h) where T : Actor
	{
		// The path is both the object's name source and its registration key.
		GameObject go = Build.Prefab(path, tag);
		SpriteRenderer rend = go.AddComponent<SpriteRenderer>();
		rend.sprite = Build.Blank(path + "_Sprite");
		go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		T actor = go.AddComponent<T>();
		actor.Type = type;
		// _anim and _rend are linked here; Station.Start reads them again from the components.
		actor._anim = go.AddComponent<Animator>();
		actor._rend = rend;
		return actor;
	}

	static void AddDevilSmall(GameObject station, float x, float y)
	{
		// The DevilSmall tag is what Station.Start and Spell's CallDevil look for.
		GameObject devil = Build.Sprite("DevilSmall", x, y, parent: station, tag: "DevilSmall");
		devil.AddComponent<Animator>();
		devil.AddComponent<Monster>().Type = Globals.eActorTypes.A_DevilSmall;
	}

	static void KettlePrefab(string path, Globals.eActorTypes type, float size)
	{
		// Children are laid out from size: with 120, the fire is at y -60, the content at 30 and
		// the devil at (60, -40).
		GameObject go = ActorPrefab<Kettle>(path, "Kettle", type, size, size).gameObject;
		Build.Sprite("Kettle", 0f, 0f, parent: go);
		Build.Sprite("Kettle_Fire", 0f, -size / 2f, parent: go);
		Build.Sprite("Kettle_Content", 0f, size / 4f, parent: go);
		Build.Sprite("Kettle_Content_Anim", 0f, size / 4f, parent: go);
		AddDevilSmall(go, size / 2f, -size / 3f);
	}

	static void StationPrefab(string path, string tag, Globals.eActorTypes type, float w, bool devil)
	{
		// Stations are always 140 high; the devil sits half the width to the right and 40 down.
		GameObject go = ActorPrefab<Station>(path, tag, type, w, 140f).gameObject;
		if (devil)
		{
			AddDevilSmall(go, w / 2f, -40f);
		}
	}

	static void SoulPrefab(string path, Globals.eActorTypes type)
	{
		ActorPrefab<Soul>(path, "Soul", type, 60f, 110f);
	}

	static GameObject MonsterPrefab<T>(string path, string tag, Globals.eActorTypes type, float w, float h) where T : Monster
	{
		return ActorPrefab<T>(path, tag, type, w, h).gameObject;
	}

	static void ResourcePrefab(string path, string tag, Globals.eActorTypes type, float x)
	{
		GameObject go = ActorPrefab<Resource>(path, tag, type, 100f, 100f).gameObject;
		// Moved after ActorPrefab, which creates the prefab at the origin.
		go.transform.position = new Vector3(x, 370f, 0f);
		// Gives children such as "ResourceWater_Move", with a ProgressLine 55 below.
		Build.Sprite(tag + "_Move", 0f, 0f, parent: go);
		Build.Sprite("ProgressLine", 0f, -55f, parent: go);
	}
}
