using System;
using UnityEngine;

[RequireComponent(typeof(MeshCollider))]
public class Drag : MonoBehaviour 
{
	// State of menu set
	public enum eState
	{
		ROLLING = 1,
		ENDING = 2,
		STOP = 3
	};
	
	private int res = 0;
	private Vector3 screenPoint;
	private Vector3 offset;
	private bool dragging;
	private Vector3 endPosition;
	private Vector3 currPosition;
	private float length;
	private int direction = 0;
	private Vector3 startScreenPoint;
	
	/// <summary>
	/// Static so the carousel reopens where it was last left.
	/// </summary>
	public static float Position = -100.0f;
	public float uperLimitY = -200.0f;
	public float lowerLimitY = 2306.0f;
	public static float Speed;
	
	private Vector3 mouseDelta = Vector3.zero;
	private Vector3 lastMousePosition = Vector3.zero;
	private GameObject[] _sets = new GameObject[10];

	// Variables for capture touch position
	private float _fMouseOffset;
	private float _fDeltaTime;
	private eState _state;
	
	public static Boolean CanTouch = true;

	// Use this for initialization
	void Start () 
	{
		transform.position = new Vector3( transform.position.x, Position, transform.position.z );
		
		// Only Set1 to Set5 are looked up; the rest of the ten slots stay null and every loop
		// below stops at index 4.
		for( int ii = 0 ; ii < 5 ; ii++)
			_sets[ii] = GameObject.Find( string.Format( "Set{0}", ( ii + 1 ) ) );
		
		mouseDelta = Vector3.zero;
		_state = eState.ROLLING;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// When click and hold down mouse
		if( Input.GetButtonDown( "Fire1" ) )
		{
			CanTouch = true;
			dragging = true;
			screenPoint = Camera.main.WorldToScreenPoint( gameObject.transform.position );
			offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint( 
			new Vector3( Input.mousePosition.x, Input.mousePosition.y, screenPoint.z ) );
			startScreenPoint = new Vector3( Input.mousePosition.x, Input.mousePosition.y, screenPoint.z );
			lastMousePosition = Input.mousePosition;
			
			_state = eState.ROLLING;
			_fDeltaTime = 0.0f;
		}

		// When moving mouse
		if( Input.GetMouseButton( 0 ) && dragging )
		{
			Vector3 curPos = new Vector3( Input.mousePosition.x, Input.mousePosition.y, screenPoint.z );
			Vector3 newPosition = Camera.main.ScreenToWorldPoint( curPos ) + offset;
			transform.position = new Vector3( transform.position.x, newPosition.y, transform.position.z );
			
			_fMouseOffset = Mathf.Abs( startScreenPoint.y - curPos.y );
			_fDeltaTime += Time.deltaTime;
			
			// A press counts as a drag only after moving over 3 pixels for over 0.1 seconds;
			// shorter or smaller moves still allow a tap.
			if( _fMouseOffset > 3 && _fDeltaTime > 0.1 )
			{
				CanTouch = false;
			}
			
			_state = eState.ROLLING;
		}
		else
		{
			// Release mouse
			dragging = false;
		}

		if( dragging )
		{
			// lastMousePosition is set at the press, so the first frame of a drag measures from
			// there.
			mouseDelta = Input.mousePosition - lastMousePosition;
			lastMousePosition = Input.mousePosition;
			
			// Direct on mouse up or down
			if( mouseDelta.y > 0 )
			{
				direction = 1;
			}
			else if( mouseDelta.y < 0 ) 
			{
				direction = -1;
			}
			else
			{
				direction = 0;
			}
		}
		else
		{
			// Allow touch when stopped and the pointer barely moved
			if( _state == eState.STOP && _fMouseOffset < 3 )
			{
				CanTouch = true;
			}						

			// Start roll to end.
			if( this._state == eState.ROLLING )
            {
            	CanTouch = false;
				currPosition = transform.position;
				// The target is the negated local position of the chosen set, so that set lands at
				// world y 0.
				endPosition = -GetNearestSet().localPosition;
				length = Vector3.Distance ( currPosition, endPosition );
	   			this._state = eState.ENDING;  
            }
			// End roll.
	        else if( _state == eState.ENDING )
	        {
	        	CanTouch = false;
	        	// Lerp with a factor of deltaTime times 5 closes about 8 percent of the gap per
	        	// frame at 60 fps.
	        	float smooth = Time.deltaTime * 5.0f;
				transform.position = Vector3.Lerp ( transform.position, endPosition, smooth );
				
				// Lerp may never land exactly on the target, so within half a unit of it the
				// carousel is put on it.
				if( Mathf.Abs( transform.position.y - endPosition.y ) < 0.5f )
				{
					transform.position = endPosition;
					// Set state to stop.
					_state = eState.STOP;
				}
			}
			
			mouseDelta = Vector3.zero;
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
		
		Position = transform.position.y;
		Speed = Mathf.Abs( mouseDelta.y );
	}
	
	private Transform GetNearestSet()
	{
		// With no movement the nearest set by distance to the world origin wins; otherwise the
		// previous pick steps one set in the drag direction.
		if( direction == 0 )
		{
			float minLength = Mathf.Infinity;

			for( int ii = 0 ; ii < 5 ; ii++)
			{
				var len = ( _sets[ii].transform.position - new Vector3( 0.0f, 0.0f, 0.0f ) ).sqrMagnitude;
				if( len < minLength )
				{
					minLength = len;
					res = ii;
				}
			}
		}
		else
		{
			res = res + direction;
      		// Keeps the index inside the five sets found in Start.
      		if( res > 4 )
        		res = 4;
        	
	       	if( res < 0 )
	       		res = 0;
		}
		
		return _sets[res].transform;
	}
}
