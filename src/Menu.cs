/*
 * Runs the main menu scene. Start loads the config and shows the big banner through an optional
 * Advertisement object. It also starts an analytics coroutine and subscribes handlers to the
 * unlock and play buttons, which OnDestroy removes again. The play handler hides the banner and
 * loads scMenuSetSelect. The background pulses in an endless yoyo tween, and either Escape or a
 * small button at the top right quits.
 */
using UnityEngine;
using System.Collections.Generic;

using Holoville.HOTween;

public class Menu : MonoBehaviour
{
	private List<int> _Unlock = new List<int> ();
	
	private Button _btnUnlock1;
	private Button _btnUnlock2;
	private Button _btnUnlock3;
	private float _fResetTime;
	
	private TextMesh _Text;
	private TextMesh _Text3;
	
	private GameObject _Menu_Bck;
	
	private Button _btnPlay;
	
	[SerializeField]
	public Sprite SpriteButtonQuit;
	
	private GUIStyle gs;
	
	private Advertisement adv;
	
	void Start()
	{
		// Read first, so Config.Cfg is filled before the rest of this scene uses it.
		Config.ReadCfg ();

		//	pokazanie reklamy
		GameObject goADS = GameObject.Find ("Advertisement");
		// The Advertisement object is optional; both banner calls are skipped when it is absent.
		adv = goADS != null ? goADS.GetComponent<Advertisement>() : null;
		if (adv != null)
			adv.ShowBigBanner ();

		if (adv != null)
			StartCoroutine (adv.ShowBigBannerAndHideSmallEverySecond ());

		//	statistics
		GameAnalytics ga = GetComponent<GameAnalytics> ();
		// ga is used without a check, so this object must carry a GameAnalytics component.
		StartCoroutine ( ga.ProcessFileStateInfo (false));


		GameObject obj = GameObject.Find ("btnUnlock1");
		_btnUnlock1 = obj.GetComponent<Button>();
		_btnUnlock1.MouseUpAsButtonEvent += this.BtnUnlock1_OnMouseUpAsButton;
		// Only buttons 1 and 3 have their child Text meshes cached.
		_Text = obj.FindChildByName ("Text").GetComponent<TextMesh>();
		
		obj = GameObject.Find ("btnUnlock2");
		_btnUnlock2 = obj.GetComponent<Button> ();
		_btnUnlock2.MouseUpAsButtonEvent += this.BtnUnlock2_OnMouseUpAsButton;
		
		obj = GameObject.Find ("btnUnlock3");
		_btnUnlock3 = obj.GetComponent<Button> ();
		_btnUnlock3.MouseUpAsButtonEvent += this.BtnUnlock3_OnMouseUpAsButton;
		_Text3 = obj.FindChildByName ("Text").GetComponent<TextMesh>();
		
		obj = GameObject.Find("btnPlay");
		_btnPlay = obj.GetComponent<Button>();
		_btnPlay.MouseUpAsButtonEvent += this.BtnPlay_OnMouseUpAsButton;
		
		_Menu_Bck = GameObject.Find ("Menu_Bck");
		GameObject.Find ("TextVersion").GetComponent<TextDecor>().Text = Game.VERSION;
		
		_fResetTime = 0.0f;
		
		HOTween.Init (false, true, true);
		
		// Loops(-1) repeats forever, and Yoyo scales the background to 1.01 and back over 3
		// seconds each way.
		HOTween.To (_Menu_Bck.transform, 3.0f,
			new TweenParms()
			.Prop("localScale", new Vector3(1.01f, 1.01f, 0f))
			.Loops(-1, LoopType.Yoyo));
	}
	
	/// <summary>
	/// Removes the handlers added in Start, so the buttons keep no delegates pointing at this
	/// destroyed menu.
	/// </summary>
	void OnDestroy()
	{
		_btnUnlock1.MouseUpAsButtonEvent -= this.BtnUnlock1_OnMouseUpAsButton;
		_btnUnlock2.MouseUpAsButtonEvent -= this.BtnUnlock2_OnMouseUpAsButton;
		_btnUnlock3.MouseUpAsButtonEvent -= this.BtnUnlock3_OnMouseUpAsButton;
		_btnPlay.MouseUpAsButtonEvent -= this.BtnPlay_OnMouseUpAsButton;
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) 
			Application.Quit();
	}
	
	void BtnUnlock1_OnMouseUpAsButton()
	{
		
	}
	
	void BtnUnlock2_OnMouseUpAsButton()
	{
		
	}
	
	void BtnUnlock3_OnMouseUpAsButton()
	{
		
	}
	
	void BtnPlay_OnMouseUpAsButton()
	{
		// Hides the banner before the scene changes; this is skipped when no Advertisement object
		// exists.
		GameObject goADS = GameObject.Find ("Advertisement");
		Advertisement adv = goADS != null ? goADS.GetComponent<Advertisement>() : null;
		if (adv != null)
		{
			adv.HideBigBanner ();
		}

		Application.LoadLevel ("scMenuSetSelect");
	}
	
	/// <summary>
	/// The quit button is one thirtieth of the screen in each dimension and sits flush with the
	/// right edge. On 1920x1080 it is 64x36 at x=1856, y=36, and GUIStyle.none draws only the
	/// sprite.
	/// </summary>
	void OnGUI()
	{
		//	QUIT BUTTON
		if (GUI.Button(
			new Rect
			(
				Screen.width - Screen.width/30,
				Screen.height/30, 
				Screen.width/30,
				Screen.height/30
			),
			SpriteButtonQuit.texture, 
			GUIStyle.none)
		)
			Application.Quit(); 
	}
}
