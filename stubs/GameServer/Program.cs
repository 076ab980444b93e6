// Stand-in for the game's leaderboard and statistics server: plain HTTP on 127.0.0.1, everything kept in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

// GET  /score?set=S&level=L  -> the level's world record ("0" when none)
// GET  /top5?set=S&level=L   -> up to five lines "name\tscore", best first; set and level -1: each player's
//                               best per level summed over every level
// POST /stat   form name, set, level, score, completed (1/0) -> "OK"
// POST /name   form name     -> "OK" (the name is now taken) or "TAKEN"
// Only completed levels count for scores; records with an empty name count for the world record only.
class Program
{
	class Stat
	{
		public string Name;
		public int Set;
		public int Level;
		public int Score;
		public bool Completed;
	}

	static readonly List<Stat> _stats = new List<Stat>();
	static readonly HashSet<string> _names = new HashSet<string>();

	static void Main(string[] args)
	{
		string url = "http://127.0.0.1:" + int.Parse(args[0]) + "/";
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		Console.WriteLine("listening on " + url);
		while (true)
		{
			HttpListenerContext ctx = listener.GetContext();
			string answer;
			try
			{
				answer = Answer(ctx.Request);
				if (answer == null)
					ctx.Response.StatusCode = 404;
			}
			catch (Exception e) when (e is FormatException || e is ArgumentNullException)
			{
				answer = "bad request";
				ctx.Response.StatusCode = 400;
			}
			byte[] body = Encoding.UTF8.GetBytes(answer ?? "not found");
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
	}

	static string Answer(HttpListenerRequest request)
	{
		NameValueCollection p = request.QueryString;
		if (request.HttpMethod == "POST")
			p = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());

		switch (request.HttpMethod + " " + request.Url.AbsolutePath)
		{
			case "POST /stat":
				_stats.Add(new Stat { Name = p["name"] ?? "", Set = int.Parse(p["set"]), Level = int.Parse(p["level"]),
					Score = int.Parse(p["score"]), Completed = p["completed"] == "1" });
				return "OK";
			case "GET /score":
				int set = int.Parse(p["set"]), level = int.Parse(p["level"]);
				return _stats.Where(s => s.Completed && s.Set == set && s.Level == level)
					.Select(s => s.Score).DefaultIfEmpty(0).Max().ToString();
			case "GET /top5":
				return string.Join("\n", Top5(int.Parse(p["set"]), int.Parse(p["level"])).Select(r => r.Name + "\t" + r.Score));
			case "POST /name":
				if (string.IsNullOrEmpty(p["name"]))
					throw new FormatException();
				return _names.Add(p["name"]) ? "OK" : "TAKEN";
		}
		return null;
	}

	static IEnumerable<(string Name, int Score)> Top5(int set, int level)
	{
		var best = _stats.Where(s => s.Completed && s.Name != "" && (set == -1 && level == -1 || s.Set == set && s.Level == level))
			.GroupBy(s => (s.Name, s.Set, s.Level))
			.Select(g => (Name: g.Key.Name, Score: g.Max(s => s.Score)));
		return best.GroupBy(b => b.Name)
			.Select(g => (Name: g.Key, Score: g.Sum(b => b.Score)))
			.OrderByDescending(r => r.Score).ThenBy(r => r.Name, StringComparer.Ordinal)
			.Take(5);
	}
}
