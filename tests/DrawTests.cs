/*
 * Plays editor scripts that name, draw, save and reopen levels, then checks the level files under
 * levels/ and the objects the dumps print. Level is also used by SpecialTests to read a saved
 * level as JSON.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// Editor: drawing a level, playing it and opening it again.
public class DrawTests
{
	/// <summary>
	/// Names the level "hill one" and drags a box from (500,300) to (600,400). It then taps four
	/// polygon corners at (800,300), (900,300), (900,400) and (800,400), creates the shape and
	/// waits half a second.
	/// </summary>
	public const string BoxAndPolygon = "type hill one\nclick KeyboardEnter\nclick Button_box\ndown 500 300\ndrag 600 400\nup 600 400\n" +
		"click Button_polygon\ndown 800 300\nup 800 300\ndown 900 300\nup 900 300\ndown 900 400\nup 900 400\ndown 800 400\nup 800 400\nclick Button_create\ntick 0.5\n";

	public static JObject Level(Run run, string name) { return run.Read("levels/" + name); }

	[Fact]
	public void KeyboardNamesTheNewLevel()
	{
		Run run = Run.Example("type my level\nclick KeyboardEnter\ndump KeyboardGroup");
		// The typed name "my level" is saved with its space as an underscore.
		Assert.True(File.Exists(run.File("levels/my_level")));
		Assert.Contains("KeyboardGroup (inactive)", run.Output);
	}

	// Delete asks first, then the editor goes on.
	[Fact]
	public void KeyboardRenamesAndDuplicatesTheLevel()
	{
		Run run = Run.Example("type one\nclick KeyboardEnter\nsend MainCamera rename_level\ntype two\nclick KeyboardEnter\n" +
			"send MainCamera duplicate_level\ntype three\nclick KeyboardEnter\nclick Button_delete\ndump MainCamera");
		// levels/one is gone through the rename, not the delete. The delete click only opens the
		// confirmation popup, which the script never answers, so two and three both stay.
		Assert.False(File.Exists(run.File("levels/one")));
		Assert.True(File.Exists(run.File("levels/two")));
		Assert.True(File.Exists(run.File("levels/three")));
		Assert.Contains("show_popup: Are you sure want to remove this level? | no |  | yes\nMainCamera [MainCamera]", run.Output);
	}

	[Fact]
	public void DrawnShapesAreSavedAndPlayed()
	{
		Run run = Run.Example(BoxAndPolygon + "key Space\ntick 4\ndump Objects\ndump MainCamera");
		JArray obj = (JArray)Level(run, "hill_one")["obj"];
		// The saved obj list keeps drawing order: box "b" first, polygon "p" second.
		Assert.Equal(new[] { "b", "p" }, obj.Select(o => (string)o["t"]));
		Assert.All(obj, o => Assert.Equal(4, ((JArray)o["v"]).Count));
		Assert.Equal(-1.2495, (double)obj[0]["p"]["x"], 3);
		Assert.True(File.Exists(run.File("levels/hill_one.jpg")));
		Assert.Contains("Game_start", run.Output);
		Assert.Contains("  b [drag] (-1.2495, -0.1385, 0)", run.Output);
		Assert.Contains("  p [drag] (2.9165, -0.13849998, 0)", run.Output);
	}

	// Its light value is given with a decimal comma, as a file saved in such a culture has it.
	[Fact]
	public void SavedLevelOpensInTheEditor()
	{
		Run run = Run.Example(BoxAndPolygon + "key Space\ntick 4");
		JObject level = Level(run, "hill_one");
		// Replaces the light value with the string "0,7", which the reopened editor must read as
		// 0.7, as the SetLight line checks.
		level["light"] = "0,7";
		run.Write("levels/hill_one", level.ToString());
		Run.Example("level hill_one x GameEditor\nscene editor\ndump Objects", "menu", again: run);
		Assert.DoesNotContain("[Exception]", run.Output);
		Assert.Contains("  SetLight: 0.7\n", run.Output);
		// In the reopened editor y shows -0.139 against the -0.1385 seen while playing, so the
		// shapes come back with y at three decimals.
		Assert.Contains("  b [drag] (-1.2495, -0.139, 0)", run.Output);
		Assert.Contains("  p [drag] (2.9165, -0.138, 0)", run.Output);
	}
}
