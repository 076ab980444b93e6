/*
 * A spider that appears after its delay and moves on its speed while a LineRenderer child draws
 * its thread down from y 450. It bounces off the top and bottom edges and wraps horizontally. It
 * grabs an overlapping object tagged Soul by setting that soul to SM_AtSpider, then holds still
 * for DEMAGE_TIME seconds before resuming. Overlapping an object tagged Spell_Fire_Fire at a close
 * height kills it, and AnimFinish_SpiderFire destroys the object. Touch does nothing, since
 * OnBeginTouch is inherited empty.
 */
using UnityEngine;

public class MonsterSpider : Monster 
{
    protected LineRenderer _line;

    private void Start()
    {
        _anim = gameObject.GetComponent<Animator>();
        GameObject go = gameObject.FindChildByName("Line");
        if (go != null)
        {
            _line = go.GetComponent<LineRenderer>();
            _line.sortingLayerName = "Souls";
            _line.sortingOrder = 8;
        }
    }

	public override void SetMode(eMonsterMode mode)
	{
        _mode = mode;

        switch (_mode)
        {
            case eMonsterMode.MM_Demage_Active:

                Game.Play(Game.game.SoundMonster_SpiderBite);

                _demageTime = DEMAGE_TIME;
                break;

            case eMonsterMode.MM_Normal:
                // Only a zero vertical speed is replaced, so after releasing a soul the spider
                // resumes with its earlier velocity.
                if (Speed.y == 0)
                {
                    Speed = new Vector3(0, Random.Range(-20, -45), 0f);
                }
                break;
            case eMonsterMode.MM_Demage_Killed:

                _anim.SetInteger("IdAnim", 1);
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
		
		switch (_mode)
		{
            case eMonsterMode.MM_Normal:
                CheckCollision_Spider();
                MoveMonster();
                break;

            // MoveMonster is not called in this mode, so the spider stays put while holding a
            // soul. Collision is still checked so fire can kill it, but no second soul is grabbed.
            case eMonsterMode.MM_Demage_Active:
                CheckCollision_Spider();
                _demageTime -= Time.deltaTime;
                if (_demageTime <= 0f)
                {
                    SetMode(eMonsterMode.MM_Normal); 
                    CurrentSoul = null;
                }
                break;
		}
	}

    protected override void MoveMonster()
    {
		Vector3 pos = this.transform.position;
        Vector3 targetPos = this.Speed + pos;
		this.transform.position = Vector3.Lerp (pos, targetPos, Time.deltaTime);

        if (transform.position.x < Game.SCREEN_LEFT)
        {
            transform.position = new Vector3(Game.SCREEN_RIGHT, transform.position.y, 0f);
        }
        if (transform.position.x > Game.SCREEN_RIGHT)
        {
            transform.position = new Vector3(Game.SCREEN_LEFT, transform.position.y, 0f);
        }

		if (this.transform.position.y > Game.SCREEN_TOP) 
        {
            switch (Type)
            {
                case Globals.eActorTypes.A_Spider:
                    // A spider bounces at the top and bottom edges instead of wrapping.
                    Speed *= -1;
                    break;

                // Bug-typed actors wrap vertically here; any other type neither bounces nor wraps
                // at these edges.
                case Globals.eActorTypes.A_Bug:
                    transform.position = new Vector3(transform.position.x, Game.SCREEN_BOTTOM, 0f);
                    break;
            }
        }
		if (this.transform.position.y < Game.SCREEN_BOTTOM) 
        {
            switch (Type)
            {
                case Globals.eActorTypes.A_Spider:
                    // Flipping the whole vector also reverses any horizontal drift; only the
                    // direction changes, the position is not clamped.
                    Speed *= -1;
                    break;

                case Globals.eActorTypes.A_Bug:
                    transform.position = new Vector3(transform.position.x, Game.SCREEN_TOP, 0f);
                    break;
            }
        }

        if (Type == Globals.eActorTypes.A_Spider)
        {
            // The thread runs from a fixed top at y 450 to 35 units above the spider's centre, at
            // z -2.
            _line.SetPosition(0, new Vector3(gameObject.transform.position.x, 450.0f, -2.0f));
            _line.SetPosition(1, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 35.0f, -2.0f));
        }
    }

    private void CheckCollision_Spider()
    {
        GameObject[] objects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
        foreach (GameObject go in objects)
        {
            if (go.tag == "Soul")
            {
                if (_mode != eMonsterMode.MM_Demage_Active)
                {
                    if (this.gameObject.IntersectBoxCollider2D(
                        go, new Vector2(60, 110)))
                    {
                        Soul soul = go.GetComponent<Soul>();
                        if (soul.Mode != Soul.eSoulMode.SM_AtSpider &&
                            soul.Mode != Soul.eSoulMode.SM_Leave)
                        {
                            SetMode(eMonsterMode.MM_Demage_Active);
                            soul.SetMode(Soul.eSoulMode.SM_AtSpider);
                        }
                        // Returns on the first overlapping soul whether or not it was grabbed, so
                        // objects later in the list, fire included, are not checked that frame.
                        return;
                    }
                }
            }
            else if (go.tag == "Spell_Fire_Fire")
            {
                if (this.renderer.bounds.Intersects(go.renderer.bounds))
                {
                    // Bounds must overlap and the centres must lie within 50 units vertically. For
                    // example, a spider centre of 200 and a fire centre of 240 differ by 40, so
                    // the spider is killed. Update does not handle killed mode, so this is not
                    // repeated.
                    if (Mathf.Abs(renderer.bounds.center.y - go.renderer.bounds.center.y) < 50)
                    {
                        SetMode(eMonsterMode.MM_Demage_Killed);
                    }
                }
            }
        }
    }

    public void AnimFinish_SpiderFire()
    {
        Destroy(gameObject);
    }

}
