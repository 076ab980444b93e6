/*
 * A scrollable top-five leaderboard. Start launches the GameAnalytics score coroutine, hooks the
 * back button and shows or hides the set/level header. Update builds the rows once ga.ScoreTop5
 * becomes non-null and drags the board vertically. After release the board glides with decaying
 * speed, is clamped between the limits and places each row relative to its own y.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(MeshCollider))]
public class LeaderBoard : MonoBehaviour 
{
	private Vector3 mouseDelta = Vector3.zero;
	private Vector3 lastMousePosition = Vector3.zero;

	private Vector3 screenPoint;
	private Vector3 offset;
	private bool dragging;
	
 	public float pos = -200.0f;
	public float speed;
 	public float uperLimitY = -200.0f;
	public float lowerLimitY = 8000.0f;
	
	private GameObject[] leaderBoardAr;
	private GameAnalytics ga;
	private Boolean leaderBoardLoaded = false;
	
	private Button _buttonBack;

	// Use this for initialization
	void Start () 
	{
		ga = GetComponent<GameAnalytics>();
		// Nothing waits here; Update polls ga.ScoreTop5 until it is non-null.
		StartCoroutine(ga.GetScoreTop5(Game.LevelSet,Game.LevelNo));
		transform.position = new Vector3( transform.position.x, pos, transform.position.z );
        
        GameObject tmpBtnBack = GameObject.Find("btnBack");
        _buttonBack = tmpBtnBack.GetComponent<Button>();
        // Removed in OnDestroy, so the button never calls into a destroyed board.
        _buttonBack.MouseUpAsButtonEvent += BtnBack_OnMouseUpAsButton;
        
        GameObject tmpLevelSetText = GameObject.Find("LevelSetText");
        // A LevelSet of -1 or less hides the header by moving it to x=10000 instead of filling it.
        if( Game.LevelSet > -1 )
        {
        	tmpLevelSetText.GetComponent<TextMesh>().text = string.Format("SET:{0} LEVEL:{1}",Game.LevelSet,Game.LevelNo);
        }
        else
        {
        	tmpLevelSetText.transform.position = new Vector3(10000, 0, 0 );
        }
}
	
	/// <summary>
	/// Removes the button handler added in Start.
	/// </summary>
	void OnDestroy()
	{
		_buttonBack.MouseUpAsButtonEvent -= BtnBack_OnMouseUpAsButton;
	}
	
	void BtnBack_OnMouseUpAsButton()
	{
		// The same LevelSet test as the header picks the return scene.
		if( Game.LevelSet > -1 )
		{
			Application.LoadLevel("scLevelEnd");
		}
		else
		{
			Application.LoadLevel("scMenu");
		}
	}
	
	void ShowLeaderBoard()
	{
		leaderBoardAr = new GameObject[ga.ScoreTop5.Length];
		for( int ii = 0 ; ii < ga.ScoreTop5.Length ; ii++)
		{
			GameObject tmpLB=(GameObject)Instantiate(Resources.Load("Menu/LBPlayerItem"));
			tmpLB.GetComponent<LBPlayerItem>().Score=ga.ScoreTop5[ii].score;
			tmpLB.GetComponent<LBPlayerItem>().PlayerName=ga.ScoreTop5[ii].PlayerName;
			// Every row whose name matches the configured player is red, duplicates included.
			if(ga.ScoreTop5[ii].PlayerName==Config.Cfg.PlayerName)
			{
				tmpLB.GetComponent<LBPlayerItem>().ColorText=Color.red;
			}
			tmpLB.GetComponent<LBPlayerItem>().Order=ii+1;
			// Update overwrites this position every frame.
			tmpLB.transform.localPosition = new Vector3(500, 200-(ii*50), 0);
			
			leaderBoardAr[ii] = tmpLB;
		}
		leaderBoardLoaded = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The flag keeps the rows from being rebuilt every frame.
		if( ga.ScoreTop5!=null && !leaderBoardLoaded )
		{
			ShowLeaderBoard();
		}
		
		if( Input.GetButtonDown("Fire1" ) )
		{
			dragging = true;
			screenPoint = Camera.main.WorldToScreenPoint( gameObject.transform.position );
			offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint( 
			new Vector3( Input.mousePosition.x, Input.mousePosition.y, screenPoint.z ) );
			// Resetting this at the press makes the first drag delta start from the press point.
			lastMousePosition = Input.mousePosition;
		}

		if( Input.GetMouseButton( 0 ) && dragging )
		{
			Vector3 curPos = new Vector3( Input.mousePosition.x, Input.mousePosition.y, screenPoint.z );
			Vector3 newPosition = Camera.main.ScreenToWorldPoint( curPos ) + offset;
			transform.position = new Vector3( transform.position.x, newPosition.y, transform.position.z );
		}
		else
		{
			dragging = false;
		}
		
		if( dragging )
		{
			mouseDelta = Input.mousePosition - lastMousePosition;
			lastMousePosition = Input.mousePosition;
		}
		else
		{
			// For example, at 60 fps smooth is about 0.033, so a release delta of 20 becomes about
			// 19.3, then 18.7 and so on, each added to y until it falls to 0.1 or below.
			if( Mathf.Abs( mouseDelta.y ) > 0.1 )
			{
				float smooth = Time.deltaTime * 2.0f;
				mouseDelta = Vector3.Lerp( mouseDelta, Vector3.zero, smooth );
				transform.position = new Vector3( transform.position.x, transform.position.y + mouseDelta.y, transform.position.z );
			}
	  		else
	  		{
	    		mouseDelta = Vector3.zero;	
	  		}
		}
		
		// Limit object's position
		if( transform.position.y < uperLimitY )
		{
			transform.position = new Vector3( transform.position.x, uperLimitY, transform.position.z );
		}
		
		// Limit object's position
		if( transform.position.y > lowerLimitY )
		{
			transform.position = new Vector3( transform.position.x, lowerLimitY, transform.position.z );;
		}
		
		// Public mirrors of the board's state, refreshed each frame.
		pos = transform.position.y;
		speed = Mathf.Abs( mouseDelta.y );
		
		if( leaderBoardAr != null )
		{
			for( int ii = 0; ii < leaderBoardAr.Length; ii++)
			{
				if( leaderBoardAr[ii] != null )
				{
					// Row ii sits at 350 + board y − 50·ii; with the board at −200, row 2 is at
					// y=50.
					leaderBoardAr[ii].transform.position = new Vector3( 0.0f, (350.0f) + transform.position.y - ( ii* 50.0f ), 0.0f );
				}
			}
		}
	}
}
