using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using StbImageSharp;
using Xunit;

// Editor: object groups and the objects menu.
public class GroupTests
{
	// A level with a mission and two boxes, both selected with the select box and saved as "my rocks".
	const string Saved = "type rocks level\nclick KeyboardEnter\nsend MainCamera AddMission\nclick Button_box\ndown 500 300\ndrag 600 400\nup 600 400\n" +
		"click Button_box\ndown 700 300\ndrag 800 400\nup 800 400\ntick 0.6\nclick Button_move\ndown 50 50\ndrag 1200 650\ndrag 1200 650\nup 1200 650\n" +
		"key K\ntick 0.3\ntype my rocks\nclick KeyboardEnter\ntick 1\n";

	static JObject Group(Run run, string name) { return run.Read("objects/" + name); }

	[Fact]
	public void SelectionIsSavedAsAGroupWithoutMissionsWithItsThumbnail()
	{
		Run run = Run.Example(Saved);
		JObject group = Group(run, "my_rocks");
		Assert.Equal(new[] { 2, 1 }, group["obj"].Select(o => (int)o["n"]));
		Assert.Null(group["m"]);
		Assert.Equal(0.139, (double)group["cam_pos"]["x"], 3);
		ImageResult png = ImageResult.FromMemory(File.ReadAllBytes(run.File("objects/my_rocks.png")));
		Assert.Equal(320, png.Width);
	}

	// Boxes at x -4 and 4 are one group, the one at 0 none. Group and link keys do nothing with no
	// selection. A select box drawn leftwards takes all three; shrunk past -4, it lets both grouped
	// boxes go.
	[Fact]
	public void SelectBoxLetsAGroupGoWhole()
	{
		Run run = new Run();
		run.Write("levels/grp", "{\"obj\":[" + Run.Box(1, 0.7f, -4, 1) + "," + Run.Box(2, 0.7f) + "," + Run.Box(3, 0.7f, 4, 1) +
			"],\"player\":{\"x\":0,\"y\":5},\"cam_pos\":{\"x\":0,\"y\":0,\"z\":-10},\"cam_scal\":1}");
		Run.Example("level grp\nscene editor\nkey G\nkey F\nclick Button_move\ndown 1200 200\ndrag 850 520\ndrag 850 520\ndrag 600 520\ndrag 600 520\n" +
			"drag 300 520\ndrag 300 520\ndrag 500 520\ndrag 500 520\nup 500 520\ndump Centr", "menu", again: run);
		Assert.DoesNotContain("[Exception]", run.Output);
		Assert.Contains("Centr [Untagged] (0, 0, 0)\n  - Drag dragging=False reset=False\n  b [drag] (0, 0, 0)\n", run.Output);
		Assert.DoesNotContain("  b [drag] (4, 0, 0)", run.Output);
	}

	[Fact]
	public void MenuListsTheStandardAndTheUsersGroups()
	{
		Run run = Run.Example(Saved + "click Button_objects\ndump MenuAddObjects");
		string menu = run.Output.Substring(run.Output.LastIndexOf("MenuAddObjects [Untagged]"));
		Assert.Contains("obj_standart [Untagged] (0, 0, 0)\n    AddObjects(Clone) [Untagged] (0, 0, 0)\n      - Image (disabled) sprite=null\n" +
			"      - Button \n      Preview [Untagged] (0, 0, 0)\n        - RawImage texture=rocks\n      Name (inactive) [Untagged] (0, 0, 0)\n" +
			"        - Text text=\"rocks\"\n  obj_my [Untagged] (0, 0, 0)\n    AddObjects(Clone)", menu);
		// The user's preview is the loaded PNG, a texture of no name.
		Assert.Contains("- RawImage texture=\n      Name (inactive) [Untagged] (0, 0, 0)\n        - Text text=\"my rocks\"", menu);
	}

	[Fact]
	public void PickedGroupIsPastedAtTheCameraWithNewIdsAndSaved()
	{
		Run run = Run.Example(Saved + "key O\nclick my rocks\nsend MainCamera GoObject\ntick 0.5\ndump Centr\ndump MenuAddObjects\nkey Space\ntick 4");
		Assert.DoesNotContain("[Exception]", run.Output);
		Assert.Contains("MenuAddObjects (inactive)", run.Output);
		Assert.Contains("  b [drag] (1.3885, -0.00050002337, 0)\n    - MeshFilter\n    - MeshRenderer\n    - PolygonCollider2D\n    - SFPolygon \n" +
			"    - RageSpline fillColor1=RGBA(0.700, 0.700, 0.700, 1.000) id=3", run.Output);
		JArray obj = (JArray)DrawTests.Level(run, "rocks_level")["obj"];
		Assert.Equal(new[] { 2, 1, 3, 4 }, obj.Select(o => (int)o["n"]));
		Assert.Equal(-1.3885, (double)obj[3]["p"]["x"], 3);
	}
}
