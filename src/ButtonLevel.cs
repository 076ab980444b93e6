/*
 * A level-select tile. Start caches the renderer, all child TextMeshes and the "Score" and "Lock"
 * children. It shows the Lock sprite when Locked and otherwise hides the lock overlay, and it
 * hides the score when Score is zero or less. A positive Robots count lights up to three winner
 * sprites. Update rewrites the score and level labels every frame. Press and release move the
 * labels only when the tile is unlocked, and a click sets Game.LevelNo before loading Scene.
 */
using System;
using UnityEngine;

public class ButtonLevel : MonoBehaviour
{
	public Sprite Normal = null;
	public Sprite Over = null;
   	public Sprite Lock = null;
  	public String Scene;
  	public Boolean Locked = false;
  	public int Score = 0;
  	public int Level = 0;
  	public int Robots = 0;
  	
  	private SpriteRenderer _r;
  	private TextMesh _scoreText;
  	private TextMesh[] _levelText;
	private GameObject _lock;

	// Use this for initialization
 	void Start ()
 	{
    	_r = GetComponent<SpriteRenderer>();
    	// Entries 0, 2 and 3 are used as level labels and entry 1 is never written here, so the
    	// tile needs at least four TextMesh children.
    	_levelText = gameObject.GetComponentsInChildren<TextMesh>( );
		GameObject childObj = gameObject.FindChildByName("Score");
    	_scoreText = childObj.GetComponent<TextMesh>( );
		    	
    	_lock = gameObject.FindChildByName("Lock");
    	
    	if( Locked )
    	{
      		_r.sprite = Lock;
    	}
    	else
    	{
    	  	_lock.renderer.enabled = false;
    	}

		// The renderer stays hidden but Update still writes the number, so a later positive Score
		// stays invisible.
		if(Score <= 0 )
		{
	    	_scoreText.renderer.enabled = false;
		}
		
		// Robots
	  	if(Robots > 0)
	  		gameObject.FindChildByName("Robots").FindChildByName("Winner1").GetComponent<SpriteRenderer>().color= new Color(255,255,255,255);
	  	// The checks are independent thresholds: Robots 2 lights Winner1 and Winner2, and any
	  	// value above 3 acts like 3.
	  	if(Robots > 1)
	  		gameObject.FindChildByName("Robots").FindChildByName("Winner2").GetComponent<SpriteRenderer>().color= new Color(255,255,255,255);
	  	if(Robots > 2)
	  		gameObject.FindChildByName("Robots").FindChildByName("Winner3").GetComponent<SpriteRenderer>().color= new Color(255,255,255,255);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Written every frame, so Score or Level changed after Start still shows.
		_scoreText.text = Score.ToString();
		
		_levelText[0].text = Level.ToString();
		_levelText[2].text = Level.ToString();
		_levelText[3].text = Level.ToString();
	}

	// OnMouseDown : สำหรับการแสดงผล การกดปุ่ม
  	void OnMouseDown ()
  	{
    	// A locked tile ignores presses, so its sprite stays Lock.
    	if( !Locked )
      	{
			_r.sprite = Over;
			_levelText[0].transform.localPosition = new Vector3( 2.0f, 4.0f, 0.0f );
	      	_levelText[2].transform.localPosition = new Vector3( 0.0f, 6.0f, 0.0f );
			_levelText[3].transform.localPosition = new Vector3( 4.0f, 2.0f, 0.0f );
			_scoreText.transform.localPosition = new Vector3( 2.0f, -39.0f, -0.1f );
   		}
  	}

	// OnMouseUp : สำหรับการแสดงผล เมื่อไม่ได้กดปุ่ม
	void OnMouseUp ()
	{
    	if( !Locked )
    	{
      		_r.sprite = Normal;
			_levelText[0].renderer.material.color = new Color( 1.0f, 0.0f, 0.0f, 1.0f );
			_levelText[0].transform.localPosition = new Vector3( 0.0f, 5.0f, 0.0f );
			_levelText[2].transform.localPosition = new Vector3( -2.0f, 7.0f, 0.0f );
			_levelText[3].transform.localPosition = new Vector3( 2.0f, 3.0f, 0.0f );
			_scoreText.transform.localPosition = new Vector3( 0.0f, -38.0f, -0.1f );
		}
	}

	// OnMouseUpAsButton : ทำหน้าที ่โหลดหน้าถัดไป
	void OnMouseUpAsButton ()
	{
	    if( !Locked )
	    {
			// Set even when Scene is empty, so the next scene can read which level was chosen.
			Game.LevelNo = Level;
	      	// As in Button, an empty Scene loads nothing.
	      	if( !String.IsNullOrEmpty( Scene ) )
	       		Application.LoadLevel( Scene );
	    }
	}
}
