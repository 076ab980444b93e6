/*
 * Builds the menu scenes: the main menu, set and level selection, settings, level end and game
 * end. Each starts with Build.Common, then adds the scene's controller component and the named
 * buttons, texts and prefabs around it. Panels that slide in start at y 900. In scMenu the order
 * of creation matters, because Settings' Start needs the buttons already made.
 */
using UnityEngine;

static partial class Scenes
{
	public static void scMenu()
	{
		Build.Common();
		// Found by name, so this needs the camera that Build.Common just created; its AudioSource
		// gets the menu clip.
		GameObject.Find("Main Camera").audio.clip = Build.Clip("Audio/Menu");

		GameObject menu = Build.Obj("Menu");
		Build.Analytics(menu);
		menu.AddComponent<Menu>().SpriteButtonQuit = Build.Blank("ButtonQuit");
		Build.Sprite("Menu_Bck", 0f, 0f);
		Build.Decor("TextVersion", 540f, -390f);

		GameObject robot = Build.Sprite("Robot", 0f, 120f);
		robot.AddComponent<Animator>();
		robot.AddComponent<Robot>().Anim = "animRobot";

		Build.Btn("btnPlay", 0f, -300f, text: "Play");
		// btnUnlock1 and btnUnlock3 get a fourth child named Text beside Text0 to Text2;
		// btnUnlock2 does not.
		Build.Text("Text", 0f, 0f, parent: Build.Btn("btnUnlock1", -300f, 350f).gameObject);
		Build.Btn("btnUnlock2", 0f, 350f);
		Build.Text("Text", 0f, 0f, parent: Build.Btn("btnUnlock3", 300f, 350f).gameObject);

		// Settings' buttons are put away at y -250 under btnSettings, which comes after them to be topmost there; World's likewise
		Button sound = Build.Btn("btnSound", -300f, -250f, text: "Sound");
		// SetSprites replaces the Normal and Over sprites that Btn set.
		SetSprites(sound, "btnSound_On", "btnSound_Off");
		Button music = Build.Btn("btnMusic", -300f, -250f, text: "Music");
		SetSprites(music, "btnMusic_On", "btnMusic_Off");
		Build.Btn("btnNoADS", -300f, -250f, text: "No ADS");
		Build.Btn("btnReset", -300f, -250f, text: "Reset");
		Build.Btn("btnSettings", -300f, -250f, text: "Settings");

		Build.Btn("btnFacebook", 300f, -250f, text: "Facebook");
		Build.Btn("btnTwiter", 300f, -250f, text: "Twitter");
		Build.Btn("btnLeaderBoard", 300f, -250f, text: "Leaderboard");
		Build.Btn("btnWorld", 300f, -250f, text: "World");

		// slides down to (0, 0): Yes and No then sit at y -200, clear of the opened panels
		GameObject ask = Build.Obj("ResetAsk", 0f, 900f);
		ask.AddComponent<ResetAsk>();
		Build.Text("ResetText", 0f, 0f, "Reset all results?", ask);
		// The Yes and No centres are 200 apart, so 200-wide boxes would meet at x 0; 160-wide
		// boxes leave a gap of 40.
		Build.Btn("btnResetYes", -100f, -200f, parent: ask, text: "Yes").GetComponent<BoxCollider2D>().size = new Vector2(160f, 80f);
		Build.Btn("btnResetNo", 100f, -200f, parent: ask, text: "No").GetComponent<BoxCollider2D>().size = new Vector2(160f, 80f);

		// after the buttons: Settings' Start swaps their sprites, which needs them started
		Build.Obj("Settings").AddComponent<Settings>();
		Build.Obj("World").AddComponent<World>();
	}

	static void SetSprites(Button btn, string normal, string over)
	{
		btn.Normal = Build.Blank(normal);
		btn.Over = Build.Blank(over);
		// Shows Normal at once, since Btn had put a different blank on the renderer.
		btn.GetComponent<SpriteRenderer>().sprite = btn.Normal;
	}

	public static void scMenuSetSelect()
	{
		Build.Common();
		Build.Obj("MenuSetSelect").AddComponent<MenuSetSelect>();

		GameObject sets = Build.Obj("Sets");
		sets.AddComponent<MeshCollider>();
		sets.AddComponent<Drag>();
		for (int i = 1; i <= 5; i++)
		{
			// Sets run downward 500 apart, from Set1 at y 0 to Set5 at -2000, each with a 400 by
			// 300 collider, under Sets, which carries the Drag.
			GameObject set = Build.Sprite("Set" + i, 0f, -(i - 1) * 500f, 400f, 300f, sets);
			set.AddComponent<ButtonSet>().Set = i;
			Build.Sprite("Image", 0f, 0f, parent: set);
			Build.Sprite("Lock", 0f, 0f, parent: set);
		}

		Build.Btn("btnBack", -500f, -350f, "scMenu", text: "Back");
	}

	public static void scMenuLevelSelect()
	{
		Build.Common();
		MenuLevelSelect select = Build.Obj("MenuLevelSelect").AddComponent<MenuLevelSelect>();
		for (int i = 0; i < 5; i++)
			select.Backrounds[i] = Build.Blank("Background_Set" + (i + 1));
		Build.Sprite("Background", 0f, 0f);
		Build.Btn("btnBack", -500f, -370f, "scMenuSetSelect", text: "Back");

		for (int i = 1; i <= 5; i++)
			Build.Prefab("Menu/Title" + i).AddComponent<SpriteRenderer>().sprite = Build.Blank("Title" + i);

		// 20 of them, 230 apart across and 150 down from (-460, 235)
		GameObject level = Build.Prefab("ButtonLevel");
		ButtonLevel button = level.AddComponent<ButtonLevel>();
		// Every level button loads scGame, and its renderer starts on Normal.
		button.Scene = "scGame";
		button.Normal = Build.Blank("ButtonLevel");
		button.Over = Build.Blank("ButtonLevel_Over");
		button.Lock = Build.Blank("ButtonLevel_Lock");
		level.AddComponent<SpriteRenderer>().sprite = button.Normal;
		level.AddComponent<BoxCollider2D>().size = new Vector2(200f, 120f);
		Build.Text("LevelText", 0f, 5f, parent: level);
		Build.Text("Score", 0f, -38f, parent: level);
		// LevelText2 and LevelText3 are offset by (-2, +2) and (+2, -2) from LevelText at (0, 5).
		Build.Text("LevelText2", -2f, 7f, parent: level);
		Build.Text("LevelText3", 2f, 3f, parent: level);
		Build.Sprite("Lock", 0f, 0f, parent: level);
		GameObject robots = Build.Obj("Robots", 0f, 40f, level);
		// dark until ButtonLevel lights the robots earned
		for (int i = 1; i <= 3; i++)
			Build.Sprite("Winner" + i, (i - 2) * 40f, 0f, parent: robots).GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0.5f);
	}

	public static void scMenuSettings()
	{
		Build.Common();
		Build.Obj("MenuSettings").AddComponent<_MenuSettings>();
		// Buttons run 120 apart from y 240 down to -240; Difficulty, Sound and Music get no text.
		Build.Btn("btnDifficulty", -300f, 240f);
		Build.Btn("btnSound", -300f, 120f);
		Build.Btn("btnMusic", -300f, 0f);
		Build.Btn("btnReset", -300f, -120f, text: "Reset");
		Build.Btn("btnCredits", -300f, -240f, text: "Credits");

		// _MenuSettings moves it between y 900 and 0
		GameObject reset = Build.Obj("MenuReset", 0f, 900f);
		Build.Btn("btnResetYes", 100f, 0f, parent: reset, text: "Yes");
		Build.Btn("btnResetNo", 350f, 0f, parent: reset, text: "No");
	}

	public static void scLevelEnd()
	{
		Build.Common();
		GameObject end = Build.Obj("LevelEnd");
		Build.Analytics(end);
		LevelEnd levelEnd = end.AddComponent<LevelEnd>();
		// The skin is empty, and the textures come from blank sprites.
		levelEnd.MenuGUISkin = new GUISkin();
		levelEnd.SoundMoney = Build.Clip("SoundMoney");
		levelEnd.SoundWinScore = Build.Clip("SoundWinScore");
		levelEnd.SoundWinner = Build.Clip("SoundWinner");
		levelEnd.GUIButtonNickNameTexture = Build.Blank("GUIButtonNickName").texture;
		levelEnd.GUIButtonTexture = Build.Blank("GUIButton").texture;
		levelEnd.GUIButtonTextureHover = Build.Blank("GUIButtonHover").texture;

		// LevelEnd puts "Buttons" back at (0, -30) after the nickname dialog
		GameObject buttons = Build.Obj("Buttons", 0f, -30f);
		// These are children of Buttons, so btnMenu ends at world y -330.
		Build.Btn("btnMenu", -300f, -300f, parent: buttons, text: "Menu");
		Build.Btn("btnReplay", 0f, -300f, parent: buttons, text: "Replay");
		Build.Btn("btnNext", 300f, -300f, parent: buttons, text: "Next");
		// Positional arguments: scene scLeaderBoard, parent buttons, text Leaderboard.
		Build.Btn("btnLeaderBoard", 0f, -200f, "scLeaderBoard", buttons, "Leaderboard");

		// the stores left stack from y 150; the banners, texts and coin wait off screen
		foreach (string res in new string[] { "Water", "Wood", "Coal" })
			Build.Decor("Capacity", 80f, 0f, Build.Sprite(res, 0f, 150f));
		Build.Decor("ScoreValue", 0f, 50f);
		Build.Text("LevelCompletedText", 0f, 1000f, "Level completed");
		Build.Text("Level", -150f, 380f);
		Build.Text("Set", 150f, 380f);
		Build.Text("WorldRecordInfo", 0f, 1000f);
		Build.Text("PlayerRecordInfo", 0f, 1000f);
		Build.Sprite("WorldRecord", 0f, 1000f);
		Build.Sprite("NewRecord", 0f, 1000f);
		GameObject coin = Build.Sprite("Coin", 0f, 600f);
		Build.Sprite("coinLeft", -60f, 0f, parent: coin);
		Build.Sprite("coinRight", 60f, 0f, parent: coin);
		GameObject winners = Build.Obj("Winners");
		for (int i = 1; i <= 3; i++)
			Build.Sprite("Winner" + i, (i - 2) * 340f, 1000f, parent: winners);

		foreach (string name in new string[] { "ParticleStar", "ParticleStar2" })
		{
			GameObject star = Build.Prefab(name);
			star.AddComponent<ParticleSystem>();
			star.AddComponent<SpriteRenderer>().sprite = Build.Blank(name);
		}
	}

	public static void scGameEnd()
	{
		Build.Common();
		Build.Obj("GameEnd").AddComponent<GameEnd>();
		Build.Sprite("Winner", 0f, 100f);
		// The Menu button is given scMenu as its scene.
		Build.Btn("btnMenu", 0f, -300f, "scMenu", text: "Menu");
	}
}
