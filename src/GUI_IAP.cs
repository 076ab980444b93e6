/*
 * Shows a purchase prompt for the No_ADS item and starts the store purchase when the btnDisableADS
 * button is released. Start hooks up the button and puts the prompt text into the shared
 * IAPHandler.errorMsg. The click handler replaces that message with status text, and OnGUI draws
 * the current message each frame. Update moves the button off-screen once Config.Cfg.No_ADS is
 * true.
 */
using UnityEngine;


public class GUI_IAP : MonoBehaviour 
{
	/// <summary>
	/// The same value sets both the GUI matrix offset and its scale, so OnGUI draws at half size;
	/// that is why the labels use Screen.width * 2 to span the full screen.
	/// </summary>
	Vector3 GUIsF = new Vector3(0.5f, 0.5f, 0.5f); 
		
	Rect removeRect;
	Rect labelRect;
	float midX, midY;
	
	public Font font;
	public GUISkin labelSkin;
	
	#region unity methods

	Button _btnDisableADS;
	
	public void Start() 
	{
		GameObject obj = GameObject.Find("btnDisableADS");
		// A btnDisableADS object with a Button component must exist in the scene, because obj is
		// used without a check.
		_btnDisableADS = obj.GetComponent<Button>();
		_btnDisableADS.MouseUpAsButtonEvent += this.BtnDisableADS_OnMouseUpAsButton;

		midX = Screen.width / 2;
		midY = Screen.height / 2;

		removeRect = new Rect(midX - 160, midY - Screen.height / 5, 640, 400);
		labelRect = removeRect;
		
		labelRect.y -= 100;
		
		IAPHandler.errorMsg = 
			"Want to enjoy the game with no ADS? \n " +
			"Go ahead and turn them off forever!";
	}
	
	void Update ()
	{
		// Polled every frame, so a purchase that sets No_ADS elsewhere hides the button on the
		// next frame.
		if (Config.Cfg.No_ADS == false)
		{
			if (_btnDisableADS != null)
				_btnDisableADS.transform.position = new Vector3 (-6.0f, -60.0f, 0.0f);
		}
		else
		{
			if (_btnDisableADS != null)
				_btnDisableADS.transform.position = new Vector3 (-1000.0f, -1000.0f, -1000.0f);
		}
	}
	
	
	public void BtnDisableADS_OnMouseUpAsButton()
	{
		// Shown while the store call below is pending; the early returns replace it.
		IAPHandler.errorMsg = "Waiting...Connecting to store.";

		if (Config.Cfg.No_ADS == true)
		{
			IAPHandler.errorMsg = "You have already bought that item.";
			return;
		}
		else if (Config.Cfg.No_ADS == false &&
			(NoADSLocalStoreInfo.GoodsBalances != null) &&
			(NoADSLocalStoreInfo.GoodsBalances.Count > 0) &&
			(NoADSLocalStoreInfo.GoodsBalances[NoADSLocalStoreInfo.VirtualGoods[0].ItemId] == 1) 
		)
		{
			// Reached when the local balance of the first virtual good is already 1. Saving the
			// flag here sends later clicks to the first branch.
			Config.Cfg.No_ADS = true;
			Config.SaveCfg ();
			IAPHandler.errorMsg = "You have already bought that item.";
			return;
		}
		
		try
		{
			// Exceptions are only logged, so errorMsg keeps the waiting text set above.
			Soomla.Store.StoreInventory.BuyItem(NoAdvertisementAssets.NO_ADS_LTVG.ItemId);
		}
		catch (System.Exception e)
		{
			Debug.Log ("MOJE SOOMLA/UNITY " + e.Message);
		}
		
	}
	
	
	void OnGUI()
	{
		GUI.skin = labelSkin;
		// Sizes follow screen height: 1080 px gives 72, which the half-scale matrix renders at 36.
		GUI.skin.label.fontSize = Screen.height / 15;
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.skin.button.fontSize = Screen.height / 15;
		GUI.skin.textField.fontSize = Screen.height / 15;
		
		GUI.matrix = Matrix4x4.TRS(new Vector3(GUIsF.x, GUIsF.y, 0), Quaternion.identity, GUIsF);
		
		// Falls back to the prompt text when errorMsg is null or empty.
		if (string.IsNullOrEmpty (IAPHandler.errorMsg))
		{
			GUI.Label(new Rect(
				0, 
				Screen.height/1.61f, 
				Screen.width * 2, 
				Screen.height/4),
				"Want to enjoy the game with no ADS? \n " +
				"Go ahead and turn them off forever!"
			);
		}
		else
		{
			GUI.Label(new Rect(
				0, 
				Screen.height/1.61f, 
				Screen.width * 2, 
				Screen.height/4),
				IAPHandler.errorMsg
			);
		}
	}
	#endregion
	
}
