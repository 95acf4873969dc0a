using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The small behaviours: the loading overlay, blood, hit sounds and the finish.
public class BehaviourTests
{
	[Fact]
	public void ExitShowsTheOverlayLoadsTheMenuAndFadesOut()
	{
		Run run = Run.Example("click Button_exit\ntick 0.2\ndump Loading\ntick 0.1\ndump ObjectsMainMenu\ndump Loading\ntick 0.2\ndump Loading\ndump Objects");
		Assert.Contains("CanvasGroup alpha=1", run.Output);
		Assert.Contains("ObjectsMainMenu [Untagged]", run.Output);
		// Still there while it fades out over the menu, then gone with the editor's Objects.
		Assert.Equal(2, run.Output.Split('\n').Count(l => l.StartsWith("Loading [")));
		Assert.Contains("no object Loading", run.Output);
		Assert.Contains("no object Objects", run.Output);
	}

	[Fact]
	public void ParticleOnThePlayerLeavesSplattersUntilDestroyBlood()
	{
		Run run = Run.Example("contact particle Blood bike 0.2 0.3\ncontact particle Blood bike 0.1 0.1\ndump bike\n" +
			"send MainCamera DestroyBlood\ndump bike", "game");
		Assert.Contains("bike [player_bloody]", run.Output);
		Assert.Contains("  Splatter(Clone) [blood] (0.2, 0.3, -0.1)", run.Output);
		Assert.Matches("sprite=bl_[1-4] order=0", run.Output);
		Assert.Matches("sprite=bl_[1-4] order=1", run.Output);
		Assert.Equal(2, run.Output.Split('\n').Count(l => l.Contains("Splatter(Clone)")));
	}

	// 45000 plays the bmx sound at 0.75, -15000 the wheel sound at 0.5, exactly 30000 nothing; a
	// break plays the bmx sound at 1 and the wheel becomes pl_dead; blood makes it bloody_dead, and
	// the next hit splatters it again.
	[Fact]
	public void HitSoundsFollowTheJointForce()
	{
		Run run = Run.Example("contact force wheel 0 45000\ncontact enter wheel bike\ncontact force wheel -15000 100\ncontact enter wheel bike\n" +
			"contact force wheel 30000 0\ncontact enter wheel bike\ncontact break wheel\ncontact particle Blood wheel 0 0\n" +
			"contact particle Blood wheel 0.1 0\ndump wheel", "game");
		string[] sounds = run.Output.Split('\n').Where(l => l.StartsWith("  hit_")).ToArray();
		Assert.Equal(new[] { "  hit_bmx_sound: 0.75", "  hit_wheel_sound: 0.5", "  hit_bmx_sound: 1" }, sounds);
		Assert.Contains("wheel [bloody_dead]", run.Output);
		Assert.Equal(2, run.Output.Split('\n').Count(l => l.Contains("Splatter(Clone)")));
		Assert.Contains("hj=null", run.Output);
	}

	[Fact]
	public void FinishFiresOncePerLevel()
	{
		// Two levels that start running, played one after the other: each finishes once and records
		// its time; a community finish posts it. The second shows its stored best of 6.9999943 s first.
		Run run = new Run();
		string fin = "{\"player\":{\"x\":0,\"y\":0},\"fin\":{\"x\":9,\"y\":9},\"start_on\":true}";
		run.Write("levels/fin", fin);
		run.Write("levels/fin2", fin);
		run.Write("best/fin2", "{\"b\":6.9999943}");
		Run.Example("level fin x community\nscene game\ntick 1\ncontact trigger bike Finish\ncontact trigger bike Finish\n" +
			"level fin2 x community\nscene game\ndump BestText\ntick 1\ncontact trigger bike Finish", "menu",
			new Dictionary<string, string> { ["GAME_LOGIN"] = "finisher" }, run);
		Assert.Equal(2, run.Output.Split('\n').Count(l => l.StartsWith("sav time")));
		Assert.Contains("BestText [Untagged] (0, 0, 0)\n  - Text text=\"00:06:999\"", run.Output);
		foreach (string level in new[] { "fin", "fin2" })
			Assert.InRange((float)run.Read("best/" + level)["b"], 0.9f, 1.1f);
	}

	// A running level with two boxes: the ground sensor counts them in and out, the wheel and the bike
	// flag a drag contact that another contact leaves standing, and the rider's joint gives way past
	// its break force.
	[Fact]
	public void SensorsAndJointsFollowTheirContacts()
	{
		Run run = new Run();
		run.Write("levels/run", "{\"obj\":[" + Run.Box(1) + "," + Run.Box(2) + "],\"player\":{\"x\":0,\"y\":5},\"fin\":{\"x\":9,\"y\":9},\"start_on\":true}");
		Run.Example("level run x\nscene game\ncontact trigger b coliss_jump\ncontact trigger b:2 coliss_jump\ncontact untrigger b coliss_jump\n" +
			"contact stay wheel b\ncontact stay wheel bike\ncontact stay bike b\ncontact stay bike wheel\n" +
			"contact force body 4000 0\ntick 0.1\ndump Player0\ncontact untrigger b:2 coliss_jump\ndump coliss_jump\n" +
			"contact force body 6000 0\ntick 0.1\ndump body", "menu", again: run);
		Assert.Contains("coliss_jump Ncontacts=1 isGrounded=True", run.Output);
		Assert.Contains("coliss_jump Ncontacts=0 isGrounded=False", run.Output);
		Assert.Contains("colission isColl=1", run.Output);
		Assert.Contains("colission_zad isColl=1", run.Output);
		Assert.Contains("  - FixedJoint2D\n", run.Output);
		Assert.Contains("  - FixedJoint2D (disabled)", run.Output);
	}

	// Play counts frames, not seconds: after 18000 frames (360 s) the ad timer is up.
	[Fact]
	public void AdTimerIsUpAfter18000FramesOfPlay()
	{
		object timer = null;
		Run.InProcess(null, "menu", "level first_hill playgame PlayGame\nscene game\ntick 370",
			(Action<Func<string, Type>>)(game => timer = game("GBgame").GetField("ads_timer").GetValue(null)));
		Assert.Equal(1, timer);
	}
}
