/*
 * A tile for one level set. When unlocked it hides its lock overlay, and when locked it greys its
 * image. Update enlarges the image as the tile nears y=0. A click while unlocked, and not during a
 * Drag scroll, stores Set and opens the level menu.
 */
using System;
using UnityEngine;


public class ButtonSet : MonoBehaviour
{
	public int Set = 1;
	private GameObject _image;
	private GameObject _lock;
	public Boolean Locked = true;
	
	void Start ()
	{
    	_image = gameObject.FindChildByName("Image");
    	_lock = gameObject.FindChildByName("Lock");
		
		if( !Locked )
		{
			_lock.renderer.enabled = false;
		}
		else
		{
			_image.GetComponent<SpriteRenderer>().color = new Color( 0.5f, 0.5f, 0.5f, 1.0f );
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( transform.position.y < 100 && transform.position.y > -100 )
		{
			// For example, y=50 gives 0.05 and a scale of 1.05, y=0 gives 1.1, and past ±100 the
			// scale is 1.
			float tmp = Math.Abs( transform.position.y ) / 1000;
			
			_image.transform.localScale = new Vector3( 1.1f - tmp, 1.1f - tmp, 1 );
		}
		else
		{
			_image.transform.localScale = new Vector3( 1, 1, 1 );
		}
	}
		
	// OnMouseUpAsButton : ทำหน้าที ่โหลดหน้าเลือกหน้าที่ต้องการเล่น
	void OnMouseUpAsButton()
	{
  		// Drag.CanTouch is false while the carousel scrolls, so releasing after a drag opens
  		// nothing.
  		if( Drag.CanTouch && !Locked )
    	{
	    	Game.LevelSet = Set;
    	    Application.LoadLevel("scMenuLevelSelect");
	  	}
	}
}
