/*
 * Drives the game scene's debug console through scripted runs and judges each command by what it
 * leaves on disk as well as by what it prints: the coin command through playerprefs.json and the
 * mission command through the best folder.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

// The debug console (ErrorHandlePopUp) in the game scene.
public class ConsoleTests
{
	/// <summary>
	/// Parses the whole playerprefs.json of the run on every call and reads only its coin value.
	/// </summary>
	static int Coin(Run run) { return (int)JObject.Parse(File.ReadAllText(run.File("playerprefs.json")))["coin"]; }

	[Fact]
	public void CoinCommandSetsCoins()
	{
		Run run = Run.Example("key F1\ntype coin 250\nsend Console SetText ConsoleInput\ndump ConsoleText", "game");
		Assert.Contains("Command accepted! Set coin 250", run.Output);
		Assert.Equal(250, Coin(run));
		// A second run on the same data with a non-number argument; the coin then reads 0 rather
		// than the earlier 250.
		Run.Example("key F1\ntype coin x\nsend Console SetText ConsoleInput", "game", again: run);
		Assert.Equal(0, Coin(run));
	}

	// Errors are logged with the scene; "clear mission NAME" deletes best/NAME; F1 closes it again.
	[Fact]
	public void ClearMissionRemovesTheNamedBest()
	{
		Run run = new Run();
		Directory.CreateDirectory(run.File("best"));
		File.WriteAllText(run.File("best/hill"), "{}");
		Run.Example("key F1\nsend MainCamera nothing\ntype clear mission hill\nsend Console SetText ConsoleInput\nkey F1\ndump ConsolePopUp", "game", again: run);
		Assert.False(File.Exists(run.File("best/hill")));
		Assert.Contains("   game   SendMessage nothing has no receiver!", run.Output);
		Assert.Contains("Command accepted! Clear Mission hill", run.Output);
		Assert.Contains("ConsolePopUp (inactive)", run.Output);
	}
}
