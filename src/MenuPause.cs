/*
 * Slides the pause panel vertically between HidePositionY and 0 with a four-state machine driven
 * by the pause button. It also wires the replay, continue, levels and main-menu buttons. The game
 * is paused once the panel finishes arriving and unpaused when it finishes leaving. Buttons that
 * change scene save stat info first. Start also launches analytics coroutines for the current set
 * and level.
 */
using UnityEngine;

using System.Xml.Serialization;
using System.Security.Cryptography;

public class MenuPause : MonoBehaviour 
{
	public float HidePositionY = 900.0f;
	/// <summary>
	/// At 3000 units per second, the default travel of 900 takes 0.3 seconds.
	/// </summary>
	private float _speed = 3000.0f;
	
	public enum eState
	{
		HIDE,
		COMING,
		VISIBLE,
		LEAVING
	}
	private eState		_state;
	
	private float _fY;
	
	private Button _btnPause;
	private Button _btnReplay;
	private Button _btnContinue;
	private Button _btnLevels;
	private Button _btnMainMenu;
	
	void Start ()
	{
		//	statistics
		GameAnalytics ga = GetComponent<GameAnalytics> ();
		// This object must carry a GameAnalytics component, since ga is used without a check.
		StartCoroutine ( ga.ProcessFileStateInfo (false));
		StartCoroutine ( ga.GetScore (Game.LevelSet, Game.LevelNo));

		GameObject obj = GameObject.Find("btnPause");
		_btnPause = obj.GetComponent<Button>();
		_btnPause.MouseUpAsButtonEvent += this.BtnPause_OnMouseUpAsButton;
		
		obj = GameObject.Find("btnReplay");
		_btnReplay = obj.GetComponent<Button>();
		_btnReplay.MouseUpAsButtonEvent += this.BtnReplay_OnMouseUpAsButton;
		
		obj = GameObject.Find("btnContinue");
		_btnContinue = obj.GetComponent<Button>();
		_btnContinue.MouseUpAsButtonEvent += this.BtnContinue_OnMouseUpAsButton;
		
		obj = GameObject.Find("btnLevels");
		_btnLevels = obj.GetComponent<Button>();
		_btnLevels.MouseUpAsButtonEvent += this.BtnLevels_OnMouseUpAsButton;
		
		obj = GameObject.Find("btnMainMenu");
		_btnMainMenu = obj.GetComponent<Button>();
		_btnMainMenu.MouseUpAsButtonEvent += this.BtnMainMenu_OnMouseUpAsButton;
		
		_state = eState.HIDE;
		_fY = HidePositionY;
	}
	
	void OnDestroy()
	{
		_btnPause.MouseUpAsButtonEvent -= this.BtnPause_OnMouseUpAsButton;
		_btnReplay.MouseUpAsButtonEvent -= this.BtnReplay_OnMouseUpAsButton;
		_btnContinue.MouseUpAsButtonEvent -= this.BtnContinue_OnMouseUpAsButton;
		_btnLevels.MouseUpAsButtonEvent -= this.BtnLevels_OnMouseUpAsButton;
		_btnMainMenu.MouseUpAsButtonEvent -= this.BtnMainMenu_OnMouseUpAsButton;
	}
	
	void Update ()
	{
		switch(_state)
		{
		case eState.HIDE:
			// HIDE re-pins _fY every frame, so a changed HidePositionY takes effect at once.
			_fY = HidePositionY;
			break;
		case eState.COMING:
			_fY -= Time.deltaTime * _speed;
			// Any overshoot past 0 is clamped before the state switches to VISIBLE.
			if (_fY < 0.0f)
			{
				_fY = 0.0f;
				_state = eState.VISIBLE;
				Game.Pause(true);
			}
			break;
		case eState.VISIBLE:
			break;
		case eState.LEAVING:
			_fY += Time.deltaTime * _speed;
			if (_fY > HidePositionY)
			{
				_fY = HidePositionY;
				_state = eState.HIDE;
				Game.Pause(false);
			}
			break;
		}
		
		transform.position = new Vector3 (transform.position.x, _fY, 0.0f);

	}
	
	void BtnReplay_OnMouseUpAsButton ()	//button replay
	{
		Config.SaveStatInfo (false);
		Application.LoadLevel ("scGame");
	}
	
	void BtnPause_OnMouseUpAsButton()	//button pause
	{
		// Any state but VISIBLE, including a LEAVING slide in progress, sends the panel back
		// toward visible.
		if (_state == eState.VISIBLE)
			_state = eState.LEAVING;
		else
			_state = eState.COMING;
	}

	void BtnContinue_OnMouseUpAsButton()	//button continue
	{
		// Unpauses at once; LEAVING calls Game.Pause(false) again when the panel reaches the
		// hidden position.
		_state = eState.LEAVING;
		Game.Pause (false);
	}
	
	void BtnLevels_OnMouseUpAsButton()	//button levels
	{
		Config.SaveStatInfo (false);
		// The pause state is cleared before the scene is left.
		Game.Pause (false);
		Application.LoadLevel ("scMenuLevelSelect");
	}
	
	void BtnMainMenu_OnMouseUpAsButton()	//button menu
	{
		Config.SaveStatInfo (false);
		Game.Pause (false);
		Application.LoadLevel ("scMenu");
	}
}
