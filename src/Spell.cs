/*
 * A spell is an icon the player drags onto a target. OnBeginTouch starts it following the pointer
 * if it has charges left, and OnEndTouch snaps it home and tries Cast. A successful cast costs one
 * charge from the spell and one from TotalGGSpells, the level-wide total that Init resets and
 * Create adds to. BigCry and Fire need no target; the others go through CastOn with each hit in
 * turn. The Spell_Fire_Fire flame shares the class but only counts down its life in Update.
 */
using UnityEngine;
using System.Xml;

public class Spell : Actor
{
	private const float SPELL_TIME = 10.0f;
	private const float LANTERN_TIME = 20.0f;
	private const float FIRE_TIME = 5.0f;

	/// <summary>
	/// Sum of the charges left on all spells in the level.
	/// </summary>
	public static int TotalGGSpells;

	private int _count;
	private bool _isMoving;
	private Vector3 _homePosition;
	private float _fireTime = FIRE_TIME;

	public static void Init()
	{
		TotalGGSpells = 0;
	}

	void Update()
	{
		if (Type == Globals.eActorTypes.A_Spell_Fire_Fire)
		{
			// A flame lives FIRE_TIME seconds; the return skips the drag follow.
			_fireTime -= Time.deltaTime;
			if (_fireTime <= 0.0f)
			{
				Destroy(gameObject);
			}
			return;
		}
		if (_isMoving)
		{
			transform.position = PointerPosition();
		}
	}

	public static void Create(XmlNode node)
	{
		ParseXML(node);
		GameObject go = (GameObject)Instantiate(Resources.Load(Style));
		go.transform.position = Position;

		Spell spell = go.GetComponent<Spell>();
		// Only types from A_SPELL_FIRST to A_SPELL_LAST get charges, with Count defaulting to 1.
		// Any other type keeps _count 0, so OnBeginTouch always refuses it.
		if (spell.Type >= Globals.eActorTypes.A_SPELL_FIRST && spell.Type <= Globals.eActorTypes.A_SPELL_LAST)
		{
			spell._count = GetParamInt(node, "Count", 1);
			TotalGGSpells += spell._count;
		}
	}

	public void OnBeginTouch()
	{
		// Without charges, plays the collide sound and never starts dragging.
		if (_count <= 0)
		{
			Game.Play(Game.game.SoundCollide);
			return;
		}
		_homePosition = transform.position;
		_isMoving = true;
	}

	public void OnEndTouch(RaycastHit2D[] hits)
	{
		if (!_isMoving)
		{
			return;
		}
		_isMoving = false;
		// The icon returns home before casting, whether or not the cast works.
		transform.position = _homePosition;

		if (!Cast(hits))
		{
			Game.Play(Game.game.SoundCollide);
			return;
		}
		_count--;
		TotalGGSpells--;
		// An empty spell stays on screen, faded to 30% opacity.
		if (_count == 0)
		{
			GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.3f);
		}
	}

	private bool Cast(RaycastHit2D[] hits)
	{
		switch (Type)
		{
		case Globals.eActorTypes.A_Spell_BigCry:
			// Every born soul that is not leaving gets 10 s without damage; the cast fails only
			// when no soul qualifies.
			bool isCast = false;
			foreach (GameObject go in GameObject.FindGameObjectsWithTag("Soul"))
			{
				Soul s = go.GetComponent<Soul>();
				if (s.IsBorn && s.Mode != Soul.eSoulMode.SM_Leave)
				{
					s.SetNoDemageTime(SPELL_TIME);
					s.NewHeavenLightAnim();
					isCast = true;
				}
			}
			if (isCast)
			{
				Game.Play(Game.game.SoundSpell_BigCry);
			}
			return isCast;

		case Globals.eActorTypes.A_Spell_Fire:
			GameObject fire = (GameObject)Instantiate(Resources.Load("Spell_Fire_Fire"));
			// Fire always succeeds and puts a flame at the pointer.
			fire.transform.position = PointerPosition();
			Game.Play(Game.game.SoundSpell_Fire);
			return true;
		}

		// Hits are tried in order, and the first target that accepts uses the single charge.
		foreach (RaycastHit2D hit in hits)
		{
			if (CastOn(hit.collider.gameObject))
			{
				return true;
			}
		}
		return false;
	}

	private bool CastOn(GameObject go)
	{
		Soul soul = go.GetComponent<Soul>();
		Station station = go.GetComponent<Station>();
		Kettle kettle = go.GetComponent<Kettle>();
		Resource resource = go.GetComponent<Resource>();

		switch (Type)
		{
		case Globals.eActorTypes.A_Spell_Fork:
			// Fork needs a soul of a type other than Normal that is working in a pump, wood, coal
			// or wheel station.
			if (soul == null || soul.Type == Globals.eActorTypes.A_Normal ||
			    (soul.Mode != Soul.eSoulMode.SM_InPump && soul.Mode != Soul.eSoulMode.SM_InWood &&
			     soul.Mode != Soul.eSoulMode.SM_InCoal && soul.Mode != Soul.eSoulMode.SM_InWheel))
			{
				return false;
			}
			soul.SetHighSpeedTime(SPELL_TIME);
			soul.NewForkAnim();
			Game.Play(Game.game.SoundSpell_Fork);
			return true;

		case Globals.eActorTypes.A_Spell_BuBuBu:
			// BuBuBu plays no sound of its own.
			if (soul == null || soul.Mode == Soul.eSoulMode.SM_Leave)
			{
				return false;
			}
			soul.SetSpeedRemedyTime(SPELL_TIME);
			soul.NewBububuAnim();
			return true;

		case Globals.eActorTypes.A_Spell_Sleep:
			// Sleep accepts a soul in Normal mode or any mode from SM_DemageSpit on, so the order
			// of eSoulMode values matters.
			if (soul == null || (soul.Mode != Soul.eSoulMode.SM_Normal && soul.Mode < Soul.eSoulMode.SM_DemageSpit))
			{
				return false;
			}
			soul.SetMode(Soul.eSoulMode.SM_Sleep);
			Game.Play(Game.game.SoundSpell_Sleep);
			return true;

		case Globals.eActorTypes.A_Spell_HeavenLight:
			if (soul == null || soul.Mode == Soul.eSoulMode.SM_Leave)
			{
				return false;
			}
			soul.SetNoDemageTime(SPELL_TIME);
			soul.NewHeavenLightAnim();
			Game.Play(Game.game.SoundSpell_HeavenLight);
			return true;

		case Globals.eActorTypes.A_Spell_Lantern:
			if (station == null)
			{
				return false;
			}
			// The station is safe for 20 s, replacing any time left.
			station.SafeTime = LANTERN_TIME;
			return true;

		case Globals.eActorTypes.A_Spell_CallDevil:
			// Needs a station whose DevilSmall is gone while a DevilSmall-tagged child still
			// exists.
			if (station == null || station.DevilSmall != null || go.FindChildByTag("DevilSmall") == null)
			{
				return false;
			}
			station.CallDevil();
			Game.Play(Game.game.SoundSpell_CallDevil);
			return true;

		case Globals.eActorTypes.A_Spell_MaxFire:
			// MaxFire only raises a kettle whose fire is below KETTLE_FIRE_LIVE.
			if (kettle == null || kettle.FireState >= Kettle.KETTLE_FIRE_LIVE)
			{
				return false;
			}
			kettle.IncreaseFireState(Kettle.KETTLE_FIRE_LIVE);
			return true;

		case Globals.eActorTypes.A_Spell_ClearWater:
			if (kettle == null)
			{
				return false;
			}
			kettle.ClearWater();
			return true;

		case Globals.eActorTypes.A_Spell_ResourceMax:
			if (resource == null)
			{
				return false;
			}
			resource.SetMaxCapacity();
			return true;
		}
		// Other types, Fire_Fire included, never cast on a target.
		return false;
	}

	private static Vector3 PointerPosition()
	{
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// z is set to 0, the plane where Build places objects, since the camera sits at z -10.
		pos.z = 0f;
		return pos;
	}
}
