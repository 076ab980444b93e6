using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
	[Fact]
	public void Explore()
	{
		Game.LevelSet = 2;
		Game.LevelNo = 10;
		Start("scGame");
		Output.Add("T0 " + Text("SoulsToBorn_Text") + " clip=" + Camera.main.audio.clip.name + " bg=" + Find("Background").GetComponent<SpriteRenderer>().sprite.name);
		Run("show", "wait 2.1");
		Output.Add("T2 " + Text("SoulsToBorn_Text"));
		Run("show");
		File.WriteAllLines("/tmp/gt/explore.txt", Output);
	}
}
