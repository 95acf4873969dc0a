/*
 * Runs level uploads and an online time post against a game server the example starts on a free
 * local port. Its address, data folder and login are passed through the env settings. The tests
 * then check the popups shown and the files the server writes.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

// Level upload and online times, against the stand-in game server the example starts.
public class UploadTests
{
	/// <summary>
	/// Names the level and takes its photo, waiting three seconds before anything is uploaded.
	/// </summary>
	const string Photo = "type hill one\nclick KeyboardEnter\nclick Button_makephoto\ntick 3\n";
	const string Upload = "send MainCamera upload_level\nclick OkayUpload\ntick 1\n";

	// The settings for a server of the run's own on a free port, with its files in DATA-server.
	static Dictionary<string, string> Server(Run run, string login = "bob smith")
	{
		// Listening on port 0 lets the system choose an unused port; the listener stops at once so
		// the started server can bind that number.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		// The server's folder is the run's data folder with -server appended, and the tests read
		// it to check uploads and times.
		return new Dictionary<string, string> { ["GAME_SERVER"] = "127.0.0.1:" + port, ["GAME_SERVER_DATA"] = run.Data + "-server", ["GAME_LOGIN"] = login };
	}

	[Fact]
	public void UploadPutsTheLevelOnTheServerOnce()
	{
		Run run = new Run();
		// The upload runs twice: the first gives the success popup, the second the already-exists
		// popup.
		Run.Example(Photo + "click Button_upload\ndump LevelUpload\n" + Upload + Upload, env: Server(run), again: run);
		Assert.Contains("UploadName [Untagged] (0, 0, 0)\n    - Text text=\"hill one\"", run.Output);
		Assert.Contains("UploadLogin [Untagged] (0, 0, 0)\n    - Text text=\"bob smith\"", run.Output);
		Assert.True(File.Exists(run.Data + "-server/levels/hill_one"));
		Assert.True(File.Exists(run.Data + "-server/lev_im/hill_one.jpg"));
		Assert.Contains("show_popup: Level hill one uploaded successfully", run.Output);
		Assert.Contains("show_popup: Error upload, level hill one already exists", run.Output);
		Assert.DoesNotContain("new upload", run.Output);
	}

	[Fact]
	public void UploadWithTheServerStoppedGivesTheConnectionError()
	{
		Run run = new Run();
		Dictionary<string, string> env = Server(run);
		// GAME_SERVER_START set to "0" leaves the server stopped, so the upload reaches nothing at
		// the chosen port.
		env["GAME_SERVER_START"] = "0";
		Run.Example(Photo + Upload, env: env, again: run);
		Assert.Contains("show_popup: There was a problem communicating with servers", run.Output);
	}

	[Fact]
	public void UploadWithoutLoginAsksForOne()
	{
		Run run = new Run();
		// With an empty login, upload_level sends nologin, which nothing receives, and the upload
		// panel stays inactive.
		Run.Example(Photo + "send MainCamera upload_level\ntick 0.5\ndump LevelUpload", env: Server(run, ""), again: run);
		Assert.Contains("SendMessage nologin has no receiver!", run.Output);
		Assert.Contains("LevelUpload (inactive)", run.Output);
	}

	[Fact]
	public void CommunityFinishPostsItsTime()
	{
		Run run = new Run();
		Run.Example("type hill one\nclick KeyboardEnter\nlevel hill_one x community\nscene game\nsend MainCamera MissionCompleteTime 12.5\ntick 0.1",
			env: Server(run), again: run);
		Assert.Contains("sav time", run.Output);
		// The time line is level, login with its space as an underscore, and time:
		// hill_one;bob_smith;12.5.
		Assert.Equal("hill_one;bob_smith;12.5\n", File.ReadAllText(run.Data + "-server/times.txt"));
	}
}
