/*
 * Represents one stockpile of water, wood or coal, holding a Capacity from 0 to 100 that is shown
 * as a coloured progress bar. Create builds it from XML and registers it with Game by its style. A
 * touch that begins with at least one unit (10) shows a drag sprite that follows the pointer.
 * Releasing it on a Kettle feeds the kettle, and releasing it on a visible Monster_Trader sells
 * the resource for coins. Either transfer lowers Capacity through DecreaseCapacity.
 */
using System.Xml;
using UnityEngine;

public class Resource : Actor
{
    private const int RESOURCE_MAX_CAPACITY = 100;

    private const int RESOURCE_ADDED_CAPACITY = 10;

    private const int RESOURCE_COAL_ADD = 35;

    private const int RESOURCE_WOOD_ADD = 20;

    private const int RESOURCE_WATER_ADD = 3;

    public float Capacity;

    private GameObject _moveSprite;

    private SpriteRenderer _renMoveSprite;

    private GameObject _progressLine;

    private SpriteRenderer _renProgressLine;

    /// <summary>
    /// Start runs after Create has assigned Capacity, so the first SetColor reflects the value read
    /// from XML. SetColor needs _renProgressLine, so the capacity methods must not be called before
    /// Start.
    /// </summary>
    private void Start()
    {
        _moveSprite = gameObject.FindChildByName(gameObject.tag + "_Move");
        _renMoveSprite = _moveSprite.GetComponent<SpriteRenderer>();
        _renMoveSprite.enabled = false;
        _progressLine = gameObject.FindChildByName("ProgressLine");
        _renProgressLine = _progressLine.GetComponent<SpriteRenderer>();
        SetColor();
    }

    private void Update()
    {
        if (_renMoveSprite.enabled)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos.z = 0f;
            _moveSprite.transform.position = pos;
        }
        // The bar's full width is 6 units; for example, Capacity 50 gives 6 × 50 / 100 = 3.
        float x = 6f * (Capacity / RESOURCE_MAX_CAPACITY);
        _progressLine.transform.localScale = new Vector3(x, 1f, 1f);
    }

    /// <summary>
    /// Actor.ParseXML leaves its results in static Actor fields, so Style must be read before
    /// another node is parsed. Style names both the prefab to load and which Game slot receives the
    /// instance.
    /// </summary>
    public static void Create(XmlNode node)
    {
        Actor.ParseXML(node);
        GameObject go = (GameObject)Instantiate(Resources.Load(Actor.Style));
        Resource resource = go.GetComponent<Resource>();
        switch (Actor.Style)
        {
        case "Resource_Water":
            Game.ResourceWater = resource;
            break;
        case "Resource_Wood":
            Game.ResourceWood = resource;
            break;
        case "Resource_Coal":
            Game.ResourceCoal = resource;
            break;
        }
        // A missing "AktCapacity" parameter starts the stockpile full at 100.
        resource.Capacity = Actor.GetParamInt(node, "AktCapacity", RESOURCE_MAX_CAPACITY);
    }

    /// <summary>
    /// Below one unit the drag never starts, so OnEndTouch will only see a shown sprite when at
    /// least 10 is available.
    /// </summary>
    public void OnBeginTouch()
    {
        if (Capacity < RESOURCE_ADDED_CAPACITY)
        {
            Game.Play(Game.game.SoundCollide);
        }
        else
        {
            _renMoveSprite.enabled = true;
        }
    }

    public void OnEndTouch(GameObject go)
    {
        _renMoveSprite.enabled = false;
        // A drop on nothing, on any other tag, or with less than one unit only plays a click.
        if (go == null || ((go.tag != "Kettle" && go.tag != "Monster_Trader") || Capacity < RESOURCE_ADDED_CAPACITY))
        {
            Game.Play(Game.game.SoundClick);
        }
        else if (go.tag == "Monster_Trader")
        {
            // The trader takes resources only while its renderer is visible.
            if (go.renderer.enabled)
            {
                DecreaseCapacity(MonsterTrader.TRADER_SALE_QUANTITY);
                Game.Coin += MonsterTrader.TRADER_BUY_PRICE;
                GameObject coins = (GameObject)Instantiate(Resources.Load("FlyingCoins"));
                coins.transform.position = go.transform.position;
                // The coins fly to a fixed world position.
                coins.GetComponent<FlyingCoins>().TargetPos = new Vector3(560f, 394f, 0f);
                Game.Play(Game.game.SoundCoins);
            }
        }
        else
        {
            Kettle kettle = go.GetComponent<Kettle>();
            switch (Type)
            {
                case Globals.eActorTypes.A_Storage_Water:
                    Game.Play(Game.game.SoundAddResourceToWater);
                    kettle.IncreaseWaterState(RESOURCE_WATER_ADD);
                    DecreaseCapacity(RESOURCE_ADDED_CAPACITY);
                    break;
                case Globals.eActorTypes.A_Storage_Coal:
                    // Coal only feeds a fire that is already burning, while wood can add fire at
                    // any FireState.
                    if (kettle.FireState > 0.0)
                    {
                        Game.Play(Game.game.SoundAddResourceToFire);
                        kettle.IncreaseFireState(RESOURCE_COAL_ADD);
                        DecreaseCapacity(RESOURCE_ADDED_CAPACITY);
                    }
                    else
                    {
                        Game.Play(Game.game.SoundCollide);
                    }
                    break;
                case Globals.eActorTypes.A_Storage_Wood:
                    Game.Play(Game.game.SoundAddResourceToFire);
                    kettle.IncreaseFireState(RESOURCE_WOOD_ADD);
                    DecreaseCapacity(RESOURCE_ADDED_CAPACITY);
                    break;
            }
        }
    }

    /// <summary>
    /// SetColor runs before the clamp, but the colour threshold is 10, so clamping at 100 never
    /// changes the colour.
    /// </summary>
    public void IncreaseCapacity(float dt)
    {
        Capacity += dt;
        SetColor();
        if (Capacity >= RESOURCE_MAX_CAPACITY)
        {
            Capacity = RESOURCE_MAX_CAPACITY;
        }
    }

    /// <summary>
    /// Returns the clamped value, which is never below 0.
    /// </summary>
    public float DecreaseCapacity(float dt)
    {
        Capacity -= dt;
        SetColor();
        if (Capacity <= 0f)
        {
            Capacity = 0f;
        }
        return Capacity;
    }

    public void SetMaxCapacity()
    {
        Capacity = RESOURCE_MAX_CAPACITY;
        SetColor();
    }

    /// <summary>
    /// Red marks less than one transferable unit (10), the same threshold that OnBeginTouch and
    /// OnEndTouch use.
    /// </summary>
    private void SetColor()
    {
        if (Capacity < RESOURCE_ADDED_CAPACITY)
        {
            _renProgressLine.color = new Color(1f, 0f, 0f, 1f);
        }
        else
        {
            _renProgressLine.color = new Color(0.44f, 0.98f, 0.14f, 1f);
        }
    }
}
