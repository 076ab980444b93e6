/*
 * A station where souls work. Create sets its Type from the XML element name and counts wood and
 * water stations in Level. Souls are tracked in a list limited by _capacity. The DevilSmall child
 * guards the station: DecreaseDevilLife wears it down and remembers it in _devil,
 * CanSoulLeaveStation opens once it is gone, and CallDevil brings the remembered one back.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Station : Actor
{
	public Monster DevilSmall;
	public bool IsBossNear = false;

	/// <summary>
	/// Souls allowed at once: 2 for BigPump, otherwise 1.
	/// </summary>
	protected int _capacity = 1;

	private List<Soul> _souls = new List<Soul>();
	private Monster _devil;
	private float _safeTimeEnd;

	public float SafeTime
	{
		// Stored as an end time. Setting 20 at t 5 gives 25; at t 12 it reads 13, and after t 25
		// it reads 0.
		get { return Mathf.Max(0f, _safeTimeEnd - Time.timeSinceLevelLoad); }
		set { _safeTimeEnd = Time.timeSinceLevelLoad + value; }
	}

	public bool IsWorking
	{
		get { return _souls.Count > 0; }
	}

	void Start()
	{
		_anim = GetComponent<Animator>();
		_rend = GetComponent<SpriteRenderer>();
		GameObject devil = gameObject.FindChildByTag("DevilSmall");
		if (devil != null)
		{
			DevilSmall = devil.GetComponent<Monster>();
			DevilSmall.Init();
		}
	}

	public static void Create(XmlNode node)
	{
		ParseXML(node);
		GameObject go = (GameObject)Instantiate(Resources.Load(Style));
		go.transform.position = Position;

		Station st = go.GetComponent<Station>();
		switch (node.Name)
		{
		case "ActorWheel":
			st.Type = Globals.eActorTypes.A_Wheel;
			break;
		case "ActorWood":
			st.Type = Globals.eActorTypes.A_Wood;
			Level.Stations4Wood++;
			break;
		case "ActorCoal":
			st.Type = Globals.eActorTypes.A_Coal;
			break;
		case "ActorPump":
			// Both pump prefabs use the ActorPump element; only the Style tells them apart.
			if (Style == "Station_BigPump")
			{
				st.Type = Globals.eActorTypes.A_BigPump;
				st._capacity = 2;
			}
			else
			{
				st.Type = Globals.eActorTypes.A_Pump;
			}
			Level.Stations4Water++;
			break;
		case "ActorCage":
			st.Type = Globals.eActorTypes.A_Cage;
			break;
		}
	}

	public bool CheckCapacity()
	{
		return _souls.Count < _capacity;
	}

	public void AddSoul(Soul soul)
	{
		// Duplicates are ignored, so one soul counts once toward capacity.
		if (!_souls.Contains(soul))
		{
			_souls.Add(soul);
		}
	}

	public void RemoveSoul(Soul soul)
	{
		_souls.Remove(soul);
	}

	public int GetSoulNumber(Soul soul)
	{
		// Gives a 1-based position, or 0 when the soul is not there.
		return _souls.IndexOf(soul) + 1;
	}

	public int HarvestSpeed()
	{
		return _souls.Count;
	}

	public bool CanSoulLeaveStation()
	{
		// Leaving is allowed with the boss near, or once a devil that was fought has been cleared.
		return IsBossNear || (_devil != null && DevilSmall == null);
	}

	public void WorkFinished(Soul soul)
	{
		soul.SetMode(Soul.eSoulMode.SM_Normal);
	}

	public float DecreaseDevilLife()
	{
		if (DevilSmall == null)
		{
			return 0f;
		}
		_devil = DevilSmall;
		DevilSmall.SetMode(Monster.eMonsterMode.MM_UnderControl);
		float live = DevilSmall.DecreaseLife();
		if (live <= 0f)
		{
			// At zero life DevilSmall is cleared, but _devil keeps it for CallDevil.
			DevilSmall = null;
		}
		return live;
	}

	public void CallDevil()
	{
		// Only restores a devil after it has been defeated.
		if (_devil == null || DevilSmall != null)
		{
			return;
		}
		DevilSmall = _devil;
		DevilSmall.Init();
		DevilSmall.SetMode(Monster.eMonsterMode.MM_Normal);
		DevilSmall.renderer.enabled = true;
	}
}
