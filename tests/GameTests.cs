using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// Game: playing a level made in the editor, its switches, missions and best times.
public class GameTests
{
	// Three boxes with an object, a mission and a checkpoint switch above them, a light and a text;
	// mission 0 counts 2 contacts for 7 coins, mission 1 is a time of 30 s for 3 coins. The level
	// starts running, as the settings panel's start switch would have it.
	static Run Quest()
	{
		string boxes = "", switches = "", links = "";
		foreach (var (x, kind) in new[] { (150, "object"), (550, "mission"), (950, "checkpoint") })
		{
			boxes += $"click Button_box\ndown {x - 30} 100\ndrag {x + 30} 160\nup {x + 30} 160\n";
			switches += $"click Button_switch_{kind}\ndown {x} 620\ntick 0.2\nup {x} 620\n";
			links += $"down {x - 40} 80\ndrag {x + 40} 460\ndrag {x + 40} 460\nup {x + 40} 460\nclick Button_physic\n";
		}
		return Run.InProcess("type quest\nclick KeyboardEnter", Run.Set("GB", "DR2Free", 0), Run.Set("GB", "start_on", true),
			boxes + "click Button_light\ndown 1180 400\ntick 0.2\nup 1180 400\nclick Button_text\ndown 1180 200\ntick 0.2\nup 1180 200\n" +
			switches + "tick 0.6\nclick Button_move\n" + links + "send MainCamera AddMission\nsend MainCamera AddMission",
			Run.Set("GB", "index_m", 0), "send MainCamera set_mission_text touch twice\nsend MainCamera set_mission_tip 1\n" +
			"send MainCamera set_mission_N 2\nsend MainCamera set_mission_C 7",
			Run.Set("GB", "index_m", 1), "send MainCamera set_mission_text be quick\nsend MainCamera set_mission_time 30\n" +
			"send MainCamera set_mission_C 3\nkey Space\ntick 4");
	}

	static JObject Best(Run run, string name) { return run.Read("best/" + name); }

	[Fact]
	public void GameBuildsTheLevelAndItsMissionList()
	{
		Run run = Run.Example("level quest x PlayGame\nscene game\ndump Objects\ndump Special\ndump parMission", "menu", again: Quest());
		Assert.DoesNotContain("[Exception]", run.Output);
		Assert.Contains("Visible=False id=8 text_size=50", run.Output);
		Assert.Contains("Visible=False id=4 intensity=1", run.Output);
		Assert.Contains("obj_activate=True", run.Output);
		Assert.Contains("mission_activate=True tr_mission=0", run.Output);
		Assert.Matches("Time \\[Untagged\\] \\([^)]*\\)\n +- Text text=\"0 / 2\"", run.Output);
		Assert.Contains("text=\"00:30:000\"", run.Output);
		Assert.True(File.Exists(run.File("best/quest")));
	}

	[Fact]
	public void MissionsCompleteAndTheFinishSavesTheBestTime()
	{
		Run run = Run.Example("level quest x PlayGame\nscene game\ncontact enter b:2 bike\ncontact enter b:2 bike\ndump TextCoin\n" +
			"tick 12\ncontact trigger bike Finish\ndump TextCoin\nscene game\ndump BestText", "menu", again: Quest());
		Assert.Contains("TextCoin [Untagged] (0, 0, 0)\n  - Text text=\"7\"", run.Output);
		Assert.Contains("TextCoin [Untagged] (0, 0, 0)\n  - Text text=\"10\"", run.Output);
		JObject best = Best(run, "quest");
		Assert.InRange((float)best["b"], 12f, 12.2f);
		Assert.Equal(2, (int)best["lev_progress"][0]["n"]);
		Assert.Contains("BestText [Untagged] (0, 0, 0)\n  - Text text=\"00:12:", run.Output);
	}

	[Fact]
	public void ChallengeFinishShowsTheMedal()
	{
		Run run = Run.Example("level quest x PlayChallenge\nscene game\ncontact trigger bike Finish\ndump Text_medal_finEnd", "menu", again: Quest());
		Assert.Contains("Text_medal_finEnd [Untagged]", run.Output);
		Assert.Contains("RawImage texture=n1", run.Output);
	}

	[Fact]
	public void BuiltInLevelLoadsFromResources()
	{
		Run run = Run.Example("level first_hill playgame PlayGame\nscene game\ndump Objects", "menu");
		Assert.DoesNotContain("[Exception]", run.Output);
		Assert.Contains("  b [drag] (0.13899994, -3.056, 0)", run.Output);
	}

	// A weather and a camera switch on two boxes: their contacts send the weather to Weather, and
	// turn the follow camera off for the switch's view.
	[Fact]
	public void WeatherAndCameraSwitchesFire()
	{
		Run run = Run.InProcess("type storm\nclick KeyboardEnter", Run.Set("GB", "DR2Free", 0), Run.Set("GB", "start_on", true),
			"click Button_box\ndown 120 100\ndrag 180 160\nup 180 160\nclick Button_box\ndown 520 100\ndrag 580 160\nup 580 160\n" +
			"click Button_switch_weather\ndown 150 620\ntick 0.2\nup 150 620\nclick Button_switch_camera\ndown 550 620\ntick 0.2\nup 550 620\n" +
			"tick 0.6\nclick Button_move\ndown 110 80\ndrag 190 460\ndrag 190 460\nup 190 460\nclick Button_physic\n" +
			"down 510 80\ndrag 590 460\ndrag 590 460\nup 590 460\nclick Button_physic\nkey Space\ntick 4");
		Run.Example("level storm x PlayGame\nscene game\ncontact enter b:1 bike\ncontact enter b:2 bike\ndump CinemachineObj\ndump MainCamera", "menu", again: run);
		Assert.Contains("  IntRain: 0", run.Output);
		Assert.Contains("  IntLightning: 0", run.Output);
		Assert.Contains("  IntensitySliderChanged: 0", run.Output);
		Assert.Contains("CinemachineObj (inactive)", run.Output);
		Assert.Contains("MainCamera [MainCamera] (0, 0, -1)", run.Output);
	}

	// A switch linked to a text, which play builds hidden and without collision, turns its collider on.
	[Fact]
	public void SwitchOnATextTurnsItsColliderOn()
	{
		Run run = new Run();
		run.Write("levels/sw", "{\"tex\":[{\"t\":\"hi\",\"n\":1}],\"sw\":[{\"o1\":1,\"n\":2,\"o\":[],\"m\":[],\"mi\":[],\"so\":[],\"ch\":[],\"w\":[],\"f\":[]}]," +
			"\"player\":{\"x\":0,\"y\":5},\"fin\":{\"x\":9,\"y\":9}}");
		Run.Example("level sw x PlayGame\nscene game\ndump t", "menu", again: run);
		Assert.Contains("  - PolygonCollider2D\n", run.Output);
	}

	// The object switch, given a mass and a move as its panel would, moves its box in play; the
	// restart puts the box back, without its body. The boxes and the light are saved without ids, and
	// the light value with a decimal comma.
	[Fact]
	public void RestartAfterACheckpointPutsThePlayerAtIt()
	{
		Run run = Quest();
		JObject level = DrawTests.Level(run, "quest");
		level["sw"][0]["o"][0]["m"] = 1;
		level["sw"][0]["o"][0]["x"] = 2;
		foreach (JToken o in level["obj"].Concat(level["lig"])) o["n"] = 0;
		level["light"] = "0,7";
		run.Write("levels/quest", level.ToString());
		Run.InProcess(run, "menu", "level quest x PlayGame\nscene game\ncontact enter b:1 bike\ncontact enter b:3 bike\ntick 1\ndump b",
			Run.Set("GB", "Restart", true), "scene game\ndump Player0\ndump Objects");
		Assert.DoesNotContain("[Exception]", run.Output);
		Assert.Contains("  SetLight: 0.7\n", run.Output);
		Assert.Contains("b [drag] (-4.8055, -3.194, 0)\n", run.Output);
		Assert.Contains("Player0 [player] (4.3055, -3.194, 0)", run.Output);
		string objects = run.Output.Substring(run.Output.LastIndexOf("Objects [Untagged]"));
		Assert.Contains("  b [drag] (-6.8055, -3.194, 0)", objects);
		Assert.DoesNotContain("Rigidbody2D", objects);
	}
}
