/*
 * Exercises the editor's lights, texts, switches and missions and its camera view tool by scripted
 * taps and messages. It then checks the saved level JSON and the dumps taken after playing or
 * reopening. Some tests use Run.InProcess with Run.Set between script parts, to reach the camera
 * switch tool or to pick a mission by index_m.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// Editor: lights, texts, switches, missions and the camera view.
public class SpecialTests
{
	// Two boxes, a light, a text and an object switch, selected with the switch and the boxes for
	// the link, the text edited by a double tap; then play.
	const string Placed = "type lights\nclick KeyboardEnter\nclick Button_box\ndown 100 100\ndrag 150 150\nup 150 150\n" +
		"click Button_box\ndown 200 100\ndrag 250 150\nup 250 150\nclick Button_light\ndown 1100 300\ntick 0.2\nup 1100 300\n" +
		"click Button_text\ndown 900 300\ntick 0.2\nup 900 300\nclick Button_switch_object\ndown 640 500\ntick 0.2\nup 640 500\n" +
		"tick 0.6\nclick Button_move\ndown 50 50\ndrag 800 650\ndrag 800 650\nup 800 650\nclick Button_physic\nclick Button_move\n" +
		"down 900 300\nup 900 300\ndown 900 300\nup 900 300\nsend KeyboardText ActivateInputField\ntype Hello there\n" +
		"click KeyboardTextEnter\ntick 0.5\nkey Space\ntick 4";

	[Fact]
	public void LightTextAndLinkedSwitchAreSavedAndLoadedBack()
	{
		Run run = Run.Example(Placed);
		JObject level = DrawTests.Level(run, "lights");
		// The light's saved width 20 appears again as width=20 in its reopened dump below.
		Assert.Equal(20, (int)level["lig"][0]["w"]);
		Assert.Equal("Hello there", (string)level["tex"][0]["t"]);
		JToken sw = level["sw"][0];
		// o1 and o2 are 1 and 2; the reopened dump shows the light as id 3 and the switch as id 5
		// with the same o1 and o2.
		Assert.Equal(new[] { 1, 2 }, new[] { (int)sw["o1"], (int)sw["o2"] });
		Assert.Single(sw["o"]);
		Run.Example("level lights x GameEditor\nscene editor\ndump Special\ndump Objects", "menu", again: run);
		Assert.DoesNotContain("[Exception]", run.Output);
		Assert.Contains("s [drag] (6.389, -0.833, 0)", run.Output);
		Assert.Contains("id=3 intensity=1 width=20 height=20", run.Output);
		Assert.Contains("TextMeshPro text=\"Hello there\"", run.Output);
		Assert.Contains("id=5 o1=1 o2=2 tr_rot=0", run.Output);
		Assert.Equal(2, run.Output.Split('\n').Count(l => l.Contains("SwSpine=[1]")));
	}

	// Each light takes its preset in its fill and in the light it sheds.
	[Fact]
	public void LightsTakeTheirPresetColours()
	{
		Run run = Run.Example("type lamps\nclick KeyboardEnter\nclick Button_light\ndown 1100 300\ntick 0.2\nup 1100 300\n" +
			"click Button_preset_c3\ntick 0.6\nclick Button_light\ndown 300 300\ntick 0.2\nup 300 300\nclick Button_preset_c5\ndump Special\ndump Centr");
		// Each of the two colour strings must appear both as a fill colour and as an SFLight
		// colour.
		foreach (string c in new[] { "RGBA(0.300, 0.800, 0.300, 1.000)", "RGBA(0.600, 0.400, 0.200, 1.000)" })
		{
			Assert.Contains("fillColor1=" + c, run.Output);
			Assert.Contains("SFLight color=" + c, run.Output);
		}
	}

	[Fact]
	public void FreeEditionAnswersCameraSwitchWithTheUpgradePopup()
	{
		// With default settings the camera switch tool answers with the upgrade popup, and the
		// tool text never shows "switch camera".
		Run run = Run.Example("type a\nclick KeyboardEnter\nclick Button_switch_camera\ndump text_tool");
		Assert.Contains("show_popup: This tool is only available in", run.Output);
		Assert.DoesNotContain("text=\"switch camera\"", run.Output);
	}

	[Fact]
	public void SwitchKindsAndCameraViewAreSaved()
	{
		// Between the two script parts Run.Set puts DR2Free of GB at 0, and with that the camera
		// switch tool opens, unlike the previous test. The script then places camera, mission,
		// sound, checkpoint, weather and fix switches from left to right, and finally a box.
		Run run = Run.InProcess("type kinds\nclick KeyboardEnter", Run.Set("GB", "DR2Free", 0),
			"click Button_switch_camera\ndown 200 200\ntick 0.2\nup 200 200\nsend MainCamera set_CamMenu\ntick 0.3\ndump MenuCamera\n" +
			"send MainCamera ResetCamera\ntick 0.5\nsend MainCamera set_CamMenu\ntick 0.3\nclick ButtonAcceptCamera\ntick 0.3\n" +
			"click Button_switch_mission\ndown 400 200\ntick 0.2\nup 400 200\n" +
			"click Button_switch_sound\ndown 600 200\ntick 0.2\nup 600 200\nclick Button_switch_checkpoint\ndown 800 200\ntick 0.2\nup 800 200\n" +
			"click Button_switch_weather\ndown 1000 200\ntick 0.2\nup 1000 200\nclick Button_switch_fix\ndown 1200 200\ntick 0.2\nup 1200 200\n" +
			"click Button_box\ndown 800 200\ndrag 900 300\nup 900 300\nkey Space\ntick 4");
		Assert.DoesNotContain("MenuCamera (inactive)", run.Output);
		JObject level = DrawTests.Level(run, "kinds");
		// The camera view leaves the editor's camera where it was: the box lands right of the centre.
		Assert.InRange((float)level["obj"].Single()["p"]["x"], 1f, 10f);
		JArray sw = (JArray)level["sw"];
		// The kind of each switch is the name of its first property holding a non-empty array, so
		// the expected order m, mi, so, ch, w, f matches the order the six switches were placed
		// in.
		Assert.Equal(new[] { "m", "mi", "so", "ch", "w", "f" }, sw.Select(s => ((JObject)s).Properties().First(p => p.Value is JArray a && a.Count > 0).Name));
		// The first switch's saved view keeps z at -10.
		Assert.Equal(-10, (float)sw[0]["m"][0]["v"]["z"]);
	}

	[Fact]
	public void MissionsAreAddedFilledAndDeleted()
	{
		// Adds two missions. With index_m 0 the first gets text "first" and time 30; with index_m
		// 1 the second gets its text, tip, N and C. With index_m 0 again the first is deleted,
		// leaving only "second".
		Run run = Run.InProcess("type quests\nclick KeyboardEnter\nsend MainCamera AddMission\nsend MainCamera AddMission",
			Run.Set("GB", "index_m", 0), "send MainCamera set_mission_text first\nsend MainCamera set_mission_time 30",
			Run.Set("GB", "index_m", 1), "send MainCamera set_mission_text second\nsend MainCamera set_mission_tip 1\n" +
			"send MainCamera set_mission_N 2\nsend MainCamera set_mission_C 5",
			Run.Set("GB", "index_m", 0), "send MainCamera delete_mission\nkey Space\ntick 4\nscene editor");
		JArray m = (JArray)DrawTests.Level(run, "quests")["m"];
		Assert.Equal("second", (string)m.Single()["t"]);
		// The second mission's tip 1, N 2 and C 5 are saved under m, n and c.
		Assert.Equal(new[] { 1, 2, 5 }, new[] { (int)m[0]["m"], (int)m[0]["n"], (int)m[0]["c"] });
		// Reopening through scene editor loads the remaining mission's text and never the deleted
		// one's.
		Assert.Contains("LoadMissionText: second", run.Output);
		Assert.DoesNotContain("LoadMissionText: first", run.Output);
	}
}
