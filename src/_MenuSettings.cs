/*
 * Start binds seven named Button objects to handlers, and the sound, music and difficulty handlers
 * change Config.Cfg, save it and refresh the labels. The reset button slides the MenuReset panel
 * from HidePositionY down to 0, and Update keeps the other buttons disabled while the panel is
 * fully shown. No slides the panel back up. Yes resets and saves the configuration and snaps the
 * panel to hidden.
 */
using UnityEngine;

public class _MenuSettings : MonoBehaviour
{
    public enum eState
    {
        HIDE,
        COMING,
        VISIBLE,
        LEAVING,
    }

    /// <summary>
    /// Starts as HIDE, the enum's first value, so the first Update moves the panel to
    /// HidePositionY.
    /// </summary>
    eState _state;
    float _fY;
    public float HidePositionY = 900f;
    /// <summary>
    /// Units per second; with the default HidePositionY of 900, the panel takes 0.3 seconds to
    /// slide in or out.
    /// </summary>
    float _speed = 3000f;
    Button _btnDifficulty;
    Button _btnSound;
    Button _btnMusic;
    Button _btnReset;
    Button _btnCredits;
    Button _btnResetYes;
    Button _btnResetNo;
    GameObject _objMenuReset;
   
    void Start()
    {
        GameObject go;

        // GameObject.Find only returns an active object with this exact name; a missing one fails
        // on the next line.
        go = GameObject.Find("btnDifficulty");
        _btnDifficulty  = go.GetComponent<Button>();
        _btnDifficulty.MouseUpAsButtonEvent += BtnDifficulty_OnMouseUpAsButton;

        go = GameObject.Find("btnSound");
        _btnSound = go.GetComponent<Button>();
        _btnSound.MouseUpAsButtonEvent += BtnSound_OnMouseUpAsButton;

        go = GameObject.Find("btnMusic");
        _btnMusic = go.GetComponent<Button>();
        _btnMusic.MouseUpAsButtonEvent += BtnMusic_OnMouseUpAsButton;

        go = GameObject.Find("btnReset");
        _btnReset = go.GetComponent<Button>();
        _btnReset.MouseUpAsButtonEvent += BtnReset_OnMouseUpAsButton;

        go = GameObject.Find("btnCredits");
        _btnCredits = go.GetComponent<Button>();
        _btnCredits.MouseUpAsButtonEvent += BtnCredits_OnMouseUpAsButton;

        go = GameObject.Find("btnResetYes");
        _btnResetYes = go.GetComponent<Button>();
        _btnResetYes.MouseUpAsButtonEvent += BtnResetYes_OnMouseUpAsButton;

        go = GameObject.Find("btnResetNo");
        _btnResetNo = go.GetComponent<Button>();
        _btnResetNo.MouseUpAsButtonEvent += BtnResetNo_OnMouseUpAsButton;

        _objMenuReset = GameObject.Find("MenuReset");

        InitTexts();
    }

    void Update()
    {
        switch (_state)
        {
            case eState.HIDE:
                _fY = HidePositionY;
                // Re-enabled every frame while hidden. During COMING and LEAVING the buttons keep
                // their state, so they stay enabled while the panel slides in and disabled while
                // it slides out.
                _btnReset.Enable = true;
                _btnMusic.Enable = true;
                _btnSound.Enable = true;
                _btnDifficulty.Enable = true;
                _btnCredits.Enable = true;
                break;

            case eState.COMING:            
                _fY -= Time.deltaTime * _speed;
                // Clamped to exactly 0 before switching, so the panel never overshoots its shown
                // position.
                if (_fY < 0f)
                {
                    _fY = 0f;
                    _state = eState.VISIBLE;
                }
                break;

            case eState.VISIBLE:
                _btnReset.Enable = false;
                _btnMusic.Enable = false;
                _btnSound.Enable = false;
                _btnDifficulty.Enable = false;
                _btnCredits.Enable = false;
                break;

            case eState.LEAVING:
                _fY += Time.deltaTime * _speed;
                if (_fY > HidePositionY)
                {
                    _fY = HidePositionY;
                    _state = eState.HIDE;
                }
                break;
        }
        // The panel follows this object's x and always gets z 0.
        _objMenuReset.transform.position = new Vector3(transform.position.x, _fY, 0f);
    }

    void InitTexts()
    {
        if (Config.Cfg.SoundOn)
            _btnSound.Text = "Sound ON";
        else
            _btnSound.Text = "Sound OFF";

        if (Config.Cfg.MusicOn)
            _btnMusic.Text = "Music ON";
        else
            _btnMusic.Text = "Music OFF";

        switch (Config.Cfg.Difficulty)
        {
            case 0:
                _btnDifficulty.Text = "Easy";
                break;

            case 1:
                _btnDifficulty.Text = "Medium";
                break;

            case 2:
                _btnDifficulty.Text = "Hard";
                break;

            // Any value outside 0 to 2 is labelled Easy.
            default:
                _btnDifficulty.Text = "Easy";
                break;
        }

    }

    /// <summary>
    /// Unsubscribes each handler added in Start, so the buttons no longer call into this destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        _btnDifficulty.MouseUpAsButtonEvent -= BtnDifficulty_OnMouseUpAsButton;
        _btnSound.MouseUpAsButtonEvent      -= BtnSound_OnMouseUpAsButton;
        _btnMusic.MouseUpAsButtonEvent      -= BtnMusic_OnMouseUpAsButton;
        _btnReset.MouseUpAsButtonEvent      -= BtnReset_OnMouseUpAsButton;
        _btnCredits.MouseUpAsButtonEvent    -= BtnCredits_OnMouseUpAsButton;
        _btnResetYes.MouseUpAsButtonEvent   -= BtnResetYes_OnMouseUpAsButton;
        _btnResetNo.MouseUpAsButtonEvent    -= BtnResetNo_OnMouseUpAsButton;
    }

    private void BtnDifficulty_OnMouseUpAsButton()
    {
        Config.Cfg.Difficulty++;
        // Cycles 0, 1, 2 and back: from 2 the increment gives 3, which wraps to 0.
        if (Config.Cfg.Difficulty > 2)
            Config.Cfg.Difficulty = 0;

        Config.SaveCfg();
        InitTexts();
    }

    private void BtnSound_OnMouseUpAsButton()
    {
        Config.Cfg.SoundOn = !Config.Cfg.SoundOn;
        Config.SaveCfg();
        InitTexts();
    }

    private void BtnMusic_OnMouseUpAsButton()
    {
        Config.Cfg.MusicOn = !Config.Cfg.MusicOn;
        Config.SaveCfg();
        InitTexts();
    }

    private void BtnReset_OnMouseUpAsButton()
    {
        _state = eState.COMING;
    }

    private void BtnResetYes_OnMouseUpAsButton()
    {
        // Saving after the reset writes the reset values, and the labels are then refreshed to
        // match.
        Config.ResetCfg();
        Config.SaveCfg();  
        InitTexts();
        // Setting HIDE directly skips the slide-out, so the panel jumps back to HidePositionY on
        // the next frame.
        _state = eState.HIDE;
    }

    private void BtnResetNo_OnMouseUpAsButton()
    {
        _state = eState.LEAVING;
    }

    private void BtnCredits_OnMouseUpAsButton()
    {
    }

}
