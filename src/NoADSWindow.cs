/*
 * Runs the screen that sells ad removal. On wake it binds the buy and back buttons and keeps one
 * shared instance across scene loads. On start it sets up the in-app store with the ad-removal
 * assets and starts the billing service in the background. Each frame Update polls the ad-market
 * state set by other screens, which either lays out the offer or shows a notice. It also polls the
 * local balance of the first virtual good, and a balance of 1 turns ads off in the saved config.
 */
using UnityEngine;
using Soomla.Store;

public class NoADSWindow : MonoBehaviour
{
    public string fontSuffix = string.Empty;

    static NoADSEventHandler handler;

    private enum GUIState
    {
        WELCOME,
        PRODUCTS,
        GOODS
    }

    private Button _btnDisableADS;
    private Button _btnBack;

    private static NoADSWindow instance = null;

    static private bool isVisible;

    void Awake()
    {
        GameObject go;
        go = GameObject.Find("btnBack");
        _btnBack = go.GetComponent<Button>();
        _btnBack.MouseUpAsButtonEvent += BtnBack_OnMouseUpAsButton;

        go = GameObject.Find("btnDisableADS");
        _btnDisableADS = go.GetComponent<Button>();
        _btnDisableADS.MouseUpAsButtonEvent += BtnDisableADS_OnMouseUpAsButton;

        // The first copy to wake becomes the shared instance and survives scene loads; any later
        // copy removes only this component, leaving its game object in place.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }

    void Start()
    {
        handler = new NoADSEventHandler();
        SoomlaStore.Initialize(new NoAdvertisementAssets());
        SoomlaStore.StartIabServiceInBg();
    }

    void InitScreen()
    {
        if (_btnDisableADS != null)
        {
            _btnDisableADS.transform.position = new Vector3(-12f, -90f, 0f);
        }

        GameObject go = GameObject.Find("txtGoAhead");
        if (go != null)
        {
            go.transform.position = new Vector3(0f, 115f, 0f);
        }
        TextDecor td = go.GetComponent<TextDecor>();
        if (td != null)
        {
            td.Text = "Go ahead and turn them off forever!";
        }

        go = GameObject.Find("txtWantToEnjoy");
        if (go != null)
        {
            go.transform.position = new Vector3(0f, 186f, 0f);

            td = go.GetComponent<TextDecor>();
            if (td != null)
            {
                td.Text = "Want to enjoy the game with NO ADS?";
            }
        }
    }

    /// <summary>
    /// Hides the offer by parking the buy button and the upper line at (-1000, -1000, -1000), far
    /// off screen, and writes the message into the remaining line.
    /// </summary>
    void ShowText(string text)
    {
        if (_btnDisableADS != null)
        {
            _btnDisableADS.transform.position = new Vector3(-1000f, -1000f, -1000f);
        }

        GameObject go = GameObject.Find("txtGoAhead");
        if (go != null)
        {
            go.transform.position = new Vector3(-1000f, -1000f, -1000f);
        }

        go = GameObject.Find("txtWantToEnjoy");
        if (go != null)
        {
            TextDecor td = go.GetComponent<TextDecor>();
            if (td != null)
            {
                td.Text = text;
            }
        }
    }

    void Update()
    {
        // The reset request is kept until the offer text exists, so a frame that runs before the
        // scene's objects are present simply tries again next frame.
        if (Globals.ADSMarketStte == Globals.eADSMarketState.RESET_SCREEN && GameObject.Find("txtGoAhead") != null)
        {
            InitScreen();
            Globals.ADSMarketStte = Globals.eADSMarketState.DEFAULT;
        }
        else if (Globals.ADSMarketStte == Globals.eADSMarketState.NO_ADS)
        {
            ShowText("Advertising is turned off");
            Globals.ADSMarketStte = Globals.eADSMarketState.DEFAULT;
        }
        // This runs only while the config still allows ads; once the first good's balance reads 1
        // the config flips and is saved, so this branch fires once.
        if (!Config.Cfg.No_ADS && NoADSLocalStoreInfo.GoodsBalances != null && NoADSLocalStoreInfo.GoodsBalances.Count > 0 && NoADSLocalStoreInfo.GoodsBalances[NoADSLocalStoreInfo.VirtualGoods[0].ItemId] == 1)
        {
            Config.Cfg.No_ADS = true;
            Config.SaveCfg();
            Debug.Log("JSEM ZDE");
            ShowText("Advertising is turned off");
        }
    }

    /// <summary>
    /// Buys only the first virtual good, and only when the list holds one. A failed call is just
    /// logged, because turning ads off is left to the balance check in Update.
    /// </summary>
    public void BtnDisableADS_OnMouseUpAsButton()
    {
        if ((NoADSLocalStoreInfo.VirtualGoods != null) && (NoADSLocalStoreInfo.VirtualGoods.Count > 0))
        {
            VirtualGood good = NoADSLocalStoreInfo.VirtualGoods[0];
            Debug.Log("SOOMLA/UNITY wants to buy: " + good.Name);
            try
            {
                StoreInventory.BuyItem(good.ItemId);
            }
            catch (System.Exception e)
            {
                Debug.Log("SOOMLA/UNITY " + e.Message);
            }
        }
    }

    public void BtnBack_OnMouseUpAsButton()
    {
        SoomlaStore.StopIabServiceInBg();
        Application.LoadLevel("scMenu");
    }

    public static void OpenWindow()
    {
        isVisible = true;
    }

    public static void CloseWindow()
    {
        isVisible = false;
    }

}
