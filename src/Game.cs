/*
 * Runs one level. Start resets the static score and resource state, picks the background music and
 * stretches the camera projection. Each frame then refreshes the coin and souls-to-born texts,
 * routes touches and mouse clicks to tagged objects, and checks whether the level is won or lost.
 * Other classes share the static fields and reach the sound clips and Play through the static game
 * instance. Until LoadLevel runs, SoulsToSave stays 0, so IsLevelEnd cannot fire, and SoulsToBorn
 * stays 1, so IsLevelLost cannot fire.
 */
using UnityEngine;
using Holoville.HOTween;

public class Game : MonoBehaviour
{
	public const float SCREEN_WIDTH = 640 * 2;
	public const float SCREEN_HEIGHT = 480 + 186 * 2;
	public const float SCREEN_TOP = 240 + 186;
	public const float SCREEN_BOTTOM = -240 - 186;
	public const float SCREEN_LEFT = -640;
	public const float SCREEN_RIGHT = 640;

	public static string VERSION = "1.0";
    public static int LevelSet = 1;
	public static int LevelNo = 6;
	public static int SoulsSaved = 0;
	public static int SoulsAlmostSaved = 0;
	public static int SoulsToBorn = 0;
	public static int Coin = 0;
	/// <summary>
	/// Counts coin clicks toward the next money pot. Start does not reset it, so the count carries
	/// over from one level to the next.
	/// </summary>
	private static int _CoinClicks = 0;
	
	private TextMesh _scoreText;
	private static Animator _animCoin;
	private Tweener _btnReplayTweener;

	public static Resource ResourceCoal = null;
	public static Resource ResourceWood = null;
	public static Resource ResourceWater = null;


	public static int LevelEnd_Coal;
	public static int LevelEnd_Wood;
	public static int LevelEnd_Water;

	public static Game game;
	public static float StartTime;

	public AudioClip SoundWinGame;
	public AudioClip SoundLostGame;
	public AudioClip SoundCollide;
	public AudioClip SoundClick;
	public AudioClip[] SoundPutToStation;
	public AudioClip SoundAddResourceToWater;
	public AudioClip SoundAddResourceToFire;

	public AudioClip SoundCoin;
	public AudioClip SoundCoins;
	public AudioClip SoundSoul_Born;
	public AudioClip SoundSoul_Saved;

	public AudioClip SoundSoulBoss_Vrrr;
	public AudioClip SoundSoulHypnotize;
	public AudioClip SoundSoulUrinate;
	public AudioClip SoundSoulSpit;

	public AudioClip SoundMonster_SpiderBite;
	public AudioClip SoundMonster_KillBug;
	public AudioClip SoundMonster_BugEat;
	public AudioClip SoundMonsterLaugh;

	public AudioClip SoundSpell_Fork;
	public AudioClip SoundSpell_HeavenLight;
	public AudioClip SoundSpell_Fire;
	public AudioClip SoundSpell_CallDevil;
	public AudioClip SoundSpell_Sleep;
	public AudioClip SoundSpell_BigCry;

	public AudioClip SoundEffect_Clong;
	public AudioClip SoundEffect_Fart;

	private int SoulsToSave = 0;
  	private TextMesh _soulsToBornText;

	/// <summary>
	/// These hold the object that took the last mouse-down. The mouse-up branch serves the first
	/// non-null one in field order (soul, resource, spell, trader) and clears only that one.
	/// </summary>
	private Soul _activeSoul = null;
	private Resource _activeResource = null;
	private Spell _activeSpell = null;
	private MonsterTrader _activeMonsterTrader = null;
	void Start()
	{
		GameObject goADS = GameObject.Find("Advertisement");
		Advertisement advs = goADS != null ? goADS.GetComponent<Advertisement>() : null;
		if(advs != null)
			StartCoroutine(advs.HideBigBannerAndShowSmallEverySecond());

		Pause(false);
		SoulsSaved = 0;
		SoulsAlmostSaved = 0;
		SoulsToSave = 0;
		_btnReplayTweener = null;
		
		ResourceCoal = null;
		ResourceWood = null;
		ResourceWater = null;
		Coin = 0;
		// Kettle counters are static and must be zeroed before Kettle.Create runs, or counts from
		// the previous level would leak into IsLevelLost.
		Spell.Init();
		Kettle.Init();

		HOTween.Init(false, true, true);

		GameObject go = GameObject.Find("CoinScore_Text");
		_scoreText = go.GetComponent<TextMesh>();

		go = GameObject.Find("CoinScore");
		_animCoin = go.GetComponent<Animator>();

		go = GameObject.Find("SoulsToBorn_Text");
		_soulsToBornText = go.GetComponent<TextMesh>();

		AudioClip ac;
		// Music rotates with the level number: level 6 gives 6 % 3 = 0 and plays InGame, 7 plays
		// InGame2, and 8 plays InGame1.
		if (LevelNo % 3 == 0)
		{
		    ac = (AudioClip)Instantiate(Resources.Load("Audio/InGame"));
		}
		else if (LevelNo % 3 == 1)
		{
			ac = (AudioClip)Instantiate(Resources.Load("Audio/InGame2"));
		}
		else
		{
			ac = (AudioClip)Instantiate(Resources.Load("Audio/InGame1"));
		}
		
		Camera.main.audio.clip = ac;
		Camera.main.audio.mute = !Config.Cfg.MusicOn;
		if (Config.Cfg.MusicOn)
		{
			Camera.main.audio.Play();
		}
		
		game = this;
	
		float designAspectRatio = 1.5023475f;
		float currentAspectRatio = (float)Screen.width / Screen.height;
		// Scales projection x by the current aspect over the fixed design aspect, e.g. a 1920×1080
		// screen (1.778) gives about 1.18, so content is drawn wider.
		Camera.main.projectionMatrix = Matrix4x4.Scale(new Vector3(currentAspectRatio / designAspectRatio, 1, 1)) * Camera.main.projectionMatrix;

		GameObject debugText = GameObject.Find("DebugText");
		if (debugText != null)
		{
			TextMesh tmesh = debugText.GetComponent<TextMesh>();
			
			tmesh.text = string.Format("Set:{0} Lvl:{1}", LevelSet, LevelNo);
		}
		
		SoulsToBorn = 1;

		Tutorial.Load();
	}

	void Update()
	{
		_scoreText.text = Coin.ToString();
		_soulsToBornText.text = SoulsToBorn.ToString();

		// Touches only collect coins: a soul struck while in SM_Leave mode is marked as caught and
		// pays one coin. Every soul under the touch point counts, so overlapping leaving souls
		// each pay.
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; ++i) 
			{
				Touch t = Input.GetTouch(i);
				RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(t.position), Vector2.zero);
				
				if (t.phase == TouchPhase.Began && hits.Length > 0)
				{
					foreach (RaycastHit2D hit in hits)
					{
						GameObject go = hit.collider.gameObject;
						
						switch (go.tag)
						{
						case "Soul":
							Soul s = go.GetComponent<Soul>();
							if (t.phase == TouchPhase.Began && s.Mode == Soul.eSoulMode.SM_Leave)
							{
								s.WasTouchCatched = true;
								AddCoin();
								Game.Play(Game.game.SoundCoin);
								s._anim.SetTrigger("ClickTrigger");
							}
							break;
						}
					}
				}
			}
		}

		// Mouse-down makes two passes over the hits. First every Monster and PotWithMoney under
		// the cursor is notified, then the first Soul, resource, Spell or trader becomes the
		// active object for a drag.
		if (Input.GetButtonDown("Fire1"))
		{
			RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if (hits.Length > 0)
			{
				foreach (RaycastHit2D hit in hits)
				{
					GameObject go = hit.collider.gameObject;

					switch (go.tag)
					{
						case "Monster":
							Monster m = go.GetComponent<Monster>();
							m.OnBeginTouch();
							break;
						case "PotWithMoney":
							PotWithMoney p = go.GetComponent<PotWithMoney>();
							p.OnBeginTouch();
							break;
					}
				}
	
				foreach (RaycastHit2D hit in hits)
				{
					GameObject go = hit.collider.gameObject;
					
					switch (go.tag)
					{
					case "Soul":
						_activeSoul = go.GetComponent<Soul>();
						_activeSoul.OnBeginTouch();
						// Returning here ends Update for the frame, so the win and loss checks
						// below wait until the next frame.
						return;
					case "ResourceWater":
					case "ResourceWood":
					case "ResourceCoal":
						_activeResource = go.GetComponent<Resource>();
						_activeResource.OnBeginTouch();
						return;
					case "Spell":
						_activeSpell = go.GetComponent<Spell>();
						_activeSpell.OnBeginTouch();
						return;
					case "Monster_Trader":
						_activeMonsterTrader = go.GetComponent<MonsterTrader>();
						_activeMonsterTrader.OnBeginTouch();
						return;
					}
				}
			}
		}
		
		if (Input.GetButtonUp("Fire1"))
		{
			if (_activeSoul != null)
			{
				RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
				GameObject endTouchedObject = null;
				if (hits.Length > 0)
				{
					// The drop target is the first hit that is not a Soul. If every hit is a Soul,
					// the last one is passed, and with no hits OnEndTouch gets null.
					foreach (RaycastHit2D hit in hits)
					{
						endTouchedObject = hit.collider.gameObject;
						if (endTouchedObject.tag == "Soul")
						{
							continue;
						}
						break;
					}
				}
				
				_activeSoul.OnEndTouch(endTouchedObject);
				_activeSoul = null;
			}
			else if (_activeResource != null)
			{
				RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
				GameObject endTouchedObject = null;
				if (hits.Length > 0)
				{
					// The scan stops at the first Kettle or Monster_Trader. If neither is hit, the
					// last object hit is passed whatever its tag, or null when there are no hits.
					foreach (RaycastHit2D hit in hits)
					{
						endTouchedObject = hit.collider.gameObject;
						if (endTouchedObject.tag == "Kettle" || endTouchedObject.tag == "Monster_Trader")
						{
							break;
						}
						continue;
					}
				}
				_activeResource.OnEndTouch(endTouchedObject);
				_activeResource = null;
			}
			else if (_activeSpell != null)
			{
				RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
				_activeSpell.OnEndTouch(hits);
				_activeSpell = null;
			}
			else if (_activeMonsterTrader != null)
			{
				RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
				_activeMonsterTrader.OnEndTouch(hits);
				_activeMonsterTrader = null;
			}
		}
		
		if (IsLevelEnd())
		{
			// Resource capacities are copied into the static LevelEnd fields before the scene
			// switch, because statics survive into scLevelEnd while this scene's objects do not.
			Config.SaveStatInfo(true);
			LevelEnd_Water = (int)((ResourceWater != null) ? ResourceWater.Capacity : 0);
			LevelEnd_Wood = (int)((ResourceWood != null) ? ResourceWood.Capacity : 0);
			LevelEnd_Coal = (int)((ResourceCoal != null) ? ResourceCoal.Capacity : 0);
			
			Application.LoadLevel("scLevelEnd");
		}
		else if (IsLevelLost())
		{
			// The tweener doubles as a once-only flag, so the lose sound and the endless yoyo
			// pulse of btnReplay up to 1.3 scale start only on the first lost frame.
			if (_btnReplayTweener == null)
			{
				Game.Play(Game.game.SoundLostGame);
				GameObject btnReplay = GameObject.Find("btnReplay");
				_btnReplayTweener = HOTween.To(btnReplay.transform, 0.3f,
				                               new TweenParms().Prop("localScale", new Vector3(1.3f, 1.3f)).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseOutSine));
			}
		}
	}

	/// <summary>
	/// Adds one coin, and every 16th call spawns a money pot: _CoinClicks reaches 16, exceeds 15,
	/// resets to 0, and a PotWithMoney appears at a random point between -300 and 300 on each axis.
	/// </summary>
	public static void AddCoin()
	{
		Coin ++;
		_CoinClicks ++;
		if (_CoinClicks > 15)
		{
			_CoinClicks = 0;
			
			GameObject go = (GameObject)Instantiate(Resources.Load("PotWithMoney"));
			go.transform.position = new Vector3(UnityEngine.Random.Range(-300, 300), UnityEngine.Random.Range(-300, 300));
			Game.Play(Game.game.SoundEffect_Clong);
		}
		
		_animCoin.SetTrigger("RotationTrigger");
	}

	public static void AddCoins(int counts)
	{
		Coin += counts;
		_animCoin.SetTrigger("RotationTrigger");
	}

	/// <summary>
	/// Pausing works through the global Time.timeScale, so everything driven by scaled time, such
	/// as the kettle fire burning down, stops.
	/// </summary>
	public static void Pause(bool isPaused)
	{
		if (isPaused)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}
	
	/// <summary>
	/// Starts the timer from the current scene time, loads the actors, and sets both the win target
	/// and the souls still to be born to the level's soul count before turning off the Tutorial
	/// component.
	/// </summary>
	public void LoadLevel()
	{
		StartTime = Time.timeSinceLevelLoad;
		Level.Load();
		SoulsToSave = Level.SoulsToSave;
		SoulsToBorn = SoulsToSave;

		Tutorial tut = this.gameObject.GetComponent<Tutorial>();

		tut.enabled = false;
	}

	/// <summary>
	/// The SoulsToSave &gt; 0 guard keeps an unloaded level, where 0 == 0, from counting as won.
	/// </summary>
	private bool IsLevelEnd()
	{
		if (SoulsToSave == SoulsSaved && SoulsToSave > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Lost only when nothing can move the game on: no souls left to be born, no GG spells, not all
	/// souls almost saved, no trader and no working kettle. Past that point a kettle with water has
	/// no fire, and it still saves the level if wood capacity is at least 10 or the level has wood
	/// souls, wood stations and a wood resource. A fire-only kettle needs water the same way.
	/// Example: one water-only kettle with wood capacity 12 returns false. Also writes
	/// LevelEnd_Water and LevelEnd_Wood.
	/// </summary>
	private bool IsLevelLost()
	{
		if (SoulsToBorn > 0)
		{
			return false;
		}
		if (Spell.TotalGGSpells > 0)
		{
			return false;
		}

		LevelEnd_Water = (int)((ResourceWater != null) ? ResourceWater.Capacity : 0);
		LevelEnd_Wood = (int)((ResourceWood != null) ? ResourceWood.Capacity : 0);

		if (SoulsToSave == SoulsAlmostSaved)
		{
			return false;
		}
		if (Level.IsTrader)
		{
			return false;
		}
		if (Kettle.TotalWorkingKettles > 0)
		{
			return false;
		}
		if (Kettle.TotalWaterKettles > 0)
		{
			if (LevelEnd_Wood >= 10)
			{
				return false;
			}
			if (Level.Souls4Wood > 0 && Level.Stations4Wood > 0 && ResourceWood != null)
			{
				return false;
			}
		}
		if (Kettle.TotalFireKettles > 0)
		{
			if (LevelEnd_Water >= 10)
			{
				return false;
			}
			if (Level.Souls4Water > 0 && Level.Stations4Water > 0 && ResourceWater != null)
			{
				return false;
			}
		}
		
		return true;
	}

	public static void Play(AudioClip clip)
	{
		if (Config.Cfg.SoundOn)
		{
			AudioSource.PlayClipAtPoint(clip, new Vector3(0, 0, 0));
		}
	}

	public static void Play(AudioClip[] clipList)
	{
		if (!Config.Cfg.SoundOn)
		{
			return;
		}
		int index = UnityEngine.Random.Range(0, clipList.Length);
		AudioSource.PlayClipAtPoint(clipList[index], new Vector3(0, 0, 0));
	}
}
