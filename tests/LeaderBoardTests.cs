/*
 * Tests the leaderboard, world record and nickname screens against a local server process started
 * once for the whole test class. GameServer finds the folder holding Game.sln, runs the built
 * server dll on a free loopback port and waits for it to report that it is listening; Dispose
 * kills it. Each test points GAME_SERVER_URL at that server, seeds scores through /stat or /name
 * posts, and plays through to scLevelEnd. It then checks what the scenes and GUI show and what the
 * server answers on /top5 and /score.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// The server's stand-in (built with Game.sln) on a free loopback port, for the whole class.
/// </summary>
public class GameServer : IDisposable
{
	/// <summary>
	/// The port is picked when the field is initialised, before the constructor passes it to the
	/// server as the argument after the dll path.
	/// </summary>
	public readonly string Url = "http://127.0.0.1:" + FreePort();
	readonly Process _server;

	public GameServer()
	{
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Game.sln")))
			root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
		string dll = Path.Combine(root, "stubs", "GameServer", "bin", "Debug", "net10.0", "GameServer.dll");
		ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		info.ArgumentList.Add(dll);
		info.ArgumentList.Add(Url.Substring(Url.LastIndexOf(':') + 1));
		_server = Process.Start(info);
		// A null line, meaning output has ended, also ends the wait, so a server that exits early
		// does not hang the fixture.
		while (!(_server.StandardOutput.ReadLine() ?? "listening").StartsWith("listening")) { }
	}

	// a port nothing listens on
	public static int FreePort()
	{
		// Port 0 lets the system choose an unused port, which is read back before the listener
		// stops.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public void Dispose()
	{
		// Cleared so that later tests in the process do not reach a killed server.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		_server.Kill();
		_server.WaitForExit();
	}
}

public class LeaderBoardTests : Play, IClassFixture<GameServer>
{
	readonly string _url;

	public LeaderBoardTests(GameServer server)
	{
		_url = server.Url;
		// xUnit builds a new instance for each test, so every test starts pointed at the server
		// even if the previous one changed the variable.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", _url);
	}

	/// <summary>
	/// Returns the response body; a failed request leaves it empty.
	/// </summary>
	string Get(string query) { return new WWW(_url + query).text; }

	// what other players sent earlier
	void Stat(string name, int set, int level, int score)
	{
		WWWForm f = new WWWForm();
		f.AddField("name", name);
		f.AddField("set", set);
		f.AddField("level", level);
		f.AddField("score", score);
		f.AddField("completed", 1);
		new WWW(_url + "/stat", f);
	}

	// a level played (its pause menu asks the world record), then its end with these coins and nothing left
	void End(int set, int level, int coin)
	{
		Start();
		Game.LevelSet = set;
		Game.LevelNo = level;
		Run("load scGame");
		Game.Coin = coin;
		// Coins and leftovers are overwritten after scGame loads, so the level end sees just these
		// values.
		Game.LevelEnd_Water = Game.LevelEnd_Wood = Game.LevelEnd_Coal = 0;
		Run("load scLevelEnd", "wait 4");
	}

	static TextMesh Cell(int row, string name) { return Find("LBPlayerItem(Clone)#" + row).FindChildByName(name).GetComponent<TextMesh>(); }

	/// <summary>
	/// True if any item in GUI.Drawn has exactly this text.
	/// </summary>
	static bool Shown(string label) { return GUI.Drawn.Any(i => i.Text == label); }

	[Fact]
	public void WonLevelIsKeptOfflineAndSentByTheNextMainMenu()
	{
		MenuTests.Save(c => c.PlayerName = "Ann");
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		Start();
		Game.LevelSet = 2;
		Game.LevelNo = 1;
		Run("load scGame");
		Game.SoulsSaved = Level.SoulsToSave;
		Run("wait 4");
		Assert.Contains("scene: scLevelEnd", Output);
		// With no server URL, the won level is kept locally: Ann, set 2, level 1, a score,
		// completed 1.
		string record = Assert.Single(Config.ReadStatInfo());
		Assert.StartsWith("Ann\t2\t1\t", record);
		Assert.EndsWith("\t1", record);
		string score = record.Split('\t')[3];
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", _url);
		// Restarting with the URL restored sends the kept record from the main menu and empties
		// the local store; /top5 answers name and score separated by a tab.
		Start();
		Run("wait 0.1");
		Assert.Empty(Config.ReadStatInfo());
		Assert.Equal("Ann\t" + score, Get("/top5?set=2&level=1"));
		Assert.Equal(score, Get("/score?set=2&level=1"));
	}

	[Fact]
	public void LevelEndShowsTheWorldRecordAndDropsItsBannerWhenBeaten()
	{
		Stat("", 3, 1, 120);
		End(3, 1, 100);
		Assert.Equal("World Record: 120", Text("WorldRecordInfo"));
		// A record of 120 beats the 100 score and the banner sits at y 1000; beating it with 150
		// brings the banner to y 300.
		Assert.Equal(1000f, At("WorldRecord").y);
		End(3, 1, 150);
		Assert.Equal(300f, At("WorldRecord").y);
	}

	[Fact]
	public void LeaderBoardListsTopFiveOwnNameRedScrollsAndGoesBack()
	{
		// Six seeded scores; the top five come back highest first, Gus's 30 is left out, and only
		// Di's own row is red.
		foreach (var (name, score) in new[] { ("Bo", 90), ("Cy", 150), ("Di", 120), ("Ed", 60), ("Fay", 100), ("Gus", 30) })
			Stat(name, 4, 2, score);
		MenuTests.Save(c => c.PlayerName = "Di");
		End(4, 2, 10);
		Run("tap btnLeaderBoard", "wait 0.2");
		Assert.Equal("scene: scLeaderBoard", LastScene());
		Assert.Equal(new[] { "1 Cy 150", "2 Di 120", "3 Fay 100", "4 Bo 90", "5 Ed 60" },
			Enumerable.Range(1, 5).Select(r => Cell(r, "Order").text + " " + Cell(r, "PlayerName").text + " " + Cell(r, "Score").text));
		Assert.Equal(new[] { Color.white, Color.red, Color.white }, Enumerable.Range(1, 3).Select(r => Cell(r, "PlayerName").color));
		Assert.Null(Find("LBPlayerItem(Clone)#6"));
		float top = At("LBPlayerItem(Clone)").y;
		// Dragging up by 100 moves the list between 100 and 400; the tap that follows must not
		// move it.
		Run("drag 0,0 0,100", "wait 1");
		Assert.InRange(At("LBPlayerItem(Clone)").y - top, 100f, 400f);
		float scrolled = At("LBPlayerItem(Clone)").y;
		Run("tap 0,-300", "wait 1");
		Assert.Equal(scrolled, At("LBPlayerItem(Clone)").y);
		Run("tap btnBack");
		Assert.Equal("scene: scLevelEnd", LastScene());
		Start();
		// Opened from the main menu through btnWorld, Back returns to scMenu instead of
		// scLevelEnd.
		Run("tap btnWorld", "wait 1", "tap btnLeaderBoard", "wait 0.2", "tap btnBack");
		Assert.Equal(new[] { "scene: scLeaderBoard", "scene: scMenu" }, Output.Where(l => l.StartsWith("scene: ")).TakeLast(2));
	}

	[Fact]
	public void NicknameKeepsLettersDigitsSpacesRefusesTakenAndSavesAFreeOne()
	{
		// Registers the name first so the game's request for it is refused.
		new WWW(_url + "/name", NameForm("Taken One"));
		End(5, 3, 80);
		Run("gui #1", "gui OK");
		Assert.Equal(-1000f, At("Buttons").y);
		Assert.True(Shown("ENTER YOUR NICKNAME"));
		Assert.False(Shown("ERROR"));
		// The exclamation mark is dropped, so Taken One is sent and refused; the message is shown
		// at 2.8 s and gone by 3.2 s.
		Run("type Taken One!", "wait 0.1", "gui OK", "wait 2.8");
		Assert.True(Shown("THIS NICKNAME HAS ALREADY BEEN TAKEN"));
		Run("wait 0.4");
		Assert.False(Shown("THIS NICKNAME HAS ALREADY BEEN TAKEN"));
		Run("wait 4", "gui #1", "type Zed_42 the Best Player", "wait 0.1");
		// Only letters, digits and spaces are kept, cut to 19 characters: Zed_42 the Best Player
		// becomes Zed42 the Best Play.
		Assert.Equal("Zed42 the Best Play", GUI.Drawn.Single(i => i.Kind == "field").Text);
		Run("gui OK", "wait 0.1");
		Assert.Equal(-30f, At("Buttons").y);
		Config.ReadCfg();
		Assert.Equal("Zed42 the Best Play", Config.Cfg.PlayerName);
		Assert.Empty(Config.ReadStatInfo());
		Assert.Equal("Zed42 the Best Play\t80", Get("/top5?set=5&level=3"));
	}

	[Fact]
	public void NicknameWithNoServerSaysSoAndTheGameGoesOn()
	{
		// A port nothing listens on, so the name request fails.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + GameServer.FreePort());
		End(5, 4, 80);
		Run("gui #1", "type Kim", "gui OK");
		Assert.True(Shown("INTERNET COMMUNICATION ERROR"));
		Run("wait 7", "gui #1");
		Assert.True(Shown("ENTER YOUR NICKNAME"));
		Run("gui X");
		Assert.False(Shown("ENTER YOUR NICKNAME"));
		Assert.Equal(-30f, At("Buttons").y);
		Run("tap btnNext");
		Assert.Equal("scene: scGame", LastScene());
		// The failed nickname is not kept, so PlayerName stays empty.
		Assert.Equal("", Config.Cfg.PlayerName);
	}

	static WWWForm NameForm(string name)
	{
		WWWForm f = new WWWForm();
		f.AddField("name", name);
		return f;
	}
}
