using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void MainMenuComesUpWithTheVersion()
	{
		Start();
		Assert.Contains("scene: scMenu", Output);
		Assert.Equal(Game.VERSION, Find("TextVersion").GetComponentsInChildren<UnityEngine.TextMesh>()[0].text);
	}
}
