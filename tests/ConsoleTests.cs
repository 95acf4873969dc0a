using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

// The debug console (ErrorHandlePopUp) in the game scene.
public class ConsoleTests
{
	static int Coin(Run run) { return (int)JObject.Parse(File.ReadAllText(run.File("playerprefs.json")))["coin"]; }

	[Fact]
	public void CoinCommandSetsCoins()
	{
		Run run = Run.Example("key F1\ntype coin 250\nsend Console SetText ConsoleInput\ndump ConsoleText", "game");
		Assert.Contains("Command accepted! Set coin 250", run.Output);
		Assert.Equal(250, Coin(run));
		Run.Example("key F1\ntype coin x\nsend Console SetText ConsoleInput", "game", again: run);
		Assert.Equal(0, Coin(run));
	}
}
