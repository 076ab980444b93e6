/*
 * Runs the end-of-level screen. Start reads the level's coin and resource totals from Game and
 * adds them into one score. It compares that score with the stored best for this set and level and
 * with the world record, then saves the best. It then builds one HOTween sequence that counts the
 * coins and each resource into the displayed score; the tween callbacks update the text, play
 * sounds and bring in winner robots as star thresholds are crossed. When the sequence ends,
 * OnScoreComplete starts looping pulses and may offer a nickname button, and OnGUI drives the
 * nickname request through GameAnalytics.PlayerNameState. The three scene buttons load the next
 * level, replay, or return to the menu, hiding the banner ad first.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Expects a GameAnalytics component on the same GameObject: Start begins its coroutines, and OnGUI
/// reads and resets its PlayerNameState on every call.
/// </summary>
public class LevelEnd : MonoBehaviour
{
    [SerializeField]
    public GUISkin MenuGUISkin;

    public AudioClip SoundMoney;
    public AudioClip SoundWinScore;
    public AudioClip SoundWinner;

    private Button _btnNext;
    private Button _btnReplay;
    private Button _btnMenu;

    private bool _bBoom = false;

    /// <summary>
    /// Public and tweened by name: HOTween's Prop("Score", ...) finds this member through its name
    /// string, so renaming it breaks the coin count-up without a compile error.
    /// </summary>
    public int Score = 0;
    /// <summary>
    /// Coins plus water, wood and coal, set once in Start; it drives the record checks and decides
    /// whether the score display is hidden.
    /// </summary>
    public int ScoreSum = 0;

    /// <summary>
    /// Starts at -1, is loaded from Config.Cfg.Results in Start, is raised to ScoreSum on a new
    /// personal best, and is written back before saving.
    /// </summary>
    private int bestScore = -1;
    private string playerName = string.Empty;

	/// <summary>
	/// True only when ScoreSum beats the stored best and is also above half of Level.LevelRecord;
	/// it selects the NewRecord banner.
	/// </summary>
	private bool _bBestScore = false;
    /// <summary>
    /// True when ScoreSum is above GameAnalytics.WorldLevelRecord; it takes precedence over the
    /// personal record banner.
    /// </summary>
    private bool _bWorldScore = false;

    /// <summary>
    /// These three are tweened by name from their starting amount down to 0, while the iResDest
    /// values keep that starting amount, so the update callbacks can compute the points moved so
    /// far as dest minus current.
    /// </summary>
    public int iResCoal = 0;
    public int iResWood = 0;
    public int iResWater = 0;
    private int iResDestCoal;
    private int iResDestWood;
    private int iResDestWater;

    /// <summary>
    /// The shown resource panels in water, wood, coal order, used only to stack them vertically.
    /// </summary>
    private List<GameObject> resList;

    /// <summary>
    /// Each flag makes its winner robot animation run once, even though WinnersRobotAnim is called
    /// on every tween update.
    /// </summary>
    private bool _bRecord1 = false;
    private bool _bRecord2 = false;
    private bool _bRecord3 = false;

    public bool _bEnterNickNameDialog;
    private bool _bShowButtonNickName = false;
    /// <summary>
    /// Tweened by name between 0 and 100 in an endless yoyo once the nickname button appears; OnGUI
    /// uses it to make that button grow and shrink.
    /// </summary>
    public int _intGUIButtonBlink = 0;

    public Texture2D GUIButtonNickNameTexture;
    public Texture2D GUIButtonTexture;
    public Texture2D GUIButtonTextureHover;

    /// <summary>
    /// Only slot 0 is used: it holds the looping-star particle that OnScoreComplete creates and
    /// OnScorePumpComplete restarts.
    /// </summary>
    private GameObject[] _parStars = new GameObject[10];
    /// <summary>
    /// Scale used in GUI.matrix: at 0.5 every GUI rect is drawn at half size, so OnGUI places rects
    /// in a space twice the screen size (hence Screen.height * 2f in the positions).
    /// </summary>
    private Vector3 GUIsF = new Vector3(0.5f, 0.5f, 0.5f);

    /// <summary>
    /// Counts money-sound requests so that PlayAudioMoney plays the clip on every second call
    /// rather than every tween update.
    /// </summary>
    private int stepAudioMoney = 0;
	
    private GameAnalytics ga;

    // Use this for initialization
    void Start()
    {
        // The banner is shown only if an Advertisement object exists in the scene; each button
        // handler hides it again before loading another scene.
        GameObject goADS = GameObject.Find("Advertisement");
        Advertisement ad = goADS != null ? goADS.GetComponent<Advertisement>() : null;
        if (ad != null)
        {
            ad.ShowBigBanner();
        }

        // ga is assigned before anything else uses it, because OnGUI and the nickname flow read
        // ga.PlayerNameState.
        ga = GetComponent<GameAnalytics>();
        StartCoroutine(ga.ProcessFileStateInfo(false));
        StartCoroutine(ga.GetScore(Game.LevelSet, Game.LevelNo));

        // The three button objects must exist under these names: Find returning null would make
        // GetComponent throw and stop the rest of Start.
        GameObject obj = GameObject.Find("btnNext");
        _btnNext = obj.GetComponent<Button>();
        _btnNext.MouseUpAsButtonEvent += new Button.EventHandler_MouseUpAsButton(BtnNext_OnMouseUpAsButton);

        obj = GameObject.Find("btnReplay");
        _btnReplay = obj.GetComponent<Button>();
        _btnReplay.MouseUpAsButtonEvent += new Button.EventHandler_MouseUpAsButton(BtnReplay_OnMouseUpAsButton);
        

        obj = GameObject.Find("btnMenu");
        _btnMenu = obj.GetComponent<Button>();
        _btnMenu.MouseUpAsButtonEvent += new Button.EventHandler_MouseUpAsButton(BtnMenu_OnMouseUpAsButton);

        resList = new List<GameObject>();

        // The current counter and its destination start equal; only the current one is later
        // tweened down to 0.
        iResWater =  iResDestWater = Game.LevelEnd_Water;
        iResWood = iResDestWood = Game.LevelEnd_Wood;
        iResCoal = iResDestCoal = Game.LevelEnd_Coal;

        // A resource with a positive amount shows its number and joins resList; otherwise its
        // panel is moved far off-screen and gets no tween later.
        if (iResWater > 0)
        {
            GameObject.Find("Water").FindChildByName("Capacity").GetComponent<TextDecor>().Text = iResWater.ToString();
            resList.Add(GameObject.Find("Water"));
        }
        else
            GameObject.Find("Water").transform.position = new Vector3(3000, 1000, 0); // hide

        if (iResWood > 0)
        {
            GameObject.Find("Wood").FindChildByName("Capacity").GetComponent<TextDecor>().Text = iResWood.ToString();
            resList.Add(GameObject.Find("Wood"));
        }
        else
            GameObject.Find("Wood").transform.position = new Vector3(3000, 1000, 0); // hide

        if (iResCoal > 0)
        {
            GameObject.Find("Coal").FindChildByName("Capacity").GetComponent<TextDecor>().Text = iResCoal.ToString();
            resList.Add(GameObject.Find("Coal"));
        }
        else
            GameObject.Find("Coal").transform.position = new Vector3(3000, 1000, 0); // hide

        //init
        for (int i = 0; i < resList.Count; i++)
        {
            // Shown panels stack upward in local space: the first at y 150, the second at 220, the
            // third at 290, whichever resources they are.
            resList[i].transform.localPosition = new Vector3(0, 150 + i * 70, 0);
        }
		
        // The coin's side sprites stay hidden until OnScoreComplete turns them back on after the
        // count-up.
        GameObject.Find("Coin").FindChildByName("coinLeft").renderer.enabled = false;
        GameObject.Find("Coin").FindChildByName("coinRight").renderer.enabled = false;

		// Score stays 0 here and is tweened up to scoreDest, the coin count, by the first sequence
		// step.
		int scoreDest = Game.Coin;
        // Example: 40 coins, 5 water, 0 wood and 3 coal give a ScoreSum of 48.
        ScoreSum = scoreDest + iResDestWater + iResDestWood + iResDestCoal;

		// LevelSet and LevelNo are 1-based, so both are shifted to index the results table.
		bestScore = Config.Cfg.Results[Game.LevelSet - 1, Game.LevelNo - 1];
		
        // record
        if (ScoreSum > bestScore && ScoreSum > -1)
        {
            // new record
            if (ScoreSum > Level.LevelRecord / 2)
            {
                // The banner needs more than half the level record, by integer division: with
                // LevelRecord 101 the threshold is 50, so 51 qualifies. A smaller new best is
                // still stored, just without the banner.
                _bBestScore = true;
            }

            // From here on bestScore may equal this run's score, which the later personal-best
            // text relies on.
            bestScore = ScoreSum;
        }

        if (ScoreSum > GameAnalytics.WorldLevelRecord)
        {
            _bWorldScore = true;
        }

        // no winners, no resources
        if (ScoreSum == 0)
        {
            // With nothing earned, the score value is moved off-screen and the completion text is
            // pulled down into its place.
            GameObject.Find("ScoreValue").transform.position = new Vector3(0, 1000, 0);
            GameObject.Find("LevelCompletedText").transform.position = new Vector3(0, 188, 0);
        }

        GameObject.Find("Level").GetComponent<TextMesh>().text = String.Format("Level {0}", Game.LevelNo);
        GameObject.Find("Set").GetComponent<TextMesh>().text = String.Format("Set {0}", Game.LevelSet);

        // Shows the world record as text only when it was not beaten and a positive record is
        // known.
        if (!_bWorldScore && GameAnalytics.WorldLevelRecord > 0)
        {
            GameObject.Find("WorldRecordInfo").transform.localPosition = new Vector2(0, -210);
            GameObject.Find("WorldRecordInfo").GetComponent<TextMesh>().text = string.Format("World Record: {0}", GameAnalytics.WorldLevelRecord);
        }

        // save
        Config.Cfg.Results[Game.LevelSet - 1, Game.LevelNo - 1] = bestScore;
        // The best score, whether changed or not, is written back and saved every time this screen
        // opens.
        Config.SaveCfg();

        // Steps appended to the sequence play one after another, so the order below is the
        // on-screen order: coins, water, wood, coal, banner, score pop, coin drop.
        HOTween.Init();
        Sequence seq = new Sequence();

        // coins anim
        if (Game.Coin > 0)
        {
		    // Raises Score from 0 to the coin count over 0.7 s; OnScoreUpdateCallback shows Score
		    // directly because coins are the base amount.
		    seq.Append(HOTween.To(this, 0.70f, new TweenParms()
                .Prop("Score", scoreDest)
                .OnUpdate(OnScoreUpdateCallback)));
        }

        // resources anim
        if (iResDestWater > 0)
        {
            // Counts water down to 0 linearly; the update callback shows Score plus the water
            // moved so far, and the completion callback adds all of it to Score so the next
            // resource starts from the right base.
            seq.Append(HOTween.To(this, 0.70f, new TweenParms()
                .Prop("iResWater", 0)
                .OnUpdate(OnResWaterUpdateCallback)
                .OnStepComplete(OnResWaterComplete)
                .Ease(EaseType.Linear)));
        }

        if (iResDestWood > 0)
        {
            seq.Append(HOTween.To(this, 0.70f, new TweenParms()
                .Prop("iResWood", 0)
                .OnUpdate(OnResWoodUpdateCallback)
                .OnStepComplete(OnResWoodComplete)
                .Ease(EaseType.Linear)));
        }

        if (iResDestCoal > 0)
        {
            seq.Append(HOTween.To(this, 0.70f, new TweenParms()
                .Prop("iResCoal", 0)
                .OnUpdate(OnResCoalUpdateCallback)
                .OnStepComplete(OnResCoalComplete)));
        }

        // Only one outcome is shown: the world record banner, else the personal record banner,
        // else the stored best as text when it is positive.
        if (_bWorldScore)
        {
            seq.Append(HOTween.To(GameObject.Find("WorldRecord").transform, 0.20f, new TweenParms()
                .Prop("position", new Vector3(0, 300, 0))
                .Ease(EaseType.EaseOutElastic)
                .Ease(EaseType.Linear)));
        }
        else if (_bBestScore)
        {
            seq.Append(HOTween.To(GameObject.Find("NewRecord").transform, 0.20f, new TweenParms()
                .Prop("position", new Vector3(0, 300, 0))
                .Ease(EaseType.EaseOutElastic)
                .Ease(EaseType.Linear)));
        }
        else if (bestScore > 0)
        {
            GameObject.Find("PlayerRecordInfo").transform.localPosition = new Vector2(0, -165);
            GameObject.Find("PlayerRecordInfo").GetComponent<TextMesh>().text = string.Format("Your Best Record: {0}", bestScore);
        }

        if (ScoreSum > 0)
        {
            // These two steps are only added when something was earned, so OnScoreComplete,
            // attached to the coin drop, never runs for a zero score.
            seq.Append(HOTween.To(GameObject.Find("ScoreValue").transform, 0.15f, new TweenParms()
                .Prop("localScale", new Vector3(1f, 1f, 0f))
                .Ease(EaseType.EaseOutElastic)));

            seq.Append(HOTween.To(GameObject.Find("Coin").transform, 0.50f, new TweenParms()
                .Prop("position", new Vector3(0, 150, 0))
                .Ease(EaseType.EaseOutElastic)
                .OnStepComplete(OnScoreComplete)));
        }

        // Nothing animates until Play; the sequence then drives all the callbacks below.
        seq.Play();
    }

    void OnDestroy()
    {
        // A new delegate for the same method and target compares equal to the one added in Start,
        // so these lines do remove the handlers.
        _btnNext.MouseUpAsButtonEvent -= new Button.EventHandler_MouseUpAsButton(BtnNext_OnMouseUpAsButton);
        _btnReplay.MouseUpAsButtonEvent -= new Button.EventHandler_MouseUpAsButton(BtnReplay_OnMouseUpAsButton);
        _btnMenu.MouseUpAsButtonEvent -= new Button.EventHandler_MouseUpAsButton(BtnMenu_OnMouseUpAsButton);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Hides the banner, may show an interstitial, then advances the level. There are 20 levels per
    /// set and 5 sets: level 20 of set 2 becomes set 3 level 1 and opens set selection, and level
    /// 20 of set 5 wraps to set 1 level 1 and loads the game-end scene.
    /// </summary>
    private void BtnNext_OnMouseUpAsButton()
    {
        GameObject goADS = GameObject.Find("Advertisement");
        Advertisement ad = goADS != null ? goADS.GetComponent<Advertisement>() : null;
        if (ad != null)
            ad.HideBigBanner();

        // Show interstisials ad
        if (ad != null)
        {
            ad.ShowInterstisials();
        }

        bool bIsGoMenu = false;
        // Game.LevelNo and LevelSet are changed before the scene loads, so the next scene reads
        // the new values.
        Game.LevelNo++;
        if (Game.LevelNo > 20)
        {
            bIsGoMenu = true;
            Game.LevelSet++;
            Game.LevelNo = 1;

            if (Game.LevelSet > 5)
            {
                Game.LevelSet = 1;
                Game.LevelNo = 1;
                Application.LoadLevel("scGameEnd");
                return;
            }
        }

        if (bIsGoMenu)
        {
            Application.LoadLevel("scMenuSetSelect");
        }
        else
        {
            Application.LoadLevel("scGame");
        }
    }

    /// <summary>
    /// Hides the banner and returns to the main menu scene; the level position is left unchanged.
    /// </summary>
    private void BtnMenu_OnMouseUpAsButton()
    {
        GameObject goADS = GameObject.Find("Advertisement");
        Advertisement ad = goADS != null ? goADS.GetComponent<Advertisement>() : null;
        if (ad != null)
            ad.HideBigBanner();

        // Load in new room
        Application.LoadLevel("scMenu");
    }

    /// <summary>
    /// Replays by reloading the game scene with Game.LevelSet and LevelNo unchanged.
    /// </summary>
    private void BtnReplay_OnMouseUpAsButton()
    {
        GameObject goADS = GameObject.Find("Advertisement");
        Advertisement ad = goADS != null ? goADS.GetComponent<Advertisement>() : null;
        if (ad != null)
            ad.HideBigBanner();

        // Load in new room
        Application.LoadLevel("scGame");
    }

    /// <summary>
    /// Plays the money clip on every second call: the first call only counts to 1, and the second
    /// plays the clip and resets the count to 0.
    /// </summary>
    private void PlayAudioMoney()
    {
        stepAudioMoney++;

        if (stepAudioMoney > 1)
        {
            AudioSource.PlayClipAtPoint(SoundMoney, Vector3.zero);
            stepAudioMoney = 0;
        }
   }

    //----------------------------------

    // bonus water

    private void OnResWaterUpdateCallback()
    {
        PlayAudioMoney();

        GameObject.Find("Water").FindChildByName("Capacity").GetComponent<TextDecor>().Text = iResWater.ToString();

        // Example: coins already gave Score 40, water started at 5 and now shows 2, so 40 + 5 - 2
        // = 43 is displayed. Score itself is unchanged until the tween completes.
        int score = Score + iResDestWater - iResWater;
        GameObject.Find("ScoreValue").GetComponent<TextDecor>().Text = score.ToString();

        WinnersRobotAnim(score);
    }

    /// <summary>
    /// Called when the water tween ends: it bursts particles at the panel, adds the full water
    /// amount to Score, and moves the panel away.
    /// </summary>
    private void OnResWaterComplete()
    {
        CreateParticleBoom(GameObject.Find("Water").transform.position);

        // This addition must happen before the wood tween starts, because the wood callbacks read
        // Score as their base.
        Score = Score + iResDestWater;
        GameObject.Find("ScoreValue").GetComponent<TextDecor>().Text = Score.ToString();

        GameObject.Find("Water").transform.position = new Vector3(2000, 1000, 0);
    }

    // bonus wood

    private void OnResWoodUpdateCallback()
    {
        PlayAudioMoney();

        GameObject.Find("Wood").FindChildByName("Capacity").GetComponent<TextDecor>().Text = iResWood.ToString();

        // Same scheme as water: Score already includes coins and any water, plus the wood moved so
        // far.
        int score = Score + iResDestWood - iResWood;
        GameObject.Find("ScoreValue").GetComponent<TextDecor>().Text = score.ToString();

        WinnersRobotAnim(score);
    }

    /// <summary>
    /// Adds the full wood amount to Score so the coal step starts from the right base, then removes
    /// the panel.
    /// </summary>
    private void OnResWoodComplete()
    {
        CreateParticleBoom(GameObject.Find("Wood").transform.position);

        Score = Score + iResDestWood;
        GameObject.Find("ScoreValue").GetComponent<TextDecor>().Text = Score.ToString();

        GameObject.Find("Wood").transform.position = new Vector3(2000, 1000, 0);
    }

    // bonus coal

    private void OnResCoalUpdateCallback()
    {
        PlayAudioMoney();

        GameObject.Find("Coal").FindChildByName("Capacity").GetComponent<TextDecor>().Text = iResCoal.ToString();

        // Same scheme again, with coal as the last resource counted into the display.
        int score = Score + iResDestCoal - iResCoal;
        GameObject.Find("ScoreValue").GetComponent<TextDecor>().Text = score.ToString();

        WinnersRobotAnim(score);
    }

    /// <summary>
    /// Adds the full coal amount to Score so it holds the final total before OnScoreComplete checks
    /// it.
    /// </summary>
    private void OnResCoalComplete()
    {
        CreateParticleBoom(GameObject.Find("Coal").transform.position);

        Score = Score + iResDestCoal;
        GameObject.Find("ScoreValue").GetComponent<TextDecor>().Text = Score.ToString();

        GameObject.Find("Coal").transform.position = new Vector3(2000, 1000, 0);
    }

    // Coint
    private void OnScoreUpdateCallback()
    {
        PlayAudioMoney();

        GameObject.Find("ScoreValue").GetComponent<TextDecor>().Text = Score.ToString();

        WinnersRobotAnim(Score);
    }

    /// <summary>
    /// Brings in at most one winner robot per call, because the branches are else-if. If one update
    /// jumps straight to 3 stars, robot 1 appears on this call, robot 2 on the next call and robot
    /// 3 on the one after. The star count comes from Config.ComputeRobotStarsByScore against
    /// Level.LevelRecord.
    /// </summary>
    private void WinnersRobotAnim(int score)
    {
        int iStars = Config.ComputeRobotStarsByScore(score, Level.LevelRecord);

        if (iStars > 0 && !_bRecord1)
        {
            AudioSource.PlayClipAtPoint(SoundWinner, Vector3.zero);

            _bRecord1 = true;
            // Each robot is first placed at a fixed spot above the scene, then scaled down and
            // moved to its slot at the same time; the move's completion bursts particles at that
            // slot.
            GameObject.Find("Winners").FindChildByName("Winner1").transform.position = new Vector3(-340, 330, 1);
            HOTween.To(GameObject.Find("Winners").FindChildByName("Winner1").transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(0.36f, 0.36f, 1f)).Ease(EaseType.EaseInBack));
            HOTween.To(GameObject.Find("Winners").FindChildByName("Winner1").transform, 0.25f, new TweenParms().Prop("localPosition", new Vector3(-132f, -65f, 0f))
                      .Ease(EaseType.EaseOutBack)
                      .OnStepComplete(OnWinnerRobot1Complete));
        }
        else if (iStars > 1 && !_bRecord2)
        {
            AudioSource.PlayClipAtPoint(SoundWinner, Vector3.zero);

            _bRecord2 = true;
            GameObject.Find("Winners").FindChildByName("Winner2").transform.position = new Vector3(0, 330, 1);
            HOTween.To(GameObject.Find("Winners").FindChildByName("Winner2").transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(0.36f, 0.36f, 1f)).Ease(EaseType.EaseInBack));
            HOTween.To(GameObject.Find("Winners").FindChildByName("Winner2").transform, 0.25f, new TweenParms().Prop("localPosition", new Vector3(0f, -65f, 0f))
                      .Ease(EaseType.EaseOutBack)
                      .OnStepComplete(OnWinnerRobot2Complete));
        }
        else if (iStars > 2 && !_bRecord3)
        {
            AudioSource.PlayClipAtPoint(SoundWinner, Vector3.zero);

            _bRecord3 = true;
            GameObject.Find("Winners").FindChildByName("Winner3").transform.position = new Vector3(340, 330, 1);
            HOTween.To(GameObject.Find("Winners").FindChildByName("Winner3").transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(0.36f, 0.36f, 1f)).Ease(EaseType.EaseInBack));
            HOTween.To(GameObject.Find("Winners").FindChildByName("Winner3").transform, 0.25f, new TweenParms().Prop("localPosition", new Vector3(132f, -65f, 0f))
                      .Ease(EaseType.EaseOutBack)
                      .OnStepComplete(OnWinnerRobot3Complete));
        }
    }

    /// <summary>
    /// Runs only after the coin drop, and does its work only for a positive final Score. It offers
    /// the nickname button when no name is stored, starts the endless yoyo pulses on the score and
    /// both record banners, may add a star particle, and shows the coin side sprites.
    /// </summary>
    private void OnScoreComplete()
    {
        if (Score > 0)
        {
            if (string.IsNullOrEmpty(Config.Cfg.PlayerName))
            {
                _bShowButtonNickName = true;

                // Loops -1 repeats forever; the false argument makes the targets absolute values
                // rather than offsets.
                HOTween.To(this, 0.5f, new TweenParms()
                .Prop("_intGUIButtonBlink", 100, false)
                .Loops(-1, LoopType.Yoyo)
                .Ease(EaseType.EaseOutSine));
            }

            HOTween.To(GameObject.Find("ScoreValue").transform, 0.45f, new TweenParms()
                .Prop("localScale", new Vector3(1.2f, 1.2f), false)
                .Loops(-1, LoopType.Yoyo)
                .Ease(EaseType.EaseOutSine)
                .OnStepComplete(OnScorePumpComplete));

            HOTween.To(GameObject.Find("NewRecord").transform, 0.45f, new TweenParms()
                .Prop("localScale", new Vector3(0.9f, 0.9f), false)
                .Loops(-1, LoopType.Yoyo)
                .Ease(EaseType.EaseOutSine));

            HOTween.To(GameObject.Find("WorldRecord").transform, 0.45f, new TweenParms()
                .Prop("localScale", new Vector3(0.9f, 0.9f), false)
                .Loops(-1, LoopType.Yoyo)
                .Ease(EaseType.EaseOutSine));

            // Uses the same half-record test as OnScorePumpComplete. Score no longer changes at
            // this point, so slot 0 is filled whenever that method needs it.
            if (Score > Level.LevelRecord / 2)
            {
                // The particle is set not to loop, so OnScorePumpComplete replays it at the end of
                // each pulse.
                var particle = (GameObject)Instantiate(Resources.Load("ParticleStar2"));
                particle.particleSystem.loop = false;
                _parStars[0] = particle;
                _parStars[0].transform.position = new Vector3(0, 150, 2);
                _parStars[0].renderer.sortingLayerName = "Menu";
                _parStars[0].renderer.sortingOrder = 1;
            }

            GameObject.Find("Coin").FindChildByName("coinLeft").renderer.enabled = true;
            GameObject.Find("Coin").FindChildByName("coinRight").renderer.enabled = true;
        }
    }

    /// <summary>
    /// Called at every yoyo step of the score pulse, and restarts the star particle only if its
    /// previous run has finished.
    /// </summary>
    private void OnScorePumpComplete()
    {
        if (Score > Level.LevelRecord / 2)
        {
            if (!_parStars[0].particleSystem.isPlaying)
                _parStars[0].particleSystem.Play();
        }    
    }

    /// <summary>
    /// These three positions match the local targets of the robot move tweens, so each burst
    /// appears where its robot lands.
    /// </summary>
    private void OnWinnerRobot1Complete()
    {
        CreateParticleBoom(new Vector3(-132f, -65f, 0f));
    }

    private void OnWinnerRobot2Complete()
    {
        CreateParticleBoom(new Vector3(0f, -65f, 0f));
    }

    private void OnWinnerRobot3Complete()
    {
        CreateParticleBoom(new Vector3(132f, -65f, 0f));
    }

    /// <summary>
    /// Creates a new one-shot star particle from the Resources prefab on each call, on the Menu
    /// sorting layer so it draws with the menu.
    /// </summary>
    private void CreateParticleBoom(Vector3 pos)
    {
        var particle = (GameObject)Instantiate(Resources.Load("ParticleStar"));
        particle.renderer.sortingLayerName = "Menu";
        particle.renderer.sortingOrder = 1;

        particle.transform.position = pos;
        particle.particleSystem.loop = false;
        particle.particleSystem.Play();
    }

	/// <summary>
	/// Unity may call this several times per frame, once per GUI event, so everything here is
	/// redone on each call, including the style changes made on the shared skin.
	/// </summary>
	void OnGUI()
	{
		GUI.skin = MenuGUISkin;
        // Text scales with screen height: at a height of 720 the font size is 48.
        GUI.skin.label.fontSize = Screen.height / 15;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.skin.button.fontSize = Screen.height / 15;
        GUI.skin.textField.fontSize = Screen.height / 15;

        // Custom GUIStyle that holds everything you need to customize your GUI element
        GUI.skin.button.normal.background = GUIButtonNickNameTexture;
        GUI.skin.button.hover.background = GUIButtonNickNameTexture;
        GUI.skin.button.active.background = GUIButtonNickNameTexture;

        if (_bShowButtonNickName)
        {
            // Draws at half scale with a 1-pixel offset. The button grows with _intGUIButtonBlink:
            // at 100, its width grows by about 8% (100/1200) and its height by about 14%
            // (100/700).
            GUI.matrix = Matrix4x4.TRS(new Vector3(1, 1, 0), Quaternion.identity, GUIsF);

            // Show Button
            if (GUI.Button(new Rect(0, 0, Screen.width / 2.3f * (1 + _intGUIButtonBlink / (1200f)), Screen.height / 5.1f * (1 + _intGUIButtonBlink / (700f))), string.Empty))
            {
                // Clicking opens the dialog, moves the scene button group off-screen so it cannot
                // be clicked, and hides this button.
                _bEnterNickNameDialog = true;
                GameObject.Find("Buttons").transform.position = new Vector3(-1000, -1000, -1f);
                _bShowButtonNickName = false;
            }
        }

        // Enter Nick Name Dialog
        if (_bEnterNickNameDialog && ga.PlayerNameState == GameAnalytics.CState.NOTHING && string.IsNullOrEmpty(Config.Cfg.PlayerName))
        {
            GUI.skin.button.normal.background = GUIButtonTexture;
            GUI.skin.button.hover.background = GUIButtonTexture;
            GUI.skin.button.active.background = GUIButtonTextureHover;
            GUI.skin.button.normal.textColor = new Color(255, 0, 0, 255);
            GUI.skin.button.hover.textColor = new Color(255, 0, 0, 255);
            GUI.skin.button.active.textColor = new Color(255, 0, 0, 255);
            GUI.matrix = Matrix4x4.TRS(new Vector3(GUIsF.x, GUIsF.y, 0), Quaternion.identity, GUIsF);

            float w = Screen.width;
            float h = Screen.height;

            GUI.color = new Color(0f, 0f, 0f, 255f);
            // Each text is drawn twice, first in black and slightly offset, then in white, so the
            // black copy forms a shadow.
            GUI.Label(new Rect(Screen.width / 4.9f, Screen.height * 2f - Screen.height / 1.61f, Screen.width * 1.4f, Screen.height / 7f), "ENTER YOUR NICKNAME");
            
            GUI.color = new Color(255, 255, 255, 255);
            GUI.Label(new Rect(Screen.width / 5f, Screen.height * 2f - Screen.height / 1.6f, Screen.width * 1.4f, Screen.height / 7f), "ENTER YOUR NICKNAME");
            // The field accepts at most 20 characters, and after each edit anything other than
            // ASCII letters, digits and spaces is stripped.
            playerName = GUI.TextField(new Rect(Screen.width / 5f, Screen.height * 2f - Screen.height / 2f, Screen.width * 1.4f, Screen.height / 7f), playerName, 20);
            playerName = Regex.Replace(playerName, @"[^a-zA-Z0-9 ]", string.Empty);

            // The name is sent only when it is non-empty after filtering; the result comes back
            // through ga.PlayerNameState, which the switch below handles.
            if (GUI.Button(new Rect(Screen.width * 1.6f, Screen.height * 2f - Screen.height / 1.9f, Screen.width / 6f, Screen.height / 5f), "OK")
                && !string.IsNullOrEmpty(playerName))
            {
                StartCoroutine(ga.CheckPlayerName(playerName));
            }
            // Cancel closes the dialog, brings back the nickname button, and returns the scene
            // buttons to their normal position.
            if (GUI.Button(new Rect(Screen.width * 1.76f, Screen.height * 2f - Screen.height / 1.9f, Screen.width / 6f, Screen.height / 5f), "X"))
            {
                _bEnterNickNameDialog = false;
                _bShowButtonNickName = true;
                GameObject.Find("Buttons").transform.position = new Vector3(0, -30, -1);
            }
        }

        GUI.matrix = Matrix4x4.TRS(new Vector3(GUIsF.x, GUIsF.y, 0), Quaternion.identity, GUIsF);

        // Reacts to the name check on every call. The OK case stores and saves the name and then
        // resets the state to NOTHING, so it runs only once. The error cases keep their message on
        // screen and start a Wait coroutine on each call while the state holds.
        switch (ga.PlayerNameState)
        {
            case GameAnalytics.CState.WAITING:
                GUI.color = new Color(0f, 0f, 0f, 255f);
                GUI.Label(new Rect(Screen.width / 4.9f, Screen.height * 2f - Screen.height / 1.6f, Screen.width * 1.61f, Screen.height / 7f), "WAITING...");
                GUI.color = new Color(255, 255, 255, 255);
                GUI.Label(new Rect(Screen.width / 5f, Screen.height * 2f - Screen.height / 1.6f, Screen.width * 1.6f, Screen.height / 7f), "WAITING...");
                break;

            case GameAnalytics.CState.OK:
                Config.Cfg.PlayerName = playerName;
                Config.SaveCfg();
                Config.SaveStatInfo(true);
                StartCoroutine(ga.ProcessFileStateInfo(false));
                _bEnterNickNameDialog = false;
                _bShowButtonNickName = false;
                GameObject.Find("Buttons").transform.position = new Vector3(0, -30, -1);
                ga.PlayerNameState = GameAnalytics.CState.NOTHING;
                break;

            case GameAnalytics.CState.ERROR:
                StartCoroutine(Wait());
                GUI.color = new Color(0f, 0f, 0f, 255f);
                GUI.Label(new Rect(Screen.width / 4.9f, Screen.height * 2f - Screen.height / 1.6f, Screen.width * 1.61f, Screen.height / 7f), "ERROR");
                GUI.color = new Color(255, 255, 255, 255);
                GUI.Label(new Rect(Screen.width / 5f, Screen.height * 2f - Screen.height / 1.6f, Screen.width * 1.6f, Screen.height / 7f), "ERROR");
                break;

            case GameAnalytics.CState.ERROR_DUPL:
                StartCoroutine(Wait());
                GUI.color = new Color(0f, 0f, 0f, 255f);
                GUI.Label(new Rect(Screen.width / 14.9f, Screen.height * 2f - Screen.height / 1.6f, Screen.width * 1.71f, Screen.height / 7f), "THIS NICKNAME HAS ALREADY BEEN TAKEN");
                GUI.color = new Color(255, 255, 255, 255);
                GUI.Label(new Rect(Screen.width / 15f, Screen.height * 2f - Screen.height / 1.6f, Screen.width * 1.7f, Screen.height / 7f), "THIS NICKNAME HAS ALREADY BEEN TAKEN");
                break;

            case GameAnalytics.CState.ERROR_COM:
                StartCoroutine(Wait());
                GUI.color = new Color(0f, 0f, 0f, 255f);
                GUI.Label(new Rect(Screen.width / 4.98f, Screen.height * 2f - Screen.height / 1.6f, Screen.width * 1.61f, Screen.height / 7f), "INTERNET COMMUNICATION ERROR");
                GUI.color = new Color(255, 255, 255, 255);
                GUI.Label(new Rect(Screen.width / 5f, Screen.height * 2f - Screen.height / 1.6f, Screen.width * 1.6f, Screen.height / 7f), "INTERNET COMMUNICATION ERROR");
                break;
        }   
        
        // Restores the same matrix the nickname button uses, so the next call starts from a known
        // transform.
        GUI.matrix = Matrix4x4.TRS(new Vector3(1, 1, 0), Quaternion.identity, GUIsF);
    }

    /// <summary>
    /// After 3 seconds it clears the request state, closes the dialog, shows the nickname button
    /// again and restores the scene buttons; with several of these running, each sets the same
    /// values.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(3f);
        ga.PlayerNameState = GameAnalytics.CState.NOTHING;
        _bEnterNickNameDialog = false;
        _bShowButtonNickName = true;
        GameObject.Find("Buttons").transform.position = new Vector3(0, -30, -1);
    }

    public enum eState
    {
        Resources = 1,
        Win
    }
}
