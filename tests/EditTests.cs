using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// Editor: selecting shapes and changing them.
public class EditTests
{
	// Level "lev" with three 2x2 boxes drawn on the grid, centred at (-4,0), (0,0) and (4,0): on screen
	// at x 352, 640 and 928, y 360. The tool is then "select box" and nothing is selected.
	const string Three = "type lev\nclick KeyboardEnter\nclick Button_grid\nclick Button_box\n" +
		"down 280 288\ndrag 424 432\nup 424 432\ndown 568 288\ndrag 712 432\nup 712 432\ndown 856 288\ndrag 1000 432\nup 1000 432\n" +
		"tick 0.5\nclick Button_move\ndown 100 600\nup 100 600\n";
	// Button_move, half a second after the last touch, turns "select box" into "select" (the lasso).
	const string Lasso = "tick 0.5\nclick Button_move\n";
	const string LassoAC = "down 352 600\ndrag 352 360\ndrag 928 360\nup 928 360\n";
	const string Save = "key Space\ntick 4";

	static string Tap(int x, int y) { return "down " + x + " " + y + "\nup " + x + " " + y + "\n"; }

	static JToken Obj(Run run, int id) { return DrawTests.Level(run, "lev")["obj"].FirstOrDefault(o => (int)o["n"] == id); }

	// The positions of the shapes under Centr (the selection) at each "dump Centr".
	static List<string> Selections(Run run)
	{
		return run.Output.Split("Centr [Untagged]").Skip(1).Select(block => string.Join(" ", block.Split('\n').Skip(1)
			.TakeWhile(l => l.StartsWith("  ")).Where(l => !l.StartsWith("  -") && !l.StartsWith("   ")).Select(l => l.Substring(l.IndexOf('(')))))
			.ToList();
	}

	static void Near(double x, double y, JToken v)
	{
		Assert.Equal(x, (double)v["x"], 3);
		Assert.Equal(y, (double)v["y"], 3);
	}

	[Fact]
	public void ChangesOnThreeShapesAreSaved()
	{
		Run run = Run.Example(Three + Tap(352, 360) + "down 352 360\ndrag 360 360\ndrag 496 432\nup 496 432\n" +
			Tap(640, 360) + "click Button_grid\nclick Button_rotate\ndown 740 360\ndrag 700 400\ndrag 639.99 460\nup 640 460\n" +
			"click Button_scale\ndown 740 360\ndrag 839.99 360\nup 840 360\nclick Button_preset_c2\nclick Button_lock\n" +
			"click Button_move\n" + Tap(460, 432) + "key LeftControl+C\nkey LeftControl+V\n" +
			Lasso + "down 460 600\ndrag 460 432\ndrag 928 360\nup 928 360\nkey G\nkey U\n" + Tap(928, 360) + "key Delete\n" + Save);
		Assert.DoesNotContain("[Exception]", run.Output);
		JArray obj = (JArray)DrawTests.Level(run, "lev")["obj"];
		Assert.Equal(new[] { 1, 2, 4 }, obj.Select(o => (int)o["n"]).OrderBy(n => n));
		Near(-2, 1, Obj(run, 1)["p"]);
		JToken b = Obj(run, 2);
		Near(1, -1, b["v"][0]["point"]);
		Near(1, 1, b["v"][1]["point"]);
		Assert.Equal(0, (double)b["r"], 3);
		Near(2, 2, b["s"]);
		Assert.Equal(new[] { 0.2, 0.6, 0.9 }, new[] { "x", "y", "z" }.Select(k => System.Math.Round((double)b["c"][k], 3)));
		Assert.Equal(1, (int)b["z"]);
		Near(0, 0, Obj(run, 4)["p"]);
		Near(-1, -1, Obj(run, 4)["v"][0]["point"]);
		Assert.All(obj, o => Assert.Equal(0, (int)o["gr"]));
	}

	[Fact]
	public void TapLassoAndBoxSelect()
	{
		Run run = Run.Example(Three + "dump Centr\n" + Tap(352, 360) + "dump Centr\n" + Lasso + LassoAC + "dump Centr\n" +
			"key B\n" + Tap(100, 600) + "dump Centr\ndown 200 500\ndrag 210 490\ndrag 700 300\ndrag 500 300\nup 500 300\ndump Centr");
		Assert.Equal(new[] { "", "(-4, 0, 0)", "(-4, 0, 0) (4, 0, 0)", "", "(-4, 0, 0)" }, Selections(run));
	}

	// With the lasso tool, a drag that starts on the selection moves it and selects nothing it passes.
	[Fact]
	public void DragMovesTheSelectionOnTheGrid()
	{
		Run run = Run.Example(Three + Lasso + Tap(352, 360) + "down 352 360\ndrag 360 360\ndrag 650 400\nup 650 400\ndump Centr");
		Assert.Equal("(0, 1, 0)", Selections(run).Last());
	}

	[Fact]
	public void RotateAndScaleSnapToTheGrid()
	{
		Run run = Run.Example(Three + Tap(640, 360) + "click Button_rotate\ndown 740 360\ndrag 657 460\nup 657 460\n" +
			"click Button_move\n" + Tap(928, 360) + "click Button_scale\ndown 1028 360\ndrag 1108 360\nup 1108 360\n" + Save);
		// 80° snaps to 72°, in steps of 36° with grid 1; the half diagonal sqrt(2), scaled 1.8, snaps to 3.
		Near(0.642, -1.260, Obj(run, 2)["v"][0]["point"]);
		Near(3 / System.Math.Sqrt(2), 3 / System.Math.Sqrt(2), Obj(run, 3)["s"]);
	}

	// A preset clicked within half a second of a touch recolours the selection; clicked later it takes
	// the current colour. The pipet gives the selection the colour of the shape tapped.
	[Fact]
	public void PresetsAndPipetRecolour()
	{
		Run run = Run.Example(Three + Tap(640, 360) + "click Button_preset_c2\ntick 0.6\nclick Button_preset_c3\n" +
			Tap(928, 360) + "click Button_preset_c3\n" + Tap(352, 360) + "click Button_pipet\n" + Tap(640, 360) + Save);
		foreach (int id in new[] { 1, 2, 3 })
			Assert.Equal(new[] { 0.2, 0.6, 0.9 }, new[] { "x", "y", "z" }.Select(k => System.Math.Round((double)Obj(run, id)["c"][k], 3)));
	}

	[Fact]
	public void DepthAndOrderSlidersSetNewShapes()
	{
		Run run = Run.Example(Three + "send DEPTH set_value -2\nsend ORDER set_value 3\nclick Button_box\ndown 280 500\ndrag 424 600\nup 424 600\n" + Save);
		Assert.Equal(-2, (int)Obj(run, 4)["i"]);
		Assert.Equal(3, (int)Obj(run, 4)["l"]);
		Assert.Equal(-1, (double)Obj(run, 4)["p"]["z"], 3);
	}

	// A locked shape is neither moved nor deleted; Button_lock locks and unlocks. With the grid
	// switched off, a new box (taking the freed id 1) keeps its corners off the grid.
	[Fact]
	public void LockAndGrid()
	{
		Run run = Run.Example(Three + Tap(640, 360) + "key L\ndown 640 360\ndrag 650 360\ndrag 700 400\nup 700 400\nkey Delete\n" +
			Tap(352, 360) + "click Button_lock\nclick Button_lock\nkey Delete\nclick Button_grid\ndump Button_grid\n" +
			"click Button_box\ndown 280 500\ndrag 390 600\nup 390 600\n" + Save);
		Assert.Equal(1, (int)Obj(run, 2)["z"]);
		Near(0, 0, Obj(run, 2)["p"]);
		Assert.Equal(3, DrawTests.Level(run, "lev")["obj"].Count());
		Assert.Contains("sprite=grid_off", run.Output);
		Assert.Equal(-4.236, (double)Obj(run, 1)["p"]["x"], 3);
	}

	// A touch held without moving opens the copy menu; Ctrl+M pastes the clipboard again.
	[Fact]
	public void CopyMenuAndCtrlM()
	{
		Run run = Run.Example(Three + Tap(352, 360) + "down 352 360\ntick 0.6\nup 352 360\nclick Button_copy\n" +
			"tick 0.5\ndown 100 600\ntick 0.6\nup 100 600\nclick Button_paste\nkey LeftControl+M\n" + Save);
		Assert.DoesNotContain("[Exception]", run.Output);
		Near(0, 0, Obj(run, 4)["p"]);
		Near(0, 0, Obj(run, 5)["p"]);
		Near(-1, -1, Obj(run, 5)["v"][0]["point"]);
	}

	// A tap on one member of a group selects the group. F joins the selection to its last shape,
	// which the game makes the parent of the others.
	[Fact]
	public void GroupUngroupAndJoin()
	{
		Run run = Run.Example(Three + Lasso + LassoAC + "key G\n" + Tap(100, 600) + Tap(928, 360) + "dump Centr\ntick 0.5\n" +
			"key U\n" + Tap(100, 600) + Tap(928, 360) + "dump Centr\ntick 0.5\n" + LassoAC + "key F\n" + Save + "\ndump Objects");
		Assert.Equal(new[] { "(4, 0, 0) (-4, 0, 0)", "(4, 0, 0)" }, Selections(run).Take(2));
		Assert.Equal(new[] { 3, 0, 3 }, new[] { 1, 2, 3 }.Select(id => (int)Obj(run, id)["pr"]));
		Assert.Contains("\n    b [drag] (-4, 0, 0)", run.Output);
	}

	[Fact]
	public void EraseBackspaceAndDeleteRemove()
	{
		Run run = Run.Example(Three + Tap(352, 360) + "click Button_erase\n" + Tap(640, 360) + "key Backspace\n" + Tap(928, 360) + "key Delete\n" + Save);
		Assert.Empty(DrawTests.Level(run, "lev")["obj"]);
	}

	// A double tap opens a box: its corner marker dragged moves the point, the "add point" tool adds
	// one on the nearest edge, and a double tap closes it.
	[Fact]
	public void PointsOfAnOpenedShapeAreMovedAndAdded()
	{
		Run run = Run.Example(Three + Tap(352, 360) + Tap(352, 360) + "dump Centr\ndown 280 288\ndrag 270 280\ndrag 208 216\nup 208 216\n" +
			"click Button_addpoint\n" + Tap(352, 295) + "click Button_addpoint\n" + Tap(352, 360) + Tap(352, 360) + Save);
		Assert.Contains("  b_edit [Untagged]", run.Output);
		JToken a = Obj(run, 1);
		Assert.Equal(5, a["v"].Count());
		Near(-6, -2, new JObject { ["x"] = (double)a["p"]["x"] + (double)a["v"][0]["point"]["x"], ["y"] = (double)a["p"]["y"] + (double)a["v"][0]["point"]["y"] });
	}

	// Cancel opens the pause menu, down and up move through it, and Submit picks its third entry.
	[Fact]
	public void PauseMenuKeys()
	{
		Run run = Run.Example(Three + "key Escape\nkey DownArrow\nkey DownArrow\nkey DownArrow\nkey UpArrow\nkey Return\ntype renamed\nclick KeyboardEnter");
		Assert.True(File.Exists(run.File("levels/renamed")));
		Assert.False(File.Exists(run.File("levels/lev")));
	}
}
