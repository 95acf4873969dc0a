using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example as a user would: a fresh process, commands on its standard input, in its own
/// persistent-data folder.
/// </summary>
public class Run
{
	public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public string Output;

	public static Run Example(string commands, string scene = null, Dictionary<string, string> env = null, Run again = null)
	{
		Run run = again ?? new Run();
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + (scene != null ? " " + scene : ""))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		psi.Environment["GAME_DATA"] = run.Data;
		psi.Environment.Remove("GAME_LOGIN");
		foreach (var kv in env ?? new Dictionary<string, string>()) psi.Environment[kv.Key] = kv.Value;
		using Process p = Process.Start(psi);
		var err = p.StandardError.ReadToEndAsync();
		var output = p.StandardOutput.ReadToEndAsync();
		p.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
		p.StandardInput.Close();
		Assert.True(p.WaitForExit(120000), "the example did not end");
		run.Output = output.Result + err.Result;
		return run;
	}

	public string File(string path) { return Path.Combine(Data, path); }
}
