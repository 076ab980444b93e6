/*
 * A trader that appears at a random x on the bottom row after its delay, sets Level.IsTrader, then
 * toggles between visible and hidden every TRADER_LIFE_TIME seconds. While it is visible, a touch
 * by a player holding at least TRADER_SELL_PRICE coins spawns a resource icon that follows the
 * mouse. Releasing that icon over a coal, water or wood resource adds TRADER_SALE_QUANTITY
 * capacity and charges the price. Once _live runs out, the trader is destroyed during a hidden
 * phase.
 */
using UnityEngine;

public class MonsterTrader : Monster
{
    private const int TRADER_LIFE_TIME = 8;
    public const int TRADER_SALE_QUANTITY = 10;
    public const int TRADER_BUY_PRICE = 10;
    private const int TRADER_SELL_PRICE = 20;

    GameObject _resourcesAll;

    private void Start()
    {
        _anim = gameObject.GetComponent<Animator>();
    }

    public override void SetMode(eMonsterMode mode)
    {
        _mode = mode;
        switch (_mode)
        {
            case eMonsterMode.MM_Normal:
                transform.position = new Vector3(Random.Range(-345, 400), -345, 0);
                Speed = new Vector3(0f, 0f, 0f);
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
                // _demageTime is reused here as the visibility countdown.
                _demageTime = TRADER_LIFE_TIME;
                SetMode(eMonsterMode.MM_Normal);
                Level.IsTrader = true;
            }
            return;
        }

        switch (_mode)
        {
            case eMonsterMode.MM_Normal:
                SwitchTraderVisibility();
                break;
        }

        if (_resourcesAll != null)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos.z = 0f;
            _resourcesAll.transform.position = pos;
        }
    }

    public override void OnBeginTouch()
    {
        if (renderer.enabled)
        {
            // Only a visible trader reacts; a hidden one keeps its collider but ignores touches.
            if (Game.Coin < TRADER_SELL_PRICE)
            {
                Game.Play(Game.game.SoundCollide);
                return;
            }

            _resourcesAll = (GameObject)Instantiate(Resources.Load("Resources_All"));
            _resourcesAll.transform.position = transform.position;
        }
    }
 
    public override void OnEndTouch(RaycastHit2D[] hits)
    {
        if (_resourcesAll == null)
            return;

        Destroy(_resourcesAll);
        _resourcesAll = null;

        GameObject go = null;
        if (hits.Length > 0)
        {
            // The first hit with a matching tag wins; go is reset for every other hit, so it ends
            // null when none matches.
            foreach (var hit in hits)
            {
                go = hit.collider.gameObject;

                if (go.tag == "ResourceCoal" ||
                    go.tag == "ResourceWater" ||
                    go.tag == "ResourceWood")
                    break;

                go = null;
            }
        }

        if (go == null)
        {
            Game.Play(Game.game.SoundCollide);
            return;
        }

        Resource res = go.GetComponent<Resource>();
        res.IncreaseCapacity(TRADER_SALE_QUANTITY);
        // Coins are charged only after a valid drop; a release elsewhere plays the collide sound
        // and costs nothing.
        Game.Coin -= TRADER_SELL_PRICE;

        go = (GameObject)Instantiate(Resources.Load("FlyingCoins"));
        go.transform.position = new Vector3(560f, 394f, 0f);
        go.GetComponent<FlyingCoins>().TargetPos = transform.position;

        Game.Play(Game.game.SoundCoins);
    }

    public void SwitchTraderVisibility()
    {
        _demageTime -= Time.deltaTime;
        if (_demageTime <= 0)
        {
            _demageTime = TRADER_LIFE_TIME;

            renderer.enabled = !renderer.enabled;

            GameObject go = (GameObject)Instantiate(Resources.Load("SpellEffect_Blast"));
            go.transform.position = transform.position;
        }

        _live -= Time.deltaTime;
        if (_live <= 0)
        {
            // Destruction waits for a hidden phase. If _live expires while the trader is visible,
            // it lingers until the next toggle hides it, up to 8 seconds later.
            if (!renderer.enabled)
            {
                Destroy(gameObject);
            }
        }
    }

}
