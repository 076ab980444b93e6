/*
 * A monster that, after its delay, appears with fire, a sound and a spinning small coin, then
 * plays a random idle animation every ten seconds. A touch within _activeTime seconds of appearing
 * destroys it and awards 25 coins. A later touch hides it and clears IsBorn with a new delay ten
 * seconds ahead, so Update replays the whole appearance and restarts the window.
 */
using UnityEngine;

public class MonsterBangladeso : Monster
{
    float _StartTime;
    GameObject _goCoinSmall_Rotation;

    private void Start()
    {
        _anim = gameObject.GetComponent<Animator>();
    }

    public override void SetMode(eMonsterMode mode)
    {
        _mode = mode;

        switch (_mode)
        {
            case eMonsterMode.MM_InStation:
                Speed = new Vector3(0f, 0f, 0f);
                break;

            case eMonsterMode.MM_Normal:
                break;
        }
    }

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

                Game.Play(Game.game.SoundAddResourceToFire);

                GameObject go = (GameObject)Instantiate(Resources.Load("Fire_Small"));
                go.transform.position = transform.position;

                _goCoinSmall_Rotation = (GameObject)Instantiate(Resources.Load("CoinSmall_Rotation"));
                _goCoinSmall_Rotation.transform.position = transform.position;
                // Reset on every appearance, so each rebirth after a late touch opens a fresh
                // touch window.
                _StartTime = 0f;
            }
            return;
        }

        _StartTime += Time.deltaTime; 
        // Once the window has passed, the spinning coin is removed, but the monster stays until
        // touched.
        if( _StartTime >= _activeTime)
        {
            if (_goCoinSmall_Rotation != null)
            {
                Destroy(_goCoinSmall_Rotation);
                _goCoinSmall_Rotation = null;
            }
        }
        switch (_mode)
        {
            case eMonsterMode.MM_Normal:
                _demageTime -= Time.deltaTime;
                if (_demageTime <= 0f)
                {
                    // Init left _demageTime at DEMAGE_TIME, so the first idle change comes 3
                    // seconds after birth and each later one after 3 + 7 = 10 seconds. IdAnim
                    // takes 0, 1 or 2.
                    _demageTime = DEMAGE_TIME + 7f;
                    int rnd = Random.Range(0, 3);
                    _anim.SetFloat("IdAnim", rnd);
                } 
                break;

        }
      
    }

    public override void OnBeginTouch()
    {
        if (_StartTime < _activeTime)
        {
            // Destroy takes effect at the end of the frame, so the effects below can still read
            // transform.position.
            Destroy(gameObject);

            Game.Play(Game.game.SoundCoins);
            if (_goCoinSmall_Rotation != null)
            {
                Destroy(_goCoinSmall_Rotation);
                _goCoinSmall_Rotation = null;
            }

            GameObject go = (GameObject)Instantiate(Resources.Load("Coin_Rotation"));
            go.transform.position = transform.position;

            go = (GameObject)Instantiate(Resources.Load("FlyingCoins"));
            go.transform.position = transform.position;

            Game.AddCoins(25);
        }
        else
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("Smoke_Small"));
            go.transform.position = transform.position;

            Game.Play(Game.game.SoundMonsterLaugh);

            _delay = Time.timeSinceLevelLoad + 10;
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
            if (collider2D != null)
            {
                collider2D.enabled = false;
            }
            IsBorn = false;
        }
    }
}
