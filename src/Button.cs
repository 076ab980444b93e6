/*
 * A clickable sprite button. Start caches the SpriteRenderer and every child TextMesh, then passes
 * the serialized text through MultiLangManager.GetText into all labels. Assigning Text does the
 * same lookup and sets a flag that makes Update copy the text into the labels. A press shows the
 * Over sprite and a release shows Normal, and with three or more labels both also move them. A
 * completed click while Enable is true loads Scene if it is set, then raises MouseUpAsButtonEvent
 * for subscribers such as LeaderBoard.
 */
using System;
using UnityEngine;


[ExecuteInEditMode()]
public class Button : MonoBehaviour
{
	public Sprite Normal = null;
	public Sprite Over = null;
	public String Scene;
	public Boolean Enable = true;

	private Boolean _updateText;
	
    [SerializeField]
		private String _text;
		
		[SerializeField]
		public String Text
		{
			get
			{
				return _text;
			}
			set
			{
				// The value is stored after the language lookup, so the getter returns the
				// looked-up string, not the assigned one.
				_text=MultiLangManager.GetText(value);
				// Nothing shown clears this flag, so after the first assignment every frame
				// rewrites all labels.
				_updateText=true;
			}
		}

	public delegate void EventHandler_MouseUpAsButton();
	public event EventHandler_MouseUpAsButton MouseUpAsButtonEvent;
	
	protected SpriteRenderer _r;
	protected TextMesh[] _textMesh;
	
	// Use this for initialization
  void Start ()
	{
     	_r = GetComponent<SpriteRenderer>();
    	_textMesh = GetComponentsInChildren<TextMesh>( );

      if(_textMesh!=null && !String.IsNullOrEmpty(_text))
			{
			   	_text = MultiLangManager.GetText(_text);
					for ( int ii = 0; ii < _textMesh.Length; ii++ )
					   _textMesh[ii].text = _text; 
			}
  }
	
	// Update is called once per frame
	void Update()
	{
		if(_updateText)
		{
			for ( int ii = 0; ii < _textMesh.Length; ii++ )
				_textMesh[ii].text = _text; 
		}
	}
	
	// OnMouseDown : สำหรับการแสดงผล การกดปุ่ม
	void OnMouseDown()
	{
	  if( Enable )
		{
    	if( _textMesh!=null && _textMesh.Length >= 3 )
      {
				// The pressed look moves the first three child TextMesh entries; a button with
				// fewer text children keeps its labels still.
				_textMesh[0].renderer.material.color = new Color( 1.0f, 0.0f, 0.0f, 0.8f );
				_textMesh[0].transform.localPosition = new Vector3( 2.0f, -2.0f, 0.0f );
				_textMesh[1].transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				_textMesh[2].transform.localPosition = new Vector3( 4.0f, -4.0f, 0.0f );
			}
			
			// The release handler restores Normal.
			_r.sprite = Over;
		}
	}

	// OnMouseUp : สำหรับการแสดงผล เมื่อไม่ได้กดปุ่ม
	void OnMouseUp()
	{
		if( Enable )
    {
    	if(_textMesh!=null && _textMesh.Length >= 3)
			{
				_textMesh[0].renderer.material.color = new Color( 1.0f, 0.0f, 0.0f, 1.0f );
				_textMesh[0].transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				_textMesh[1].transform.localPosition = new Vector3( -2.0f, 2.0f, 0.0f );
				_textMesh[2].transform.localPosition = new Vector3( 2.0f, -2.0f, 0.0f );		
			}
			
			_r.sprite = Normal;
    }
	}

	// OnMouseUpAsButton : ทำหน้าที ่โหลดหน้าถัดไป
	void OnMouseUpAsButton()
	{
		if( Enable )
    {
    	if( !String.IsNullOrEmpty( Scene ) )
      	Application.LoadLevel( Scene );
			
			// The event is null until something subscribes.
			if(MouseUpAsButtonEvent!=null)
				MouseUpAsButtonEvent();
		}
	}

	/// <summary>
	/// Only the sprite is reset; label positions and colour stay as they are.
	/// </summary>
	public void Refresh()
	{
		_r.sprite = Normal;
	}

	/// <summary>
	/// Runs the same click path from code, so Enable still gates it.
	/// </summary>
	public void ForceOnMouseUpAsButton()
	{
		OnMouseUpAsButton();
	}
}
