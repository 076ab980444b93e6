/*
 * Base for the level's monsters. Create builds one from an XML node, hides its sprite and
 * collider, and stores a start delay, a life and an active time taken from the node. Update
 * reveals the monster once Time.timeSinceLevelLoad passes _delay, sets IsBorn and enters MM_Normal
 * through SetMode. Subclasses override SetMode to pick speed and animation per mode. Subclasses
 * share _mode, _demageTime and _live and reuse them as their own state and timers.
 */
using UnityEngine;
using System.Xml;

public class Monster : Actor
{
    /// <summary>
    /// The shown code only compares these values for equality. The base SetMode has no case for
    /// MM_Demage or MM_Demage_Killed, so those modes only record the mode.
    /// </summary>
    public enum eMonsterMode
    {
        MM_Normal = 0,
        MM_InStation = 10,
        MM_UnderControl = 20,
        MM_Demage = 150,
        MM_Demage_Active = 151,
        MM_Demage_Killed = 98,
    }

    protected const int DEMAGE_TIME = 3; // in seconds

    public Vector3 Speed;
    public bool IsBorn = false;
    public Soul CurrentSoul;
    public Station CurrentStation;
	private const int NORMAL_LIVE = 4;

    /// <summary>
    /// Level time in seconds after which Update reveals the monster, compared against
    /// Time.timeSinceLevelLoad.
    /// </summary>
    protected float _delay;
	protected float _live;
    protected float _demageTime;
    protected float _activeTime;
    protected eMonsterMode _mode;
   
    private void Start()
    {
        _anim = gameObject.GetComponent<Animator>();
        _anim.SetFloat("fAnim", Random.Range(1, 5));
    }

    public static void Create(XmlNode node)
    {
        // Style and Position are read right after ParseXML, so this call must come first for the
        // prefab and spawn point to match the node.
        ParseXML(node);
        GameObject go = (GameObject)Instantiate(Resources.Load(Style));
        Monster monster = go.GetComponent<Monster>();
        // Init runs before the parameter assignments below, so the node's Live value replaces
        // NORMAL_LIVE rather than the reverse.
        monster.Init();
        monster.collider2D.enabled = false;
        monster.GetComponent<SpriteRenderer>().enabled = false;
        go.transform.position = Position;
        // Delay and Live are divided by 30 and Active by 10. Because _delay is compared with
        // seconds since level load, a Delay of 30 means one second after Game.StartTime.
        monster._delay = GetParamInt(node, "Delay", 100) / 30 + Game.StartTime;
        monster._live = GetParamInt(node, "Live", 100000) / 30;
        monster._activeTime = GetParamInt(node, "Active", 10) / 10;
    }

    public void Init()
    {
		_live = NORMAL_LIVE;
        _demageTime = DEMAGE_TIME;
        _mode = eMonsterMode.MM_Normal;
    }

    public virtual void OnBeginTouch()
    {}

    public virtual void OnEndTouch(RaycastHit2D[] hits)
    { }
    
    public void ChangeAnim()
    {
        if (_mode == eMonsterMode.MM_Normal)
        {
            int animIndex = Random.Range(1, 5);
            // The int overload excludes its upper bound, so rnd runs from 1 to 149. Animation 6,
            // with its sound and smoke, plays on about one call in 149.
            int rnd = Random.Range(1, 150);
            if (rnd == 66)
            {
                animIndex = 6;
                Game.Play(Game.game.SoundEffect_Fart);

                GameObject go = (GameObject)Instantiate(Resources.Load("Smoke_Small"));
                go.transform.position = transform.position;
            }
            _anim.SetFloat("fAnim", animIndex);
            _anim.Play("treeDevilSmall", 0, 0f);
        }
        else
        {
            _anim.SetFloat("fAnim", 1);
            _anim.Play("treeDevilSmall", 0, 0f);
        }
    }
	
	public virtual void SetMode(eMonsterMode mode)
	{
        _mode = mode;

        switch (_mode)
        {
            case eMonsterMode.MM_InStation:
                Speed = new Vector3(0f, 0f, 0f);
                break;

            case eMonsterMode.MM_Demage_Active:
                _demageTime = DEMAGE_TIME;
                break;

            case eMonsterMode.MM_Normal:
                switch (Type)
                {
                    case Globals.eActorTypes.A_Spider:
                        if (Speed.y == 0)
                        {
                            Speed = new Vector3(0, Random.Range(-20, -45), 0f);
                        }
                        break;

                    case Globals.eActorTypes.A_DevilSmall:
                    case Globals.eActorTypes.A_Devil:
                        Speed = new Vector3(0f, 0f, 0f);
                        _anim.SetFloat("fAnim", Random.Range(1, 5));
                        break;

                    default:
                        Speed = new Vector3(Random.Range(10, 45), Random.Range(-10, -45), 0f);
                        break;
                }
                break;

            case eMonsterMode.MM_UnderControl:
                Speed = new Vector3(0f, 0f, 0f);
                _anim.SetFloat("fAnim", 1);
                break;
        }

    }

    // Update is called once per frame
    void Update()
	{
        if (!IsBorn)
        {
            if (Time.timeSinceLevelLoad > _delay)
            {
                gameObject.GetComponent<SpriteRenderer>().enabled = true;
                if (collider2D != null)
                {
                    collider2D.enabled = true;
                }
                IsBorn = true;
                SetMode(eMonsterMode.MM_Normal);
            }
            return;
        }
	}

    protected virtual void MoveMonster()
    {
    }
	
	
	public float DecreaseLife()
	{
		_live -= Time.deltaTime;
		if (_live <= 0f) 
		{
			GetComponent<Renderer>().enabled = false;
			_live = 0f;
 
			GameObject go = (GameObject)Instantiate(Resources.Load("SpellEffect_Blast"));
			go.transform.position = transform.position;
		}
		return _live;
	}
	
}
