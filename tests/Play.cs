using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host on a fresh persistent data folder and keeps what it prints.
/// </summary>
public abstract class Play : IDisposable
{
	protected readonly List<string> Output = new List<string>();
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));

	protected Play()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
		Engine.Output = Output.Add;
		Config.Cfg = new Config();
	}

	protected void Start(string scene = "scMenu")
	{
		UnityEngine.Random.seed = 1;
		Host.Start(scene);
	}

	protected void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Host.Run(line);
		}
	}

	protected static GameObject Find(string name) { return Host.Find(name); }

	protected static string Text(string name) { return Find(name).GetComponent<TextMesh>().text; }

	// the text of a Button's or a TextDecor's first layer
	protected static string Label(string name) { return Find(name).GetComponentsInChildren<TextMesh>()[0].text; }

	protected static Vector3 At(string name) { return Find(name).transform.position; }

	protected static Soul SoulOf(string name) { return Find(name).GetComponent<Soul>(); }

	protected string LastScene() { return Output.Last(l => l.StartsWith("scene: ")); }

	// a level chosen as ButtonLevel does, its first souls born
	protected void PlayLevel(int set, int no)
	{
		Game.LevelSet = set;
		Game.LevelNo = no;
		Start("scGame");
		Run("wait 0.1");
	}

	protected bool Printed(string line) { return Output.Contains(line); }

	public void Dispose()
	{
		Assert.DoesNotContain(Output, l => l.StartsWith("exception"));
		Engine.Output = Console.WriteLine;
		if (Directory.Exists(DataPath))
		{
			Directory.Delete(DataPath, true);
		}
	}
}
