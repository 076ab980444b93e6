using System;
using UnityEngine;


[ExecuteInEditMode()]
public class ButtonNickName : MonoBehaviour
{
	public Sprite Normal = null;
	public Sprite Over = null;
	public String Scene;
	public Boolean Enable = true;

	private Boolean _updateText;
	
    /// <summary>
    /// Same text handling as Button: a Text set is pushed to every child TextMesh in Update.
    /// </summary>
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
				_text=MultiLangManager.GetText(value);
				_updateText=true;
			}
		}

	protected SpriteRenderer _r;
	protected TextMesh[] _textMesh;
	
	// Use this for initialization
  void Start ()
	{
     	_r = GetComponent<SpriteRenderer>();
    	_textMesh = GetComponentsInChildren<TextMesh>( );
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
			_r.sprite = Over;
		}
	}

	// OnMouseUp : สำหรับการแสดงผล เมื่อไม่ได้กดปุ่ม
	void OnMouseUp()
	{
		if( Enable )
    	{
    		_r.sprite = Normal;
    	}
	}

	/// <summary>
	/// Kept so ForceOnMouseUpAsButton matches Button; an enabled press does nothing here.
	/// </summary>
	void OnMouseUpAsButton()
	{
		if( Enable )
		{

		}
	}

	public void Refresh()
	{
		_r.sprite = Normal;
	}

	public void ForceOnMouseUpAsButton()
	{
		OnMouseUpAsButton();
	}
}
