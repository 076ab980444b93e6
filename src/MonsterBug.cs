/*
 * A bug that unburies after its delay and waits in MM_InStation until the unbury animation's
 * finish handler switches it to MM_Normal. It then crawls in a random direction, wrapping around
 * the screen edges. Each frame in MM_Normal it scans for objects tagged Kettle. On overlap it
 * attaches to that kettle, marks it damaged and lowers its water state by one every DEMAGE_TIME
 * seconds while water remains. A touch kills it unless it is attached, and the death animation's
 * finish handler destroys the object.
 */
using UnityEngine;

public class MonsterBug : Monster
{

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

            case eMonsterMode.MM_Demage_Active:

                Game.Play(Game.game.SoundMonster_BugEat);

                _demageTime = DEMAGE_TIME;
                Speed = new Vector3(0f, 0f, 0f);
                _anim.SetTrigger("DemageTrigger");
                ((Kettle)CurrentStation).SetToDemaged();
                break;
            case eMonsterMode.MM_Normal:
                    SetMoveSpeedAndDirection();
                break;

            case eMonsterMode.MM_Demage_Killed:

                Game.Play(Game.game.SoundMonster_KillBug);

                _anim.SetTrigger("DeathTrigger");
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
                _anim.Play("animMonsterBug_Unbury");
                SetMode(eMonsterMode.MM_InStation);
            }
            return;
        }

        switch (_mode)
        {
            case eMonsterMode.MM_Normal:
                CheckCollision_Bug();
                MoveMonster();
                break;

            case eMonsterMode.MM_Demage_Active:
                // The drain timer only runs while the kettle has water; at zero the bug stays
                // attached and idle. For example, after 3 seconds the water state drops by one and
                // the timer restarts at 3.
                if (((Kettle)CurrentStation).WaterState > 0)
                {
                    _demageTime -= Time.deltaTime;
                    if (_demageTime <= 0f)
                    {
                        ((Kettle)CurrentStation).DecreaseWaterState(1);
                        _demageTime = DEMAGE_TIME;
                    }
                }
                break;
        }
    }

    protected override void MoveMonster()
    {
        Vector3 pos = transform.position;
        Vector3 targetPos = this.Speed + pos;
        // Lerp clamps its factor to 0..1, so for normal frame times this moves Speed * deltaTime,
        // i.e. Speed units per second.
        transform.position = Vector3.Lerp(pos, targetPos, Time.deltaTime);

        if (transform.position.x < Game.SCREEN_LEFT)
        {
            transform.position = new Vector3(Game.SCREEN_RIGHT, transform.position.y, 0f);
        }
        if (transform.position.x > Game.SCREEN_RIGHT)
        {
            transform.position = new Vector3(Game.SCREEN_LEFT, transform.position.y, 0f);
        }
        if (transform.position.y > Game.SCREEN_TOP)
        {
            transform.position = new Vector3(transform.position.x, Game.SCREEN_BOTTOM, 0f);
        }
        if (transform.position.y < Game.SCREEN_BOTTOM)
        {
            transform.position = new Vector3(transform.position.x, Game.SCREEN_TOP, 0f);
        }
    }

    private void SetMoveSpeedAndDirection()
    {
        int  amtSpeedVal = Random.Range(35, 45);
        // Both bounds are ints, so the angle is a whole degree from 0 to 358 and the speed 35 to
        // 44. For angle 90, Speed is about (0, amtSpeedVal) and the sprite turns 180 degrees about
        // z.
        float angle = Random.Range(0, 359);
        Speed.x = amtSpeedVal * Mathf.Cos(angle * Mathf.Deg2Rad);
        Speed.y = amtSpeedVal * Mathf.Sin(angle * Mathf.Deg2Rad);
        Speed.z = 0;
        transform.localRotation = Quaternion.AngleAxis(angle + 90f, new Vector3(0, 0, 1));
    }

    public void AnimFinish_BugUnbury()
    {
        SetMode(eMonsterMode.MM_Normal);
    }

    public void AnimFinish_BugDeath()
    {
        Destroy(gameObject);
    }

    public override void OnBeginTouch()
    {
        // Ignored while attached to a kettle, so a draining bug cannot be killed by touch.
        if (_mode != eMonsterMode.MM_Demage_Active)
            SetMode(eMonsterMode.MM_Demage_Killed);
    }


    private void CheckCollision_Bug()
    {
        // Searches every GameObject in the scene each frame and stops at the first overlapping
        // kettle; the bug's own box is 75 by 62.
        GameObject[] objects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
        foreach (GameObject go in objects)
        {
            if (go.tag == "Kettle")
            {
                if (_mode != eMonsterMode.MM_Demage_Active)
                {
                    Kettle station = go.GetComponent<Kettle>();
                    // The small kettle uses a 100 box; other kettles use 140.
                    if (station.Type == Globals.eActorTypes.A_Kettle)
                    {
                        if (!this.gameObject.IntersectBox2D(new Vector2(75, 62), go, new Vector2(100, 100)))
                            continue;
                    }
                    else if (!this.gameObject.IntersectBox2D(new Vector2(75, 62), go, new Vector2(140, 140)))
                        continue;
                    CurrentStation = station;
                    SetMode(eMonsterMode.MM_Demage_Active);
                    return;
                }
            }
        }
    }

}
