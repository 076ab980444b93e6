using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameAnalytics : MonoBehaviour
{
	public enum CState
	{
		NOTHING,
		WAITING,
		OK,
		ERROR,
		ERROR_DUPL,
		ERROR_COM
	}

	public class ScoreItem
	{
		public string PlayerName;
		public string score;
	}

	public string ServerUrl;

	public static int WorldLevelRecord = 0;
	public ScoreItem[] ScoreTop5;
	public CState PlayerNameState = CState.NOTHING;

	/// <summary>
	/// Sends the saved statistics records one by one and drops each one the server took; the first
	/// failure stops it, so the rest wait for the next call.
	/// </summary>
	public IEnumerator ProcessFileStateInfo(bool bLog)
	{
		List<string> records = Config.ReadStatInfo();
		foreach (string record in records)
		{
			// name, set, level, score, completed
			string[] fields = record.Split('\t');
			if (fields.Length < 5)
				continue;

			WWWForm form = new WWWForm();
			form.AddField("name", fields[0]);
			form.AddField("set", fields[1]);
			form.AddField("level", fields[2]);
			form.AddField("score", fields[3]);
			form.AddField("completed", fields[4]);
			WWW www = new WWW(ServerUrl + "/stat", form);
			yield return www;

			if (www.error != null)
				yield break;

			Config.RemoveStatInfo(new List<string> { record });
		}
	}

	/// <summary>
	/// Sets WorldLevelRecord to the level's world record, or 0 when the server does not answer.
	/// </summary>
	public IEnumerator GetScore(int set, int level)
	{
		WWW www = new WWW(string.Format("{0}/score?set={1}&level={2}", ServerUrl, set, level));
		yield return www;

		int record = 0;
		if (www.error == null)
			int.TryParse(www.text.Trim(), out record);
		WorldLevelRecord = record;
	}

	/// <summary>
	/// Fills ScoreTop5 with the best players, best first; an empty array when there are none or the
	/// server does not answer.
	/// </summary>
	public IEnumerator GetScoreTop5(int set, int level)
	{
		ScoreTop5 = null;
		WWW www = new WWW(string.Format("{0}/top5?set={1}&level={2}", ServerUrl, set, level));
		yield return www;

		List<ScoreItem> items = new List<ScoreItem>();
		if (www.error == null)
		{
			foreach (string line in www.text.Split('\n'))
			{
				string[] fields = line.Trim('\r').Split('\t');
				if (fields.Length == 2)
					items.Add(new ScoreItem { PlayerName = fields[0], score = fields[1] });
			}
		}
		ScoreTop5 = items.ToArray();
	}

	/// <summary>
	/// Asks the server for the nickname; a free name is taken for this player at once.
	/// </summary>
	public IEnumerator CheckPlayerName(string name)
	{
		PlayerNameState = CState.WAITING;
		WWWForm form = new WWWForm();
		form.AddField("name", name);
		WWW www = new WWW(ServerUrl + "/name", form);
		yield return www;

		// an error with no body is no answer at all; an error status with a body is an answer
		if (www.error != null && string.IsNullOrEmpty(www.text))
			PlayerNameState = CState.ERROR_COM;
		else if (www.error == null && www.text == "OK")
			PlayerNameState = CState.OK;
		else if (www.error == null && www.text == "TAKEN")
			PlayerNameState = CState.ERROR_DUPL;
		else
			PlayerNameState = CState.ERROR;
	}
}
