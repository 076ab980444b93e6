using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Settings and progress, kept as "Name=Value" lines in config.txt under persistentDataPath, and
/// the statistics records of the levels played, one tab separated line each in statinfo.txt.
/// </summary>
public class Config
{
	public static Config Cfg = new Config();

	public bool MusicOn = true;
	public bool SoundOn = true;
	public bool No_ADS = false;
	public string PlayerName = string.Empty;
	public int[,] Results = new int[5, 20];
	public int Difficulty = 0;

	public Config()
	{
		for (int i = 0; i < 5; i++)
			for (int j = 0; j < 20; j++)
				Results[i, j] = -1;
	}

	static string CfgPath
	{
		get { return Path.Combine(Application.persistentDataPath, "config.txt"); }
	}

	static string StatPath
	{
		get { return Path.Combine(Application.persistentDataPath, "statinfo.txt"); }
	}

	public static void ReadCfg()
	{
		Cfg = new Config();
		if (!File.Exists(CfgPath))
			return;

		foreach (string line in File.ReadAllLines(CfgPath))
		{
			int n = line.IndexOf('=');
			if (n < 0)
				continue;
			string key = line.Substring(0, n);
			string value = line.Substring(n + 1);

			switch (key)
			{
			case "MusicOn":
				Cfg.MusicOn = value == "1";
				break;
			case "SoundOn":
				Cfg.SoundOn = value == "1";
				break;
			case "No_ADS":
				Cfg.No_ADS = value == "1";
				break;
			case "PlayerName":
				Cfg.PlayerName = value;
				break;
			case "Difficulty":
				Cfg.Difficulty = int.Parse(value);
				break;
			default:
				// Results of a set: "Set1=r1 r2 ... r20"
				if (key.StartsWith("Set"))
				{
					int set = int.Parse(key.Substring(3)) - 1;
					string[] results = value.Split(' ');
					for (int j = 0; j < 20; j++)
						Cfg.Results[set, j] = int.Parse(results[j]);
				}
				break;
			}
		}
	}

	public static void SaveCfg()
	{
		List<string> lines = new List<string>();
		lines.Add("MusicOn=" + (Cfg.MusicOn ? 1 : 0));
		lines.Add("SoundOn=" + (Cfg.SoundOn ? 1 : 0));
		lines.Add("No_ADS=" + (Cfg.No_ADS ? 1 : 0));
		lines.Add("PlayerName=" + Cfg.PlayerName);
		lines.Add("Difficulty=" + Cfg.Difficulty);
		for (int i = 0; i < 5; i++)
		{
			string[] results = new string[20];
			for (int j = 0; j < 20; j++)
				results[j] = Cfg.Results[i, j].ToString();
			lines.Add(string.Format("Set{0}={1}", i + 1, string.Join(" ", results)));
		}
		File.WriteAllLines(CfgPath, lines);
	}

	/// <summary>
	/// Progress and settings go back to the defaults; the player name and the bought no-ads stay.
	/// </summary>
	public static void ResetCfg()
	{
		Config cfg = new Config();
		cfg.PlayerName = Cfg.PlayerName;
		cfg.No_ADS = Cfg.No_ADS;
		Cfg = cfg;
	}

	/// <summary>
	/// Robots for a score against the level's record: over half of it 1, over three quarters 2,
	/// the record or more 3. A level not played (-1) or without points has none.
	/// </summary>
	public static int ComputeRobotStarsByScore(int score, int record)
	{
		if (score <= 0)
			return 0;
		if (score >= record)
			return 3;
		if (score > record * 3 / 4)
			return 2;
		if (score > record / 2)
			return 1;
		return 0;
	}

	/// <summary>
	/// Appends the level just played or left: name, set, level, score and completed (1/0).
	/// </summary>
	public static void SaveStatInfo(bool completed)
	{
		// In the level the stores are counted as they stand; after it, as the level left them.
		int score = Game.Coin;
		if (Game.game != null)
			score += Units(Game.ResourceWater) + Units(Game.ResourceWood) + Units(Game.ResourceCoal);
		else
			score += Game.LevelEnd_Water + Game.LevelEnd_Wood + Game.LevelEnd_Coal;

		string record = string.Join("\t", new string[] {
			Cfg.PlayerName, Game.LevelSet.ToString(), Game.LevelNo.ToString(), score.ToString(), completed ? "1" : "0" });
		File.AppendAllText(StatPath, record + "\n");
	}

	static int Units(Resource resource)
	{
		return resource != null ? (int)resource.Capacity : 0;
	}

	public static List<string> ReadStatInfo()
	{
		if (!File.Exists(StatPath))
			return new List<string>();
		return new List<string>(File.ReadAllLines(StatPath));
	}

	public static void RemoveStatInfo(List<string> records)
	{
		List<string> lst = ReadStatInfo();
		foreach (string record in records)
			lst.Remove(record);
		File.WriteAllLines(StatPath, lst);
	}
}
