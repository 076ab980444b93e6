/*
 * Runs the social corner of the menu. Start binds the world, two social and leaderboard buttons;
 * the world button fans the other three out or folds them away with a tween sequence. The social
 * buttons open fixed web pages in the browser. The leaderboard button hides the big banner if one
 * is present, sets both level fields to -1 and loads the leaderboard scene.
 */
using UnityEngine;
using Holoville.HOTween;

public class World : MonoBehaviour
{
    bool _bSet;
    Button _btnWorld;
    Button _btnTwiter;
    Button _btnFacebook;
    Button _btnLeaderBoard;
    Button _btnSettings;
    Button _btnPlay;

    // Use this for initialization
    void Start()
    {
        HOTween.Init(false, true, true);
        GameObject go;
        go = GameObject.Find("btnWorld");
        _btnWorld = go.GetComponent<Button>();
        _btnWorld.MouseUpAsButtonEvent += BtnWorld_OnMouseUpAsButton;

        go = GameObject.Find("btnFacebook");
        _btnFacebook = go.GetComponent<Button>();
        _btnFacebook.MouseUpAsButtonEvent += BtnFacebook_OnMouseUpAsButton;

        go = GameObject.Find("btnTwiter");
        _btnTwiter = go.GetComponent<Button>();
        _btnTwiter.MouseUpAsButtonEvent += BtnTwiter_OnMouseUpAsButton;

        go = GameObject.Find("btnLeaderBoard");
        _btnLeaderBoard = go.GetComponent<Button>();
        _btnLeaderBoard.MouseUpAsButtonEvent += BtnLeaderBoard_OnMouseUpAsButton;

        // Settings and play are only looked up, with no handler attached, so OnDestroy has nothing
        // to remove for them.
        go = GameObject.Find("btnSettings");
        _btnSettings = go.GetComponent<Button>();

        go = GameObject.Find("btnPlay");
        _btnPlay = go.GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        _btnWorld.MouseUpAsButtonEvent -= BtnWorld_OnMouseUpAsButton;
        _btnTwiter.MouseUpAsButtonEvent -= BtnTwiter_OnMouseUpAsButton;
        _btnFacebook.MouseUpAsButtonEvent -= BtnFacebook_OnMouseUpAsButton;
        _btnLeaderBoard.MouseUpAsButtonEvent -= BtnLeaderBoard_OnMouseUpAsButton;
    }

    /// <summary>
    /// Each tween starts when the previous one ends, 0.15 s per button and 0.45 s in all. Opening
    /// places the buttons at x 300, y -120, 0 and 120, and folding sends all three to y -250. _bSet
    /// records which way the next press goes.
    /// </summary>
    void BtnWorld_OnMouseUpAsButton()
    {
        Sequence sequence = new Sequence(new SequenceParms());
        if (!_bSet)
        {
            sequence.Append(HOTween.To(_btnFacebook.transform, 0.15f, new TweenParms().Prop("position", new Vector3(300f, -120f, 0f)).Ease(EaseType.EaseOutSine)));
            sequence.Append(HOTween.To(_btnTwiter.transform, 0.15f, new TweenParms().Prop("position", new Vector3(300f, 0f, 0f)).Ease(EaseType.EaseOutSine)));
            sequence.Append(HOTween.To(_btnLeaderBoard.transform, 0.15f, new TweenParms().Prop("position", new Vector3(300f, 120f, 0f)).Ease(EaseType.EaseOutSine)));
            _bSet = true;
        }
        else
        {
            sequence.Append(HOTween.To(_btnFacebook.transform, 0.15f, new TweenParms().Prop("position", new Vector3(300f, -250f, 0f)).Ease(EaseType.EaseOutSine)));
            sequence.Append(HOTween.To(_btnTwiter.transform, 0.15f, new TweenParms().Prop("position", new Vector3(300f, -250f, 0f)).Ease(EaseType.EaseOutSine)));
            sequence.Append(HOTween.To(_btnLeaderBoard.transform, 0.15f, new TweenParms().Prop("position", new Vector3(300f, -250f, 0f)).Ease(EaseType.EaseOutSine)));

            _bSet = false;
        }
        sequence.Play();
    }

    void BtnFacebook_OnMouseUpAsButton()
    {
        Application.OpenURL("https://www.facebook.com/pages/Example-Studio/000000000000000?ref_type=bookmark");
    }

    void BtnTwiter_OnMouseUpAsButton()
    {
        Application.OpenURL("https://twitter.com/Example_Studio");
    }

    void BtnLeaderBoard_OnMouseUpAsButton()
    {
        // The banner is hidden only when an object named Advertisement with that component is in
        // the scene; otherwise the scene loads with no banner call.
        GameObject goADS = GameObject.Find("Advertisement");
        Advertisement objADS = goADS != null ? goADS.GetComponent<Advertisement>() : null;
        if (objADS != null)
        {
            objADS.HideBigBanner();
        }
        Game.LevelNo = -1;
        Game.LevelSet = -1;
        Application.LoadLevel("scLeaderBoard");
    }
}
