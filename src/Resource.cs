using System.Collections.Generic;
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

    private static Dictionary<string, int> dr;

    private void Start()
    {
        // This needs a child named after this object's tag plus "_Move", and a child named
        // "ProgressLine".
        this._moveSprite = base.gameObject.FindChildByName(base.gameObject.tag + "_Move");
        this._renMoveSprite = this._moveSprite.GetComponent<SpriteRenderer>();
        this._renMoveSprite.enabled = false;
        this._progressLine = base.gameObject.FindChildByName("ProgressLine");
        this._renProgressLine = this._progressLine.GetComponent<SpriteRenderer>();
        this.SetColor();
    }

    private void Update()
    {
        if (this._renMoveSprite.enabled)
        {
            Vector3 mousePosition = Input.mousePosition;
            Vector3 vector = Camera.main.ScreenToWorldPoint(mousePosition);
            // The z value is reset so the dragged sprite stays on the 2D plane instead of at the
            // camera depth.
            vector.z = 0f;
            this._moveSprite.transform.position = vector;
        }
        // The bar is 6 units wide at 100 capacity. For example, a capacity of 50 gives an x scale
        // of 3.
        float x = 6f * (this.Capacity / 100f);
        this._progressLine.transform.localScale = new Vector3(x, 1f, 1f);
    }

    public static void Create(XmlNode node)
    {
        Actor.ParseXML(node);
        GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load(Actor.Style));
        Resource component = gameObject.GetComponent<Resource>();
        string style = Actor.Style;
        // Only these three styles are registered with Game.
        switch (style)
        {
        case "Resource_Water":
            Game.ResourceWater = component;
            break;
        case "Resource_Wood":
            Game.ResourceWood = component;
            break;
        case "Resource_Coal":
            Game.ResourceCoal = component;
            break;
        }
        // A missing AktCapacity starts the stock full.
        component.Capacity = (float)Actor.GetParamInt(node, "AktCapacity", 100);
    }

    public void OnBeginTouch()
    {
        // Below 10 units a drag cannot start, because every use costs 10.
        if (this.Capacity < 10f)
        {
            Game.Play(Game.game.SoundCollide);
        }
        else
        {
            this._renMoveSprite.enabled = true;
        }
    }

    public void OnEndTouch(GameObject go)
    {
        this._renMoveSprite.enabled = false;
        // A drop counts only on a Kettle or a Monster_Trader, and only with at least 10 units
        // left. Any other drop just clicks and consumes nothing.
        if (go == null || ((go.tag != "Kettle" && go.tag != "Monster_Trader") || this.Capacity < 10f))
        {
            Game.Play(Game.game.SoundClick);
        }
        else if (go.tag == "Monster_Trader")
        {
            if (go.renderer.enabled)
            {
                // Selling always costs 10 units and pays 10 coins, and it only happens while the
                // trader's renderer is visible.
                this.DecreaseCapacity(10f);
                Game.Coin += 10;
                GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load("FlyingCoins"));
                gameObject.transform.position = go.transform.position;
                gameObject.GetComponent<FlyingCoins>().TargetPos = new Vector3(560f, 394f, 0f);
                Game.Play(Game.game.SoundCoins);
            }
        }
        else
        {
            // Any object tagged Kettle must carry a Kettle component.
            Kettle component = go.GetComponent<Kettle>();
            switch (this.Type)
            {
                case Globals.eActorTypes.A_Storage_Water:
                    Game.Play(Game.game.SoundAddResourceToWater);
                    component.IncreaseWaterState(3);
                    this.DecreaseCapacity(10f);
                    break;
                case Globals.eActorTypes.A_Storage_Coal:
                    // Coal is accepted only while the fire is already burning. Otherwise the unit
                    // is kept and the collide sound plays. Wood, below, is accepted even when the
                    // fire is out.
                    if (component.FireState > 0.0)
                    {
                        Game.Play(Game.game.SoundAddResourceToFire);
                        component.IncreaseFireState(35);
                        this.DecreaseCapacity(10f);
                    }
                    else
                    {
                        Game.Play(Game.game.SoundCollide);
                    }
                    break;
                case Globals.eActorTypes.A_Storage_Wood:
                    Game.Play(Game.game.SoundAddResourceToFire);
                    component.IncreaseFireState(20);
                    this.DecreaseCapacity(10f);
                    break;
            }
        }
    }

    public void IncreaseCapacity(float dt)
    {
        this.Capacity += dt;
        this.SetColor();
        // The capacity is held at 100 or below, to match the bar's full width.
        if (this.Capacity >= 100f)
        {
            this.Capacity = 100f;
        }
    }

    public float DecreaseCapacity(float dt)
    {
        this.Capacity -= dt;
        // The colour is chosen before the clamp. The result is the same because the red threshold
        // of 10 lies inside the clamped range.
        this.SetColor();
        if (this.Capacity <= 0f)
        {
            this.Capacity = 0f;
        }
        return this.Capacity;
    }

    public void SetMaxCapacity()
    {
        this.Capacity = 100f;
        this.SetColor();
    }

    private void SetColor()
    {
        if (this.Capacity < 10f)
        {
            this._renProgressLine.color = new Color(1f, 0f, 0f, 1f);
        }
        else
        {
            this._renProgressLine.color = new Color(0.44f, 0.98f, 0.14f, 1f);
        }
    }
}
