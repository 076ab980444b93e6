/*
 * A kettle station with a fire level from 0 to 100 that burns down over time and a water level
 * capped at 3 for the small kettle and 6 for the big one; it works only while both are above zero.
 * Create builds kettles from level XML and sets static counters of working, fire and water
 * kettles. The Increase and Decrease methods adjust those counters only when a level crosses zero.
 * Game.IsLevelLost reads the counters, so Init must zero them before any Create.
 */
using UnityEngine;
using System.Xml;

public class Kettle : Station
{
	public const int KETTLE_FIRE_LIVE = 100;
	private const int KETTLE_WATER_LIVE_1 = 3;
	private const int KETTLE_WATER_LIVE_2 = 6;

	public static short TotalWorkingKettles;
	public static short TotalFireKettles;
	public static short TotalWaterKettles;

	private int _waterState = KETTLE_WATER_LIVE_2;
	public int WaterState
	{
		get { return _waterState; }
		set { _waterState = value; }
	}

	private double _fireState;
	public double FireState
	{
		get { return _fireState; }
	}

	private GameObject _goFire;
	private Vector3 _firePositionOrig;
	private SpriteRenderer _renWater;
	private SpriteRenderer _renBubbles;
	
	public static void Init()
	{
		TotalWorkingKettles = 0;
		TotalFireKettles = 0;
		TotalWaterKettles = 0;
	}
	
	void Start()
	{
		_goFire = gameObject.FindChildByName("Kettle_Fire");
		_renWater = gameObject.FindChildByName("Kettle_Content").GetComponent<SpriteRenderer>();
		_renBubbles = gameObject.FindChildByName("Kettle_Content_Anim").GetComponent<SpriteRenderer>();
		
		_firePositionOrig = _goFire.transform.position;
		DevilSmall = gameObject.FindChildByTag("DevilSmall").GetComponent<Monster>();
		DevilSmall.Init();

		SetColor();
	}

	/// <summary>
	/// Fire burns 2 units per second of scaled time, so 100 lasts 50 seconds. Flame height follows
	/// the fire ratio and width twice that, both capped at 1: fire 30 gives width 0.6 and height
	/// 0.3, and the flame rises (1 − 0.3) × 20 = 14 units.
	/// </summary>
	void Update()
	{
		if (_fireState > 0)
		{
			DecreaseFireState(Time.deltaTime * 2);
		}
		else
		{
			_renBubbles.enabled = false;
		}
		
		float st = (float)_fireState/KETTLE_FIRE_LIVE;
		if (st > 1)
		{
			st = 1;
		}
		float sw = st * 2;
		if (sw > 1)
		{
			sw = 1;
		}
		// The small kettle gets a flame scaled to 80%.
		if (Type == Globals.eActorTypes.A_Kettle)
		{
			sw *= 0.8f;
			st *= 0.8f;
		}
		_goFire.transform.localScale = new Vector3(sw, st, 1);
		_goFire.transform.position = new Vector3(_firePositionOrig.x, _firePositionOrig.y + (1-st)*20, 0);
	}

	/// <summary>
	/// Actor.ParseXML fills the static Actor.Style and Actor.Position that the rest of Create
	/// reads. Kettle1 makes a small kettle with default water 3, and Kettle2 a big one with default
	/// water 6 and _capacity 2. Fire defaults to 100.
	/// </summary>
	public static void Create(XmlNode node)
	{
		Actor.ParseXML(node);

		GameObject go = null;
		switch (Actor.Style)
		{
		case "Kettle1":
			go = (GameObject)Instantiate(Resources.Load("Station_Kettle1"));
			break;
		case "Kettle2":
			go = (GameObject)Instantiate(Resources.Load("Station_Kettle2"));
			break;
		}

		go.transform.position = Actor.Position;
		
		Kettle k = go.GetComponent<Kettle>();

		k._fireState = Actor.GetParamInt(node, "FireState", KETTLE_FIRE_LIVE);
		if (Actor.Style == "Kettle1")
		{
			k.Type = Globals.eActorTypes.A_Kettle;
			k._waterState = Actor.GetParamInt(node, "WaterState", KETTLE_WATER_LIVE_1);
		}
		else
		{
			k.Type = Globals.eActorTypes.A_BigKettle;
			k._waterState = Actor.GetParamInt(node, "WaterState", KETTLE_WATER_LIVE_2);
			k._capacity = 2;
		}
		if (k._fireState > 0  && k._waterState > 0)
		{
			TotalWorkingKettles++;
		}
		if (k._fireState > 0)
		{
			TotalFireKettles++;
		}
		if (k._waterState > 0)
		{
			TotalWaterKettles++;
		}
	}
	
	/// <summary>
	/// Counters change before the fire is added, based on whether it was out. The result is capped
	/// at 100, so 90 + 30 gives 100.
	/// </summary>
	public void IncreaseFireState(int value)
	{
		if (_fireState <= 0 && _waterState > 0)
		{
			TotalWorkingKettles ++;
		}
		if (_fireState <= 0)
		{
			TotalFireKettles ++;
		}
		
		_fireState += value;
		if (_fireState > KETTLE_FIRE_LIVE)
		{
			_fireState = KETTLE_FIRE_LIVE;
		}
		_renBubbles.enabled = true;
	}

	/// <summary>
	/// Reaching zero clamps the fire to 0, hides the bubbles, spawns a FireEnd particle 20 units
	/// above the flame's original position and removes the kettle from the fire counters. Returns
	/// the fire left.
	/// </summary>
	public double DecreaseFireState(double value)
	{
		_fireState -= value;
		if (_fireState <= 0)
		{
			_fireState = 0;
			_renBubbles.enabled = false;
			GameObject fireEnd = (GameObject)Instantiate(Resources.Load("FireEnd_Particle"));
			fireEnd.transform.position = new Vector3(_firePositionOrig.x, _firePositionOrig.y + 20, 0);
			
			if (_waterState > 0)
			{
				TotalWorkingKettles --;
			}
			TotalFireKettles --;
		}
		
		return _fireState;
	}

	/// <summary>
	/// Follows the same counter pattern as IncreaseFireState, caps at 3 for A_Kettle and 6
	/// otherwise, then recolours the content.
	/// </summary>
	public void IncreaseWaterState(int value)
	{
		if (_waterState <= 0 && _fireState > 0)
		{
			TotalWorkingKettles ++;
		}
		if (_waterState <= 0)
		{
			TotalWaterKettles ++;
		}

		_waterState += value;
		if (Type == Globals.eActorTypes.A_Kettle)
		{
			if (_waterState > KETTLE_WATER_LIVE_1)
			{
				_waterState = KETTLE_WATER_LIVE_1;
			}
		}
		else
		{
			if (_waterState > KETTLE_WATER_LIVE_2)
			{
				_waterState = KETTLE_WATER_LIVE_2;
			}
		}

		SetColor();
	}
	
	public int DecreaseWaterState(int value)
	{
		_waterState -= value;
		if (_waterState <= 0)
		{
			_waterState = 0;
			if (_fireState > 0)
			{
				TotalWorkingKettles --;
			}
			TotalWaterKettles --;
		}
		SetColor();

		return _waterState;
	}
	
	public bool IsWorking()
	{
		return _fireState > 0 && _waterState > 0;
	}
	
	public void SoulSaved()
	{
		DecreaseWaterState(1);
	}

	/// <summary>
	/// The small kettle shows one colour per water unit (3, 2, 1, 0), the big kettle one per two
	/// units (5–6, 3–4, 1–2, 0), and water 0 gets the same dark colour in both.
	/// </summary>
	private void SetColor()
	{
		if (Type == Globals.eActorTypes.A_Kettle)
		{
			if (_waterState == 2)
			{
				_renWater.color = new Color(0.76f, 0.63f, 1.0f, 1.0f);
			}
			else if (_waterState == 1)
			{
				_renWater.color = new Color(1.0f, 0.26f, 0.30f, 1.0f);
			}
			else if (_waterState == 0)
			{
				_renWater.color = new Color(0.34f, 0.23f, 0.05f, 1.0f);
			}
			else
			{
				_renWater.color = new Color(0.53f, 0.87f, 1.0f, 1.0f);
			}
		}
		else
		{
			if (_waterState == 3 || _waterState == 4)
			{
				_renWater.color = new Color(0.76f, 0.63f, 1.0f, 1.0f);
			}
			else if (_waterState == 1 || _waterState == 2)
			{
				_renWater.color = new Color(1.0f, 0.26f, 0.30f, 1.0f);
			}
			else if (_waterState == 0)
			{
				_renWater.color = new Color(0.34f, 0.23f, 0.05f, 1.0f);
			}
			else
			{
				_renWater.color = new Color(0.53f, 0.87f, 1.0f, 1.0f);
			}
		}
	}
	
	/// <summary>
	/// Fills the water up through IncreaseWaterState, so an empty kettle is counted again.
	/// </summary>
	public void ClearWater()
	{
		if (Type == Globals.eActorTypes.A_Kettle)
		{
			IncreaseWaterState(KETTLE_WATER_LIVE_1);
		}
		else
		{
			IncreaseWaterState(KETTLE_WATER_LIVE_2);
		}
	}
	
	
	public void SetToDemaged()
	{
		SpriteRenderer r= gameObject.FindChildByName("Kettle").GetComponent<SpriteRenderer>();
		r.color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
	}
}
