/*
 * Copies one serialized string into every TextMesh among this object's children, in play and edit
 * mode alike.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class TextDecor : MonoBehaviour
{
    bool _updateText;
    [SerializeField]
    string _text;

    protected TextMesh[] _textMesh;

    [SerializeField]
    public string Text
    {
        get
        {
            return _text;
        }
        set
        {
            _text = value;
            _updateText = true;
        }
    }

    void Start()
    {
        _textMesh = GetComponentsInChildren<TextMesh>();
        if (_textMesh != null && !String.IsNullOrEmpty(_text))
        {
            for (int i = 0; i < _textMesh.Length; i++)
            {
                _textMesh[i].text = _text;
            }
        }
    }

    /// <summary>
    /// Once Text has been assigned the flag stays set, so every later frame rewrites all child
    /// meshes.
    /// </summary>
    void Update()
    {
        if (_updateText)
        {
            for (int i = 0; i < _textMesh.Length; i++)
            {
                _textMesh[i].text = _text;
            }
        }
    }
}
