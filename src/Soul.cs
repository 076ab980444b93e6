/*
 * Runs one soul from spawn to exit. Create builds it hidden from an XML node, and Update waits for
 * its delay before showing it. Each frame Update ticks the spell timers, runs the branch for the
 * current Mode, and then drifts the soul by Speed with screen wrapping. Touch handlers pick the
 * soul up and drop it on a station chosen by tag; each placement ends in SetMode, which records
 * the previous mode that ClearStation reads to undo station effects. Working on a station drains
 * _live, and at zero the soul becomes A_Normal, the only type kettles accept, where draining _live
 * again sends it to SM_Leave.
 */
using UnityEngine;
using System.Xml;

public class Soul : Actor
{
#region Chack do not create Soul array
	/// <summary>
	/// Calls ParseXML on the node, then instantiates the prefab named by Style and resets the
	/// timers. The sprite and collider start off, and Update turns both on at birth.
	/// </summary>
	public static void Create (XmlNode node)
	{
		ParseXML (node);
		GameObject go = (GameObject)Instantiate (Resources.Load (Style));
		Soul soul = go.GetComponent<Soul>();
		soul.collider2D.enabled = false;
		// Integer Random.Range excludes its upper bound, so x falls in -599..-525 and y in
		// 350..409.
		go.transform.position = new Vector3 (-Random.Range (525, 600), Random.Range (350, 410));
		soul.GetComponent<SpriteRenderer>().enabled =  false;
		// The result is compared with Time.timeSinceLevelLoad, so a Delay of 60 gives a birth 2
		// seconds after Game.StartTime.
		soul._delay = GetParamInt (node, "Delay", 0) / 30 + Game.StartTime;
		soul._currentStation = null;
		soul._live = NORMAL_LIVE;
		soul._demageTime = DEMAGE_TIME;
		soul.Mode = eSoulMode.SM_Normal;
		soul._highSpeedTime = 0.0f;
		// This only counts down after birth, because Update returns before the timers while IsBorn
		// is false. It gives the soul 5 seconds before its normal-mode damage behaviour can start.
		soul._noDemageTime = 5.0f;
		soul._speedRemedyTime = 0.0f;
		// These counters hold how many souls can still work wood or water stations. The type sets
		// match PutToWood and PutToPump, and ChangeToNormal decrements the same sets.
		if ( soul.Type == Globals.eActorTypes.A_Strong ||
		     soul.Type == Globals.eActorTypes.A_Spit ||
		     soul.Type == Globals.eActorTypes.A_Urinate ||
		     soul.Type == Globals.eActorTypes.A_Boss )
		{
			Level.Souls4Wood++;
		}
		if ( soul.Type == Globals.eActorTypes.A_Strong ||
		     soul.Type == Globals.eActorTypes.A_Boss )
		{
			Level.Souls4Water++;
		}
	}
#endregion

	/// <summary>
	/// Units per second: lerping from the position toward position plus Speed by Time.deltaTime
	/// equals adding Speed * deltaTime.
	/// </summary>
	public Vector3 Speed;
	public bool IsBorn;

	// Private fields
	
	float _delay;
	/// <summary>
	/// Work budget, full at NORMAL_LIVE (20). Station branches subtract rate times deltaTime and
	/// act when it reaches zero.
	/// </summary>
	float _live;
	/// <summary>
	/// Shared countdown whose meaning depends on mode and type: the spit cooldown, the spy timer on
	/// coal, and the sleep, spider and boss durations. SetMode to SM_Normal zeroes it.
	/// </summary>
	float _demageTime;
	
	public eSoulMode Mode;
	/// <summary>
	/// Mode before the latest SetMode. ClearStation uses it to undo boss, hypnotize and thief
	/// effects, and SM_Move uses it to wake a sleeping soul.
	/// </summary>
	eSoulMode _oldMode;
	/// <summary>
	/// Seconds left of doubled harvest. When it runs out, Update removes the icon and restores the
	/// default animation speed.
	/// </summary>
	float _highSpeedTime;
	/// <summary>
	/// While this is above zero, the normal-mode damage behaviours are skipped and a spy's coal
	/// timer does not run.
	/// </summary>
	float _noDemageTime;
	/// <summary>
	/// While this is above zero, station drain of _live is multiplied by 3 and spider time runs
	/// twice as fast.
	/// </summary>
	float _speedRemedyTime;
	
	Station _currentStation;
	public GameObject SpellEffect;
	public GameObject DemageEffect;
	public bool WasTouchCatched;
	/// <summary>
	/// Added to the station position when the soul is placed. It is set per station type and slot,
	/// and reset when the station is cleared or placement fails.
	/// </summary>
	public Vector3 PositionOffset = Vector3.zero;
	
	/// <summary>
	/// Rates are per second. For example, kettle rate 4 uses up a full 20 of _live in 5 seconds, or
	/// rate 12 with the remedy modifier in about 1.7 seconds.
	/// </summary>
	const int NORMAL_LIVE = 20;
	const int DEMAGE_BY_SPIDER_TIME = 12;
	const int DEMAGE_TIME = 20;
	const int DEMAGE_TIME_SPY = 4;
	const int DEMAGE_SPEED_THIEF = 10;
	const int DEMAGE_SPEED_SPIT = 15;
	const int DEMAGE_TIME_BOSS = 3;
	const int NO_DEMAGE_TIME = 8;
	const int REMEDY_SPEED_KETTLE1 = 4;
	const int REMEDY_SPEED_KETTLE2 = 5;
	const int REMEDY_SPEED_WOOD = 1;
	const int REMEDY_SPEED_COAL = 2;
	const int REMEDY_SPEED_WATER = 2;
	const int REMEDY_SPEED_WHEEL = 3;
	const int REMEDY_SPEED_CAGE = 3;
	const int SOUL_REMEDY_SPEED_MODIFIER = 3;
	const float HARVEST_SPEED_WOOD_LOW = 0.66f;
	const float HARVEST_SPEED_WOOD_HIGH = 2.0f;
	const float HARVEST_SPEED_COAL_LOW = 1.0f;
	const float HARVEST_SPEED_COAL_HIGH = 2.0f;
	const float HARVEST_SPEED_PUMP1 = 1.0f;
	const float HARVEST_SPEED_PUMP2 = 1.8f;
	const float HARVEST_SPEED_MODIFIER = 2.0f;
	const int ANIM_PUMP = 5;
	const int ANIM_PUMP_L = 6;
	const int ANIM_PUMP_R = 7;
	const int ANIM_CAGE = 8;

#region Unity methods
	/// <summary>
	/// Caches the Animator and renderer that SetMode and the animation helpers use, and sends the
	/// soul's Type to the Animator.
	/// </summary>
	void Start ()
	{
		_anim = GetComponent<Animator>();
		_rend = GetComponent<SpriteRenderer>();
		_anim.SetInteger ("Type", (int)Type);
		_anim.SetTrigger ("TypeTrigger");
		IsBorn = false;
		Speed = new Vector3(0f, 0f, 0f);
	}
	
	void Update () 
	{
		// Before birth only the delay is checked. The early return freezes the timers and the mode
		// switch until the soul appears.
		if (IsBorn == false)
		{
			if (Time.timeSinceLevelLoad > _delay)
			{
				gameObject.GetComponent<SpriteRenderer>().enabled = true;
				collider2D.enabled = true;
				IsBorn =true;
				SetMode(eSoulMode.SM_Normal);
				Game.Play(Game.game.SoundSoul_Born);
				if (this.Type == Globals.eActorTypes.A_Spy)
				{
					// This is set after SetMode, because SM_Normal zeroes _demageTime. A spy then
					// has a 4-second timer for coal work instead of 0.
					_demageTime = DEMAGE_TIME_SPY;
				}
				// IsBorn blocks re-entry, so this decrement happens once per soul.
				Game.SoulsToBorn--;
			}
			
			return;	
		}
		
		// Each timer clamps to exactly 0.0 when it expires, which the SM_Normal branch tests with
		// ==.
		if (_highSpeedTime > 0.0f)
		{
			_highSpeedTime -= Time.deltaTime;
			if (_highSpeedTime <= 0.0f)
			{
				_highSpeedTime = 0.0f;
				
				RemoveSpellEffect();
				RestoreDefaultAnimSpeed();
			}
		}
		if (_noDemageTime > 0.0f)
		{
			_noDemageTime -= Time.deltaTime;
			if (_noDemageTime <= 0.0f)
			{
				_noDemageTime = 0.0f;
			}
		}
		if (_speedRemedyTime > 0.0f)
		{
			_speedRemedyTime -= Time.deltaTime;
			if (_speedRemedyTime <= 0.0f)
			{
				_speedRemedyTime = 0.0f;
				
				RemoveSpellEffect();
			}
		}
		
		switch (Mode) {
		case eSoulMode.SM_Normal:
			// Damage behaviours run only when protection is exactly zero.
			if (_noDemageTime == 0.0f)
			{
				switch (Type) 
				{
				case Globals.eActorTypes.A_Spit:
					// Spit uses its own cooldown. The other types search for a nearby station each
					// frame and switch mode when one qualifies.
					Check_Spit();
					break;
				case Globals.eActorTypes.A_Urinate:
					ChangeToDemageUrinate();
					break;
				case Globals.eActorTypes.A_Hypnotize:
					ChangeToDemageHypnotize();
					break;
				case Globals.eActorTypes.A_Thief:
					ChangeToDemageThief();
					break;
				case Globals.eActorTypes.A_Boss:
					ChangeToDemageBoss();
					break;
				}
			}
			
			break;
			
		case eSoulMode.SM_Move:
			// _oldMode stays SM_Sleep while the soul is carried, so WakeUp runs every frame. It
			// only zeroes _demageTime and removes the icon.
			if ( _oldMode == eSoulMode.SM_Sleep )
			{
				WakeUp();
			}
			// The carried soul follows the pointer 40 units above it, with z forced to 0.
			Vector3 screenCoords = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			screenCoords.z = 0f;
			screenCoords.y += 40f;
			transform.position = screenCoords;
			break;
				
		case eSoulMode.SM_Leave:		

			Vector3 curentPosition = transform.position;
			Vector3 newPos = Speed + curentPosition;
			transform.position = Vector3.Lerp(curentPosition, newPos, Time.deltaTime);
		
			// Past y 570 the soul is destroyed and counted as saved. The return skips MoveSoul for
			// that object.
			if (transform.position.y > 570f)
			{
				Destroy (gameObject);
				++Game.SoulsSaved;
				return;
			}
			break;
		
		case eSoulMode.SM_InKettle:
			// The casts expect a Kettle, which PutToKettle guarantees. An empty kettle (WaterState
			// 0) releases the soul at once.
			if ( _currentStation.CanSoulLeaveStation() || 
			     (_currentStation as Kettle).WaterState == 0 )
			{
				SetMode(eSoulMode.SM_Normal);
			}
			else
			if ( (_currentStation as Kettle).IsWorking() )
			{
				// The remedy triples the rate, from 4 to 12: a full _live lasts 5 seconds normally
				// and about 1.7 seconds with the remedy.
				int modifier = _speedRemedyTime > 0.0f ? REMEDY_SPEED_KETTLE1 * SOUL_REMEDY_SPEED_MODIFIER : REMEDY_SPEED_KETTLE1;
				_live -= Time.deltaTime * modifier;
				if (_live <= 0)
				{
					// Kettle souls leave rather than turn normal. SetMode(SM_Leave) pays coins and
					// starts the upward exit.
					SetMode(eSoulMode.SM_Leave);
				}
			}
			break;
				
		case eSoulMode.SM_InWheel:
			if ( _currentStation.CanSoulLeaveStation() )
			{
				SetMode(eSoulMode.SM_Normal);
			}
			else
			if ( Type != Globals.eActorTypes.A_Normal ) { 
				int modifier = _speedRemedyTime > 0.0f ? REMEDY_SPEED_WHEEL * SOUL_REMEDY_SPEED_MODIFIER : REMEDY_SPEED_WHEEL;
				// At wheel rate 3, a full 20 of _live lasts about 6.7 s, or about 2.2 s with the
				// remedy. The soul then becomes A_Normal and stays on the station.
				_live -= Time.deltaTime * modifier;
				if (_live <= 0)
				{
					ChangeToNormal();
				}
			}
			break;

		case eSoulMode.SM_InWood:
			if ( _currentStation.CanSoulLeaveStation() )
			{
				SetMode(eSoulMode.SM_Normal);
			}
			else
			if ( Type != Globals.eActorTypes.A_Normal )
			{
				// When ResourceWood is null, only the drain of _live runs.
				if (Game.ResourceWood != null)
				{
					if (_highSpeedTime > 0)
					{
						// Wood yields 0.66 per second, or 2.0 while _highSpeedTime runs. A full
						// _live at rate 1 lasts 20 seconds, or about 6.7 with the remedy.
						Game.ResourceWood.IncreaseCapacity(Time.deltaTime * HARVEST_SPEED_WOOD_HIGH);
					}
					else
					{
						Game.ResourceWood.IncreaseCapacity(Time.deltaTime * HARVEST_SPEED_WOOD_LOW);
					}
				}
				int modifier = _speedRemedyTime > 0.0f ? REMEDY_SPEED_WOOD * SOUL_REMEDY_SPEED_MODIFIER : REMEDY_SPEED_WOOD;
				_live -= Time.deltaTime * modifier;
				if (_live <= 0)
				{
					ChangeToNormal();
				}
			}
			break;

		case eSoulMode.SM_InCoal:
			// This calls the soul's own CanSoulLeaveStation, which also throws a spy off. That
			// method has already switched mode when it returns true, so the branch just returns.
			if ( CanSoulLeaveStation() )
				return;
			if ( Type != Globals.eActorTypes.A_Normal )
			{
				if ( Type != Globals.eActorTypes.A_Normal && Game.ResourceCoal != null)
				{
					if (_highSpeedTime > 0)
					{
						Game.ResourceCoal.IncreaseCapacity(Time.deltaTime * HARVEST_SPEED_COAL_HIGH);
					}
					else
					{
						// Coal yields 1.0 per second, or 2.0 at high speed. Rate 2 uses up a full
						// _live in 10 seconds, or about 3.3 with the remedy.
						Game.ResourceCoal.IncreaseCapacity(Time.deltaTime * HARVEST_SPEED_COAL_LOW);
					}
				}
				int modifier = _speedRemedyTime > 0.0f ? REMEDY_SPEED_COAL * SOUL_REMEDY_SPEED_MODIFIER : REMEDY_SPEED_COAL;
				_live -= Time.deltaTime * modifier;
				if (_live <= 0)
				{
					ChangeToNormal();
				}
			}
			break;
			
		case eSoulMode.SM_InPump:
			if ( _currentStation.CanSoulLeaveStation() )
			{
				SetMode(eSoulMode.SM_Normal);
			}
			else
			if ( Type != Globals.eActorTypes.A_Normal )
			{
				if ( Type != Globals.eActorTypes.A_Normal && Game.ResourceWater != null)
				{
					float harvestSpeed;
					// An A_Pump station gives 1.0. Other pump stations give 1.0 or 1.8 depending
					// on HarvestSpeed(). Each value doubles while _highSpeedTime runs, so 1.8
					// becomes 3.6.
					if ( _currentStation.Type == Globals.eActorTypes.A_Pump )
					{
						harvestSpeed = _highSpeedTime > 0 ? HARVEST_SPEED_PUMP1 * HARVEST_SPEED_MODIFIER : HARVEST_SPEED_PUMP1;
					}
					else if ( _currentStation.HarvestSpeed() == 1 ) {
						harvestSpeed = _highSpeedTime > 0 ? HARVEST_SPEED_PUMP1 * HARVEST_SPEED_MODIFIER : HARVEST_SPEED_PUMP1;
					}
					else {
						harvestSpeed = _highSpeedTime > 0 ? HARVEST_SPEED_PUMP2 * HARVEST_SPEED_MODIFIER : HARVEST_SPEED_PUMP2;							
					}
					Game.ResourceWater.IncreaseCapacity(Time.deltaTime * harvestSpeed);
				}
				int modifier = _speedRemedyTime > 0.0f ? REMEDY_SPEED_WATER * SOUL_REMEDY_SPEED_MODIFIER : REMEDY_SPEED_WATER;
				_live -= Time.deltaTime * modifier;
				if (_live <= 0)
				{
					ChangeToNormal();
				}
			}
			break;


		// A caged soul does no work and keeps its _live. It stays until the station releases it
		// or, for a spy, its timer expires.
		case eSoulMode.SM_InCage:
			if ( CanSoulLeaveStation() )
				return;
			break;
		
		case eSoulMode.SM_Sleep:
			// SetMode set this to 12, so sleep lasts 12 seconds unless the soul is picked up.
			_demageTime -= Time.deltaTime;
			if (_demageTime <= 0.0f)
			{
				RemoveSpellEffect();
				SetMode(eSoulMode.SM_Normal);
			}
			break;
		
		case eSoulMode.SM_AtSpider:
			// With the remedy the countdown runs twice per frame, so the 12 seconds at the spider
			// become 6.
			_demageTime -= Time.deltaTime;
			if ( _speedRemedyTime > 0.0f )
			{
				_demageTime -= Time.deltaTime;
			}
			
			// _live regains 1 per frame, not per second, while it is below NORMAL_LIVE.
			if (_live < NORMAL_LIVE)
			{
				_live++;
			}
			if (_demageTime <= 0.0f)
			{
				SetMode(eSoulMode.SM_Normal);
			}
			break;

		case eSoulMode.SM_DemageUrinate:
			// Fire drains at 5 per second from the kettle found by ChangeToDemageUrinate, until
			// DecreaseFireState returns 0.
			if ( (_currentStation as Kettle).DecreaseFireState(Time.deltaTime * 5.0f) == 0.0 )
			{
				SetMode(eSoulMode.SM_Normal);
			}
			break;

		case eSoulMode.SM_DemageThief:
			// The stolen resource follows the station type, at 10 per second, and both pump types
			// drain water. The soul returns to normal when the resource reports 0.
			switch (_currentStation.Type) 
			{
			case Globals.eActorTypes.A_Coal:
				if ( Game.ResourceCoal.DecreaseCapacity(Time.deltaTime * DEMAGE_SPEED_THIEF) == 0.0f )
				{
					SetMode(eSoulMode.SM_Normal);
				}
				break;
			case Globals.eActorTypes.A_Wood:
				if ( Game.ResourceWood.DecreaseCapacity(Time.deltaTime * DEMAGE_SPEED_THIEF) == 0.0f )
				{
					SetMode(eSoulMode.SM_Normal);
				}
				break;
			case Globals.eActorTypes.A_Pump:
			case Globals.eActorTypes.A_BigPump:
				if ( Game.ResourceWater.DecreaseCapacity(Time.deltaTime * DEMAGE_SPEED_THIEF) == 0.0f )
				{
					SetMode(eSoulMode.SM_Normal);
				}
				break;
			}
			break;

		case eSoulMode.SM_DemageHypnotize:
			if ( _currentStation.DecreaseDevilLife() == 0)
			{
				// TURN OFF SPELL ANIM
				RemoveDemageEffect();
				
				SetMode(eSoulMode.SM_Normal);
			}
			break;
			
		case eSoulMode.SM_DemageBoss:
			// This is set every frame, so the station sees the boss for the whole DEMAGE_TIME_BOSS
			// of 3 seconds.
			_currentStation.IsBossNear = true;

			_demageTime -= Time.deltaTime;			
			if (_demageTime <= 0.0f)
			{
				_currentStation.IsBossNear = false;
				SetMode(eSoulMode.SM_Normal);
			}
			break;
			
		default:
			break;
		}
		
		// Modes whose SetMode branch zeroes Speed stay in place here, while walking souls drift
		// and wrap.
		MoveSoul();
	}
#endregion

	/// <summary>
	/// The previous mode is stored first because ClearStation, called from several branches, reads
	/// _oldMode to undo the effects of the mode being left. The collider is re-enabled for every
	/// mode and disabled again only for SM_Move.
	/// </summary>
	public void SetMode (eSoulMode mode)
	{
		_oldMode = Mode;
		Mode = mode;
		collider2D.enabled = true;
		
		switch (Mode)
		{
		case eSoulMode.SM_InKettle:
		case eSoulMode.SM_InWheel:
			StopOnStation(1);
			break;
			
		case eSoulMode.SM_InPump:
		case eSoulMode.SM_InWood:
		case eSoulMode.SM_InCoal:
			Speed = new Vector3(0f, 0f, 0f);
			_rend.sortingOrder = 0;
			break;
			
		case eSoulMode.SM_InCage:
			StopOnStation(2);
			break;
			
		case eSoulMode.SM_Leave:
			(_currentStation as Kettle).SoulSaved();
			ClearStation();
			Game.AddCoins(10);
			Game.Play(Game.game.SoundSoul_Saved);
			Speed = new Vector3(0f, 60f, 0f);
			_anim.SetInteger("IdAnim", 0);
			// A grey translucent tint and a high sorting order mark the leaving soul; SM_Normal
			// restores full white.
			_rend.color = new Color(0.78f, 0.78f, 0.78f, 0.66f);
			_rend.sortingOrder = 8;
			RemoveSpellEffect();
			Game.SoulsAlmostSaved++;
			break;
			
		case eSoulMode.SM_Move:
			collider2D.enabled = false;
			ClearStation();
			_anim.SetInteger("IdAnim", 8);
			_rend.sortingOrder = 9;
			break;
			
		case eSoulMode.SM_Normal:
			collider2D.enabled = true;
			ClearStation();
			if (Type == Globals.eActorTypes.A_Fat || Type == Globals.eActorTypes.A_Normal)
			{
				// Integer Random.Range gives Fat and Normal souls an x speed of 10..44 and the
				// other types 40..69, with a downward y speed in both cases.
				Speed = new Vector3(Random.Range(10, 45), Random.Range(-20, -40), 0f);
			}
			else
			{
				Speed = new Vector3(Random.Range(40, 70), Random.Range(-40, -70), 0f);
			}
			_anim.SetInteger("IdAnim", 0);
			_rend.sortingOrder = 3;
			_demageTime = 0.0f;
			_rend.color = new Color(1f, 1f, 1f, 1f);
			break;
			
		case eSoulMode.SM_Sleep:
			ClearStation();
			_anim.SetInteger("IdAnim", 9);
			Speed = Vector3.zero;
			// Sleep cancels protection and starts a 12-second countdown, which Update handles.
			_demageTime = 12.0f;
			_noDemageTime = 0.0f;
			NewSleepAnim();
			break;
			
		case eSoulMode.SM_AtSpider:
			ClearStation();
			Speed = new Vector3(0f, 0f, 0f);
			_anim.SetInteger("IdAnim", 0);
			_rend.color = new Color(0.39f, 1f, 0.39f, 1f);
			_rend.sortingOrder = 1;
			// The soul spends 12 seconds at the spider, shortened by the remedy in Update.
			_demageTime = DEMAGE_BY_SPIDER_TIME;
			break;
			
		case eSoulMode.SM_DemageUrinate:
			Game.Play(Game.game.SoundSoulUrinate);
			Speed = new Vector3(0f, 0f, 0f);
			_anim.SetInteger("IdAnim", 4);
			break;
			
		case eSoulMode.SM_DemageThief:
			Speed = new Vector3(0f, 0f, 0f);
			_anim.SetInteger("IdAnim", 4);
			break;
			
		case eSoulMode.SM_DemageHypnotize:
			Speed = new Vector3(0f, 0f, 0f);
			_anim.SetInteger("IdAnim", 4);
			Game.Play(Game.game.SoundSoulHypnotize);
			// The particle sits 45 units above the station's small devil. RemoveDemageEffect
			// destroys it when the damage ends or the station is cleared.
			DemageEffect = (GameObject)Instantiate(Resources.Load("Spell_Hypnotize_Particle"));
			Vector3 devilPosition = _currentStation.DevilSmall.transform.position;
			DemageEffect.transform.position = new Vector3(devilPosition.x, devilPosition.y + 45.0f, 0f);
			break;
			
		case eSoulMode.SM_DemageSpy:
			break;
			
		case eSoulMode.SM_DemageBoss:
			Game.Play(Game.game.SoundSoulBoss_Vrrr);
			Speed = new Vector3(0f, 0f, 0f);
			_currentStation.IsBossNear = true;
			_demageTime = DEMAGE_TIME_BOSS;
			break;
			
		default:
			break;
		}
	}
	
	/// <summary>
	/// Used for kettle, wheel and cage. Pump, wood and coal zero the speed and sorting order but
	/// keep the current animation id.
	/// </summary>
	void StopOnStation (int idAnim)
	{
		Speed = new Vector3(0f, 0f, 0f);
		_rend.sortingOrder = 0;
		_anim.SetInteger("IdAnim", idAnim);
	}
	
	/// <summary>
	/// Undoes NewForkAnim by restarting the soul's and the station's animations at speed 1.
	/// </summary>
	void RestoreDefaultAnimSpeed()
	{
		const float SPEED = 1.0f;
		_anim.ForceStateNormalizedTime(0.0f);
		_anim.speed = SPEED;
		if (_currentStation != null) 
		{
			_currentStation._anim.ForceStateNormalizedTime(0.0f);
			_currentStation._anim.speed = SPEED;
		}
	}
	
	/// <summary>
	/// Returns true after it has already switched to SM_Normal, so callers only stop processing. A
	/// spy is thrown off when its 4-second timer runs out once protection has ended. The timer is
	/// reset after SetMode because SM_Normal zeroes it, and animation 10 overrides the one SetMode
	/// chose.
	/// </summary>
	bool CanSoulLeaveStation ()
	{
		// Station about to stopped
		if ( _currentStation.CanSoulLeaveStation() )
		{
			SetMode (eSoulMode.SM_Normal);
			return true;
		}
		
		// Spy attecked us:
		if ( Type == Globals.eActorTypes.A_Spy && _noDemageTime <= 0.0f)
		{
			_demageTime -= Time.deltaTime;
			if (_demageTime < 0.0f)
			{
				SetMode(eSoulMode.SM_Normal);
				_demageTime = DEMAGE_TIME_SPY;
				_anim.SetInteger("IdAnim", 10);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Crossing the right edge wraps the soul to the left, and falling below the bottom wraps it to
	/// the top.
	/// </summary>
	void MoveSoul ()
	{
		Vector3 curentPosition = transform.position;
		Vector3 newPos = Speed + curentPosition;
		transform.position = Vector3.Lerp(curentPosition, newPos, Time.deltaTime);
		
		if (transform.position.x > Game.SCREEN_RIGHT)
		{
			transform.position = new Vector3(Game.SCREEN_LEFT, transform.position.y, 0);
		}
		if (transform.position.y < Game.SCREEN_BOTTOM)
		{
			transform.position = new Vector3(transform.position.x, Game.SCREEN_TOP, 0);
		}
	}

	/// <summary>
	/// A leaving soul pays a coin per tap unless WasTouchCatched is set, which swallows one tap and
	/// clears itself. In any other mode except the spider, the tap picks the soul up.
	/// </summary>
	public void OnBeginTouch ()
	{
		if (Mode == eSoulMode.SM_AtSpider)
		{
			return;
		}
		
		if (Mode == eSoulMode.SM_Leave)
		{
			if (WasTouchCatched == true)
			{
				WasTouchCatched = false;
			}
			else
			{
				Game.AddCoin();
				Game.Play(Game.game.SoundCoin);
				_anim.SetTrigger("ClickTrigger");
			}
		}
		else
		{
			SetMode(eSoulMode.SM_Move);
		}
	}
	
	/// <summary>
	/// Only a carried soul reacts to a release. The target's tag picks the placement method, and a
	/// null or unknown target returns the soul to walking.
	/// </summary>
	public void OnEndTouch (GameObject go)
	{
		switch (Mode) 
		{
			case eSoulMode.SM_Leave:
				break;
			
			case eSoulMode.SM_Move: 
			{
				if (go == null)
				{
					SetMode(eSoulMode.SM_Normal);
				}
				else
				{
					switch (go.tag) 
					{
					case "Kettle":
						PutToKettle(go.GetComponent<Kettle>());
						break;
					case "Cage":
						PutToCage(go.GetComponent<Station>());
						break;
					case "Coal":
						PutToCoal(go.GetComponent<Station>());
						break;
					case "Pump":
					case "BigPump":
						PutToPump(go.GetComponent<Station>());
						break;
					case "Wheel":
						PutToWheel(go.GetComponent<Station>());
						break;
					case "Wood":
						PutToWood(go.GetComponent<Station>());
						break;
					default:
						SetMode(eSoulMode.SM_Normal);
						break;
					}
				}
				break;
			}
			default:
				break;
		}
	}
	
	public void SetHighSpeedTime (float highSpeedTime)
	{
		_highSpeedTime = highSpeedTime;
	}
	
	/// <summary>
	/// Relies on the enum layout: every damage mode is 140 or above, so any of them is cancelled to
	/// SM_Normal before protection is set.
	/// </summary>
	public void SetNoDemageTime (float noDemageTime)
	{
		// Reset all time and demage consiques
		if ( eSoulMode.SM_DemageSpit <= Mode ) 
		{
			SetMode (eSoulMode.SM_Normal);
		}
		_noDemageTime = noDemageTime;
	}
	
	public void SetSpeedRemedyTime (float speedRemedyTime)
	{
		_speedRemedyTime = speedRemedyTime;
	}

	#region Put to and remove from stations
		#region Generalized methods

	/// <summary>
	/// Clears the station for the soul and drop all the 
	/// Demage Modes
	/// </summary>
	void ClearStation  ()
		{
			// _oldMode has already been updated by SetMode, so only the effects of the mode being
			// left are undone. A thief that was stealing gets 8 seconds of protection.
			if (_currentStation != null)
			{
				_currentStation.RemoveSoul(this);
				
				if (_oldMode == eSoulMode.SM_DemageBoss)
				{
					_currentStation.IsBossNear = false;
				}
				if (_oldMode == eSoulMode.SM_DemageHypnotize)
				{
					// Turn off devil anim
					Monster go = _currentStation.DevilSmall;
					if (go != null)
					{
						go.SetMode(Monster.eMonsterMode.MM_Normal);
					}
					
					RemoveDemageEffect();
				}
				if (_oldMode == eSoulMode.SM_DemageThief)
				{
					_noDemageTime = NO_DEMAGE_TIME;
				}
				
				_currentStation = null;
				PositionOffset = new Vector3(0.0f, 0.0f, 0.0f);
			}
		}
		
		/// <summary>
		/// Placement uses the PositionOffset set before the call. Kettle and pump callers set the
		/// offset afterwards and reposition, because they look up the soul's slot after AddSoul.
		/// </summary>
		bool PutToStation (Station station, eSoulMode newSoulMode)
		{
			// This station does full
			// drop put to place
			if ( !station.CheckCapacity() ) 
			{
				// A full station resets the offset and sends the soul back to walking with the
				// collide sound.
				PositionOffset = new Vector3(0.0f, 0.0f, 0.0f);
				return PutToStationFailed();
			}
			
			_currentStation = station;
			gameObject.transform.position = _currentStation.gameObject.transform.position + PositionOffset;
			
			station.AddSoul(this);
			SetMode(newSoulMode);
			
			return true;
		}

		#endregion
		
		#region Specify Methods
	
	/// <summary>
	/// Kettles accept only A_Normal souls, which have finished their work, and only while
	/// WaterState is nonzero.
	/// </summary>
	bool PutToKettle (Kettle kettle)
			{
				// stay only simple soul
		if ( Type != Globals.eActorTypes.A_Normal )
				  return PutToStationFailed();
				
		if ( kettle.WaterState == 0 )
				  return PutToStationFailed();
					
				if ( ! PutToStation (kettle, eSoulMode.SM_InKettle) )
					return false;
					
				Game.Play(Game.game.SoundAddResourceToWater);	
				
				// An A_Kettle places the soul 70 units above its centre. Other kettles put slot 1
				// on the left and any other slot on the right.
				if ( kettle.Type == Globals.eActorTypes.A_Kettle )
				{
					PositionOffset = new Vector3(0.0f, 70.0f, 0.0f);
				}
				else 
				if ( kettle.GetSoulNumber(this) == 1 )
				{
					PositionOffset = new Vector3(-50.0f, 90.0f, 0.0f);
				}
				else {
					PositionOffset = new Vector3(50.0f, 90.0f, 0.0f);
				}
				
				
				gameObject.transform.position = _currentStation.gameObject.transform.position + PositionOffset;
				return true;
			}
			
			bool PutToPump (Station station)
			{
				// Only Strong and Boss souls pump, the same types counted in Souls4Water. Offsets
				// depend on soul type and, for stations other than A_Pump, on slot: slot 1 goes
				// right and the rest mirror to the left.
				if (Type != Globals.eActorTypes.A_Strong &&
				    Type != Globals.eActorTypes.A_Boss)
		{
			return PutToStationFailed();
				}
				
				if ( ! PutToStation (station, eSoulMode.SM_InPump) )
					return false;
				
				Game.Play(Game.game.SoundPutToStation);
				
				if ( station.Type == Globals.eActorTypes.A_Pump )
				{
					if ( Type == Globals.eActorTypes.A_Strong )
					{
						PositionOffset = new Vector3(66.0f, 50.0f, 0.0f);
					}
					else
					{
						PositionOffset = new Vector3(61.0f, 22.0f, 0.0f);
					}
				}
				else
				if ( station.GetSoulNumber(this) == 1 )
				{
					if ( Type == Globals.eActorTypes.A_Strong )
					{
						PositionOffset = new Vector3(108.0f, 50.0f, 0.0f);
					}
					else 
					{
						PositionOffset = new Vector3(103.0f, 22.0f, 0.0f);
					}
				}
				else {
					if ( Type == Globals.eActorTypes.A_Strong )
					{
						PositionOffset = new Vector3(-108.0f, 50.0f, 0.0f);
					}
					else 
					{
						PositionOffset = new Vector3(-103.0f, 22.0f, 0.0f);
					}
				}
				
				gameObject.transform.position = _currentStation.gameObject.transform.position + PositionOffset;
				return true;
			}
			
			bool PutToWood (Station station)
			{
				// Wood accepts the four types counted in Souls4Wood. The offset is set before
				// placement because it does not depend on the slot.
				if (Type != Globals.eActorTypes.A_Strong && 
				    Type != Globals.eActorTypes.A_Spit &&
				    Type != Globals.eActorTypes.A_Urinate &&
				    Type != Globals.eActorTypes.A_Boss)
		{
			return PutToStationFailed();
				}
				
				PositionOffset = new Vector3(16.0f, 36.0f, 0.0f);
				
				if (Type == Globals.eActorTypes.A_Strong)
				{
					PositionOffset = new Vector3(23.0f, 24.0f, 0.0f);
				}
				
				if ( ! PutToStation (station, eSoulMode.SM_InWood) )
			return PutToStationFailed();
				
				Game.Play(Game.game.SoundPutToStation);
				return true;			
			}
			
			bool PutToCoal (Station station)
			{
				// Coal accepts five types, each with its own offset; Strong keeps the default (31,
				// 25).
				if ( Type != Globals.eActorTypes.A_Strong && 
				     Type != Globals.eActorTypes.A_Hypnotize && 
				     Type != Globals.eActorTypes.A_Thief && 
				     Type != Globals.eActorTypes.A_Spy &&
				     Type != Globals.eActorTypes.A_Boss)
				{
					return PutToStationFailed();
				}
				
				PositionOffset = new Vector3(31.0f, 25.0f, 0.0f);
				
				if (Type == Globals.eActorTypes.A_Thief)
				{
					PositionOffset = new Vector3(24.0f, 34.0f, 0.0f);
				}
				else
				if (Type == Globals.eActorTypes.A_Hypnotize)
				{
					PositionOffset = new Vector3(28.0f, 34.0f, 0.0f);
				}
				else
				if (Type == Globals.eActorTypes.A_Spy)
				{
					PositionOffset = new Vector3(27.0f, 32.0f, 0.0f);
				}
				else
				if (Type == Globals.eActorTypes.A_Boss)
				{
					PositionOffset = new Vector3(31.0f, 36.0f, 0.0f);
				}
				
				if ( ! PutToStation (station, eSoulMode.SM_InCoal) )
					return false;
				
				Game.Play(Game.game.SoundPutToStation);	
				return true;
			}
			
			/// <summary>
			/// Any soul type may be caged.
			/// </summary>
			bool PutToCage (Station station)
			{
				if ( ! PutToStation (station, eSoulMode.SM_InCage) )
			return PutToStationFailed();
				
				Game.Play(Game.game.SoundPutToStation);
				return true;
			}

			bool PutToWheel (Station station)
			{
				// Only Fat, Spit and Urinate souls may work the wheel.
				if (Type != Globals.eActorTypes.A_Fat &&
				    Type != Globals.eActorTypes.A_Spit &&
				    Type != Globals.eActorTypes.A_Urinate)
		{
			return PutToStationFailed();
				}
				
				if ( ! PutToStation (station, eSoulMode.SM_InWheel) )
			return PutToStationFailed();
				
				Game.Play(Game.game.SoundPutToStation);
				return true;			
			}
		
		#endregion
	
	/// <summary>
	/// Shared failure path: it plays the collide sound, returns the soul to walking, and returns
	/// false so callers can pass the result on.
	/// </summary>
	bool PutToStationFailed ()
			{
				Game.Play(Game.game.SoundCollide);
				SetMode(eSoulMode.SM_Normal);
				return false;
			}

	#endregion

#region Change Soul Mode
		#region misc
		void WakeUp ()
		{
			_demageTime = 0.0f;
			RemoveSpellEffect();
		}

		/// <summary>
		/// Decrements the same counters Create incremented for these types, refills _live, and
		/// reports to the station through WorkFinished.
		/// </summary>
		void ChangeToNormal ()
		{
			if (Type == Globals.eActorTypes.A_Strong ||
			    Type == Globals.eActorTypes.A_Spit ||
			    Type == Globals.eActorTypes.A_Urinate || 
			    Type == Globals.eActorTypes.A_Boss)
			{
				Level.Souls4Wood--;
			}
			if ( Type == Globals.eActorTypes.A_Strong || 
			    Type == Globals.eActorTypes.A_Boss)
			{
				Level.Souls4Water--;
			}

			_live = NORMAL_LIVE;
			// After finishing its work, a soul of any type becomes A_Normal. Station branches
			// in Update stop draining it, and it becomes eligible for kettles.
			Type = Globals.eActorTypes.A_Normal;
			_anim.SetInteger("Type", (int)Type);
			_anim.SetTrigger("TypeTrigger");
			_anim.SetInteger("IdAnim", 0);
			if (_currentStation != null)
			{
				_currentStation.WorkFinished(this);
			}
		}

		#endregion
		
		#region Soul Demage
			/// <summary>
			/// Called every frame in SM_Normal. Once the countdown is at or below zero, each frame
			/// has a 1-in-50 chance, since Random.Range(0, 50) yields 0..49, to spawn a spit and
			/// restart the countdown at 15 seconds.
			/// </summary>
			void Check_Spit ()
			{
				_demageTime -= Time.deltaTime;
				if (_demageTime <= 0.0f)
				{
					if (UnityEngine.Random.Range(0, 50) == 25)
					{
						_demageTime = DEMAGE_SPEED_SPIT;
						
						Game.Play(Game.game.SoundSoulSpit);

						GameObject go = (GameObject)Instantiate (Resources.Load("Soul_Spit_Spit"));
						go.transform.position = gameObject.transform.position;
					}
				}
			}
			
			void ChangeToDemageUrinate ()
			{
				// The first kettle within 80 units horizontally and 50 vertically becomes
				// _currentStation, even when its fire is out, and the search ends there either
				// way.
				GameObject[] kettles = GameObject.FindGameObjectsWithTag("Kettle");
				foreach (GameObject go in kettles)
				{
					if (Mathf.Abs(transform.position.x - go.transform.position.x) < 80.0f)
					{
						if (Mathf.Abs(transform.position.y - go.transform.position.y) < 50.0f)
						{
							_currentStation = go.GetComponent<Kettle>();
							if ((_currentStation as Kettle).FireState > 0.0)
							{
								SetMode(eSoulMode.SM_DemageUrinate);
							}
							return;
						}
					}
				}
			}
			
			void ChangeToDemageHypnotize ()
			{
				// Scans every GameObject each frame and keeps only station tags. The first station
				// inside a 100-unit box becomes _currentStation, and damage starts only when it
				// has no safe time and a small devil present.
				GameObject[] stations = (GameObject[])FindObjectsOfType (typeof(GameObject));
				foreach (GameObject go in stations)
				{
					string s = go.tag;
					if ( s != "Kettle" && s != "Wheel" && s != "Coal" && s != "Pump" && s != "Wood") continue;
					
					if (Mathf.Abs(transform.position.x - go.transform.position.x) < 100.0f) 
				{ 
						if (Mathf.Abs(transform.position.y - go.transform.position.y) < 100.0f) 
						{
							_currentStation = go.GetComponent<Station>();
							if (_currentStation.SafeTime == 0.0f &&
							    _currentStation.DevilSmall != null)
							{
								SetMode(eSoulMode.SM_DemageHypnotize);
							}
							return;
						}
					}
				}
			}
			
			// Thief steals from Coal, Wood and Water
			void ChangeToDemageThief ()
			{
				// Same search over coal, wood and pump tags. Stealing starts only when the
				// matching resource exists and holds more than zero.
				GameObject[] stations = (GameObject[])FindObjectsOfType (typeof(GameObject));
				foreach (GameObject go in stations)
				{
					string s = go.tag;
					if ( s != "Coal" && s != "Wood" && s != "Pump") continue;
					
					if (Mathf.Abs(transform.position.x - go.transform.position.x) < 100.0f) 
					{ 
						if (Mathf.Abs(transform.position.y - go.transform.position.y) < 100.0f) 
						{
							_currentStation = go.GetComponent<Station>();
							if (_currentStation.SafeTime == 0.0f)
							{
								if ((go.tag == "Coal" && 
								    Game.ResourceCoal  != null && 
								    Game.ResourceCoal.Capacity > 0) ||
							    (go.tag == "Wood" && 
								    Game.ResourceWood  != null && 
								    Game.ResourceWood.Capacity > 0) ||
							    (go.tag == "Pump" && 
								    Game.ResourceWater != null && 
								    Game.ResourceWater.Capacity > 0) )
								{
									SetMode(eSoulMode.SM_DemageThief);
								}
							}
							return;
						}
					}
				}
			}
			
			void ChangeToDemageBoss ()
			{
				// Checks every station tag, including cage, and starts only on a working station
				// without safe time.
				GameObject[] stations = (GameObject[])FindObjectsOfType (typeof(GameObject));
				foreach (GameObject go in stations)
				{
					string s = go.tag;
					if ( s != "Kettle" && 
					    s != "Wheel" && 
					    s != "Coal" && 
					    s != "Pump" && 
					    s != "Wood" &&
					    s != "Cage") continue;
					
					if (Mathf.Abs(transform.position.x - go.transform.position.x) < 100.0f) 
					{ 
						if (Mathf.Abs(transform.position.y - go.transform.position.y) < 100.0f) 
						{
							_currentStation = go.GetComponent<Station>();
							if (_currentStation.SafeTime == 0.0f && 
							    _currentStation.IsWorking)
							{
								SetMode(eSoulMode.SM_DemageBoss);
							}
							return;
						}
					}
				}
			}
		#endregion
		
		#region Spell effects
		/// <summary>
		/// Spell icons are children of the soul, so they move with it, and each new icon replaces
		/// the previous SpellEffect.
		/// </summary>
		public void NewHeavenLightAnim ()
		{
			RemoveSpellEffect();
			GameObject icon = (GameObject)Instantiate(Resources.Load("Spell_HeavenLight_ico"));
			icon.transform.parent = gameObject.transform;
			// The icon sits 20 units above the top of the box collider; a collider 60 tall puts it
			// at y 50.
			icon.transform.localPosition = new Vector3(0.0f, ((BoxCollider2D)collider2D).size.y / 2.0f + 20.0f, 0.0f);
			SpellEffect = icon;
		}
		
		public void NewSleepAnim ()
		{
			RemoveSpellEffect();
			GameObject icon = (GameObject)Instantiate(Resources.Load("Spell_Sleep_ico"));
			icon.transform.parent = gameObject.transform;
			icon.transform.localPosition = new Vector3(0.0f, ((BoxCollider2D)collider2D).size.y / 2.0f + 20.0f, 0.0f);
			SpellEffect = icon;
		}
		
		internal void NewBububuAnim ()
		{
			RemoveSpellEffect();
			GameObject icon = (GameObject)Instantiate(Resources.Load("Spell_Bububu_ico"));
			icon.transform.parent = gameObject.transform;
			icon.transform.localPosition = new Vector3(0.0f, ((BoxCollider2D)collider2D).size.y / 2.0f + 20.0f, 0.0f);
			SpellEffect = icon;
		}
		
		/// <summary>
		/// On a station, Fork also doubles the soul's and the station's animation speed.
		/// RestoreDefaultAnimSpeed sets it back when _highSpeedTime ends.
		/// </summary>
		public void NewForkAnim ()
		{
			RemoveSpellEffect();
			GameObject icon = (GameObject)Instantiate(Resources.Load("Spell_Fork_ico"));
			icon.transform.parent = gameObject.transform;
			icon.transform.localPosition = new Vector3(0.0f, ((BoxCollider2D)collider2D).size.y / 2.0f + 20.0f, 0.0f);
			SpellEffect = icon;
			
			if (_currentStation != null)
			{
				const float SPEED = 2.0f;
				_anim.ForceStateNormalizedTime(0.0f);
				_anim.speed = SPEED;
				_currentStation._anim.ForceStateNormalizedTime(0.0f);
				_currentStation._anim.speed = SPEED;
			}
		}
		#endregion
		
		void RemoveSpellEffect ()
		{
			if (SpellEffect != null)
			{
				Destroy(SpellEffect);
				SpellEffect = null;
			}
		}
		
		void RemoveDemageEffect ()
		{
			if (DemageEffect != null)
			{
				Destroy (DemageEffect);
				DemageEffect = null;
			}
		}
#endregion
	
	/// <summary>
	/// Returns 2 while high speed runs, matching the animation speed NewForkAnim sets.
	/// </summary>
	public float GetAnimSpeed ()
	{
		if (_highSpeedTime > 0.0f)
		{
			return 2.0f;
		}
		return 1.0f;
	}
	
	/// <summary>
	/// SetNoDemageTime compares modes with &gt;= SM_DemageSpit, so damage modes must stay at 140 or
	/// above and all other modes below it.
	/// </summary>
	public enum eSoulMode
	{
		// Just walking
		SM_Normal = 0,
		
		// Soul on station
		SM_InKettle   = 1,
		SM_InPump     = 2,
		SM_InWood     = 3,
		SM_InCoal     = 4,
		SM_InCage     = 5,
		SM_InWheel    = 6,
		
		// Actor who move soul
		SM_Move = 10,
		// Soul has been filled jar
		SM_Leave = 11,
		// Sleep spell
		SM_Sleep = 12,
		
		// SubStates , but don't demage to players
		SM_AtSpider = 20,
		
		// Demage Souls
		SM_DemageSpit = 140,		
		SM_DemageUrinate = 150,		
		SM_DemageHypnotize = 160,		
		SM_DemageThief = 170,
		SM_DemageSpy = 180,
		SM_DemageBoss = 190
	}
}
