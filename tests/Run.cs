using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using Newtonsoft.Json.Linq;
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

	// The game's files (levels, best times, object groups) are LZMA-compressed JSON.
	public JObject Read(string path)
	{
		return JObject.Parse(Encoding.UTF8.GetString(LZMAtools.DecompressLZMAByteArrayToByteArray(System.IO.File.ReadAllBytes(File(path)))));
	}
	public void Write(string path, string json)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(File(path)));
		System.IO.File.WriteAllBytes(File(path), LZMAtools.CompressByteArrayToLZMAByteArray(Encoding.UTF8.GetBytes(json)));
	}

	// A level's square shape of id n, half-size h, at (x, 0) in group gr.
	public static string Box(int n, float h = 1, int x = 0, int gr = 0)
	{
		string v = string.Join(",", new[] { -h, -h, h, -h, h, h, -h, h }.Chunk(2)
			.Select(p => FormattableString.Invariant($"{{\"point\":{{\"x\":{p[0]},\"y\":{p[1]},\"z\":0}}}}")));
		return $"{{\"t\":\"b\",\"n\":{n},\"gr\":{gr},\"p\":{{\"x\":{x},\"y\":0,\"z\":0}},\"v\":[{v}]}}";
	}

	// Runs the example inside the test, in a load context of its own, so that the test's own calls
	// (an Action given a lookup of the game's types) can set what no command sets.
	public static Run InProcess(params object[] steps) { return InProcess(null, "editor", steps); }
	public static Run InProcess(Run again, string scene, params object[] steps)
	{
		Run run = again ?? new Run();
		Context context = new Context();
		Type program = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Example.dll")).GetType("Program");
		Func<string, Type> game = name => context.LoadFromAssemblyName(new AssemblyName("Game")).GetType(name);
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Environment.SetEnvironmentVariable("GAME_DATA", run.Data);
		try
		{
			program.GetMethod("Start").Invoke(null, new object[] { scene });
			foreach (object step in steps)
			{
				if (step is Action<Func<string, Type>> call) call(game);
				else foreach (string line in ((string)step).Split('\n')) program.GetMethod("Run").Invoke(null, new object[] { line });
			}
		}
		finally
		{
			Console.SetOut(console);
			Environment.SetEnvironmentVariable("GAME_DATA", null);
		}
		run.Output = output.ToString();
		return run;
	}

	// Sets a static field of a game class, as the test's own call.
	public static Action<Func<string, Type>> Set(string type, string field, object value)
	{
		return game => game(type).GetField(field).SetValue(null, value);
	}

	class Context : AssemblyLoadContext
	{
		protected override Assembly Load(AssemblyName name)
		{
			if (name.Name != "Game" && name.Name != "Stubs" && name.Name != "Example") return null;
			return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
		}
	}
}
