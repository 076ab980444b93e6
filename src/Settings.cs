/*
 * Drives the settings corner of the menu. Start loads the saved config, starts or mutes the music
 * on the main camera's audio and binds the buttons, then InitButtons makes the sound and music
 * sprites match the config. The settings button fans the option buttons out or folds them away
 * with a tween sequence. Sound and music toggles flip, save and reload the config and swap
 * sprites; reset opens a confirm dialog that locks every button until yes or no is pressed.
 */
using UnityEngine;
using Holoville.HOTween;

public class Settings : MonoBehaviour
{
    bool _bSet;
    Button _btnSettings;
    Button _btnSound;
    Button _btnMusic;
    Button _btnReset;
    Button _btnNoADS;
    GameObject _objResetAsk;
    Button _btnResetYes;
    Button _btnResetNo;
    Button _btnPlay;

    // Use this for initialization
    void Start()
    {
        // The config must be loaded before MusicOn is read here and before InitButtons runs at the
        // end.
        Config.ReadCfg();
        Camera.main.audio.mute = !Config.Cfg.MusicOn;
        if (Config.Cfg.MusicOn)
        {
            Camera.main.audio.Play();
        }
        HOTween.Init(false, true, true);
        GameObject go;
        go = GameObject.Find("btnSettings");
        _btnSettings = go.GetComponent<Button>();
        _btnSettings.MouseUpAsButtonEvent += BtnSetting_OnMouseUpAsButton;

        go = GameObject.Find("btnSound");
        _btnSound = go.GetComponent<Button>();
        _btnSound.MouseUpAsButtonEvent += BtnSound_OnMouseUpAsButton;

        go = GameObject.Find("btnMusic");
        _btnMusic = go.GetComponent<Button>();
        _btnMusic.MouseUpAsButtonEvent += BtnMusic_OnMouseUpAsButton;

        go = GameObject.Find("btnReset");
        _btnReset = go.GetComponent<Button>();
        _btnReset.MouseUpAsButtonEvent += BtnReset_OnMouseUpAsButton;

        go = GameObject.Find("btnNoADS");
        _btnNoADS = go.GetComponent<Button>();
        _btnNoADS.MouseUpAsButtonEvent += BtnNoADS_OnMouseUpAsButton;

        _objResetAsk = GameObject.Find("ResetAsk");

        go = GameObject.Find("btnResetYes");
        _btnResetYes = go.GetComponent<Button>();
        _btnResetYes.MouseUpAsButtonEvent += BtnResetYes_OnMouseUpAsButton;

        go = GameObject.Find("btnResetNo");
        _btnResetNo = go.GetComponent<Button>();
        _btnResetNo.MouseUpAsButtonEvent += BtnResetNo_OnMouseUpAsButton;

        // Play gets no handler; it is kept only so the reset dialog can disable and re-enable it.
        go = GameObject.Find("btnPlay");
        _btnPlay = go.GetComponent<Button>();

        InitButtons();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The scene's sprites show each setting as on, so a sprite swap is needed only for a setting
    /// that is off; two swaps cancel out.
    /// </summary>
    void InitButtons()
    {
        if (!Config.Cfg.SoundOn)
            SwitchSound();

        if (!Config.Cfg.MusicOn)
            SwitchMusic();
    }

    void SwitchSound()
    {
        Sprite sp = _btnSound.Normal;
        _btnSound.Normal = _btnSound.Over;
        _btnSound.Over = sp;
        _btnSound.Refresh();
    }

    void SwitchMusic()
    {
        Sprite sp = _btnMusic.Normal;
        _btnMusic.Normal = _btnMusic.Over;
        _btnMusic.Over = sp;
        _btnMusic.Refresh();
    }

    void OnDestroy()
    {
        _btnSettings.MouseUpAsButtonEvent -= BtnSetting_OnMouseUpAsButton;
        _btnSound.MouseUpAsButtonEvent -= BtnSound_OnMouseUpAsButton;
        _btnMusic.MouseUpAsButtonEvent -= BtnMusic_OnMouseUpAsButton;
        _btnReset.MouseUpAsButtonEvent -= BtnReset_OnMouseUpAsButton;
        _btnNoADS.MouseUpAsButtonEvent -= BtnNoADS_OnMouseUpAsButton;
        _btnResetYes.MouseUpAsButtonEvent -= BtnResetYes_OnMouseUpAsButton;
        _btnResetNo.MouseUpAsButtonEvent -= BtnResetNo_OnMouseUpAsButton;
    }

    /// <summary>
    /// Sequence tweens run one after another at 0.15 s each. Opening moves music, sound and the
    /// rest to y -120, 0, 120 and, while ads are on, 240, so the fan takes 0.45 s with ads off and
    /// 0.6 s otherwise. With ads off the no-ads button stays folded and reset takes its 120 slot.
    /// </summary>
    void BtnSetting_OnMouseUpAsButton()
    {
        Sequence sequence = new Sequence(new SequenceParms());
        if (!_bSet)
        {
            sequence.Append(HOTween.To(_btnMusic.transform, 0.15f, new TweenParms().Prop("position", new Vector3(-300f, -120f, 0f)).Ease(EaseType.EaseOutSine)));
            sequence.Append(HOTween.To(_btnSound.transform, 0.15f, new TweenParms().Prop("position", new Vector3(-300f, 0f, 0f)).Ease(EaseType.EaseOutSine)));
            if (Config.Cfg.No_ADS)
            {
                sequence.Append(HOTween.To(_btnReset.transform, 0.15f, new TweenParms().Prop("position", new Vector3(-300f, 120f, 0f)).Ease(EaseType.EaseOutSine)));
            }
            else
            {
                sequence.Append(HOTween.To(_btnNoADS.transform, 0.15f, new TweenParms().Prop("position", new Vector3(-300f, 120f, 0f)).Ease(EaseType.EaseOutSine)));
                sequence.Append(HOTween.To(_btnReset.transform, 0.15f, new TweenParms().Prop("position", new Vector3(-300f, 240f, 0f)).Ease(EaseType.EaseOutSine)));
            }
            _bSet = true;
        }
        else
        {
            // Folding sends every button, no-ads included, to y -250, taking 0.6 s.
            sequence.Append(HOTween.To(_btnMusic.transform, 0.15f, new TweenParms().Prop("position", new Vector3(-300f, -250f, 0f)).Ease(EaseType.EaseOutSine)));
            sequence.Append(HOTween.To(_btnSound.transform, 0.15f, new TweenParms().Prop("position", new Vector3(-300f, -250f, 0f)).Ease(EaseType.EaseOutSine)));
            sequence.Append(HOTween.To(_btnNoADS.transform, 0.15f, new TweenParms().Prop("position", new Vector3(-300f, -250f, 0f)).Ease(EaseType.EaseOutSine)));
            sequence.Append(HOTween.To(_btnReset.transform, 0.15f, new TweenParms().Prop("position", new Vector3(-300f, -250f, 0f)).Ease(EaseType.EaseOutSine)));

            _bSet = false;
        }
        sequence.Play();
    }

    void BtnSound_OnMouseUpAsButton()
    {
        // The flipped value is saved and read back before the sprite swap, so the button reflects
        // the stored state.
        Config.Cfg.SoundOn = !Config.Cfg.SoundOn;
        Config.SaveCfg();
        Config.ReadCfg();
        SwitchSound();
    }

    void BtnMusic_OnMouseUpAsButton()
    {
        Config.Cfg.MusicOn = !Config.Cfg.MusicOn;
        Config.SaveCfg();
        Config.ReadCfg();
        SwitchMusic();
        // Muting follows the new value; playback restarts only when music was switched on.
        Camera.main.audio.mute = !Config.Cfg.MusicOn;
        if (Config.Cfg.MusicOn)
        {
            Camera.main.audio.Play();
        }
    }

    /// <summary>
    /// Every menu button is disabled while the confirm dialog slides to the centre over 0.25 s, so
    /// nothing else can be pressed until yes or no.
    /// </summary>
    void BtnReset_OnMouseUpAsButton()
    {
        _btnMusic.Enable = false;
        _btnSound.Enable = false;
        _btnReset.Enable = false;
        _btnPlay.Enable = false;
        _btnNoADS.Enable = false;
        _btnSettings.Enable = false;

        HOTween.To(_objResetAsk.transform, 0.25f, new TweenParms().Prop("position", new Vector3(0f, 0f, 0f)).Ease(EaseType.EaseOutSine));
    }

    void BtnResetYes_OnMouseUpAsButton()
    {
        // Swapping back the sprites of the settings that are off lets InitButtons start again from
        // the scene's look.
        InitButtons();
        // After the defaults are saved and read back, the second InitButtons applies the off look
        // for any setting the defaults leave off.
        Config.ResetCfg();
        Config.SaveCfg();
        Config.ReadCfg();
        InitButtons();
        Camera.main.audio.mute = !Config.Cfg.MusicOn;
        // Play is skipped when the source is already playing, so music that stayed on is not
        // restarted.
        if (Config.Cfg.MusicOn && !Camera.main.audio.isPlaying)
        {
            Camera.main.audio.Play();
        }
        _btnMusic.Enable = true;
        _btnSound.Enable = true;
        _btnReset.Enable = true;
        _btnPlay.Enable = true;
        _btnNoADS.Enable = true;
        _btnSettings.Enable = true;
        // Fires the settings handler, which flips _bSet and runs the opposite tween, folding the
        // fan when it was open.
        _btnSettings.ForceOnMouseUpAsButton();
        HOTween.To(_objResetAsk.transform, 0.25f, new TweenParms().Prop("position", new Vector3(0f, 900f, 0f)).Ease(EaseType.EaseOutSine));
    }

    void BtnResetNo_OnMouseUpAsButton()
    {
        _btnMusic.Enable = true;
        _btnSound.Enable = true;
        _btnReset.Enable = true;
        _btnNoADS.Enable = true;
        _btnPlay.Enable = true;
        _btnSettings.Enable = true;
        _btnSettings.ForceOnMouseUpAsButton();
        HOTween.To(_objResetAsk.transform, 0.25f, new TweenParms().Prop("position", new Vector3(0f, 900f, 0f)).Ease(EaseType.EaseOutSine));
    }

    void BtnNoADS_OnMouseUpAsButton()
    {
        GameObject goADS = GameObject.Find("Advertisement");
        Advertisement objADS = goADS != null ? goADS.GetComponent<Advertisement>() : null;
        if (objADS != null)
        {
            objADS.HideBigBanner();
        }

        // RESET_SCREEN tells the purchase screen's Update to lay out its offer once its text
        // objects exist.
        Globals.ADSMarketStte = Globals.eADSMarketState.RESET_SCREEN;
        Application.LoadLevel("scNoAdvertisement");
    }
}
