using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the host's part. It builds each scene's objects, runs the player loop, and turns
/// typed commands into the input Unity would deliver.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "editor");
		string line;
		while ((line = System.Console.ReadLine()) != null)
			if (!Run(line)) break;
	}

	// The sign-in stand-in hands the game the login the setting GAME_LOGIN names.
	public static void Start(string scene)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string login = Environment.GetEnvironmentVariable("GAME_LOGIN");
		if (!string.IsNullOrEmpty(login)) GB.Login = login;
		StartServer();
		Host.SceneBuilder = Scenes.Build;
		// The parts of the game those messages are for are not here: the host shows what they were sent.
		Host.Unreceived = (name, value) =>
		{
			if (value != null) System.Console.WriteLine("  " + name + ": " + (value is object[] a ? string.Join(" | ", a) : value));
		};
		Host.Start(scene);
		Host.Frame();
	}

	// The stand-in game server runs in-process on the GAME_SERVER port, unless GAME_SERVER_START is 0
	// or the port is taken (the server there answers). It keeps its files in GAME_SERVER_DATA, else
	// "server" beside the program.
	static void StartServer()
	{
		if (Environment.GetEnvironmentVariable("GAME_SERVER_START") == "0") return;
		string address = (Environment.GetEnvironmentVariable("GAME_SERVER") ?? "").Trim().TrimEnd('/');
		int port = address == "" ? 8095 : int.Parse(address.Substring(address.LastIndexOf(':') + 1));
		string folder = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
		if (string.IsNullOrEmpty(folder)) folder = Path.Combine(AppContext.BaseDirectory, "server");
		try { Stubs.Servers.GameServer.Start(port, folder); }
		catch (System.Net.Sockets.SocketException) { System.Console.WriteLine("port " + port + " is taken: the server there answers"); }
	}

	// Runs one command; false for quit.
	public static bool Run(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		string rest = line.Trim().Substring(w[0].Length).Trim();
		switch (w[0])
		{
			case "scene":
				UnityEngine.SceneManagement.SceneManager.LoadScene(w[1]);
				Host.Frame();
				Host.Frame();
				break;
			case "level":
				GB.LevelName = w[1];
				if (w.Length > 2) GB.LevelMenu = w[2];
				if (w.Length > 3) GB.Perehod = w[3];
				break;
			case "down":
				Host.SetMouse(F(w[1]), F(w[2]), false); Host.Frame();
				Host.SetMouse(F(w[1]), F(w[2]), true); Host.Frame();
				break;
			case "drag":
				// A held mouse jitters: the second frame lets the scripts see the position reached.
				Host.SetMouse(F(w[1]), F(w[2]), true); Host.Frame();
				Host.SetMouse(F(w[1]) + 0.01f, F(w[2]), true); Host.Frame();
				break;
			case "up":
				Host.SetMouse(F(w[1]), F(w[2]), true); Host.Frame();
				Host.SetMouse(F(w[1]), F(w[2]), false); Host.Frame();
				break;
			case "key":
				Host.PressKeys(w[1].Split('+').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray());
				Host.Frame();
				break;
			case "click":
				Button button = Host.FindActive<Button>(rest);
				if (button == null || !button.isActiveAndEnabled) System.Console.WriteLine("no button " + rest);
				else if (!button.interactable) System.Console.WriteLine("button " + rest + " is not interactable");
				// As in Unity, a listener's exception is logged and the game goes on.
				else try { button.onClick.Invoke(); } catch (Exception ex) { Debug.LogException(ex); }
				Host.Frame();
				break;
			case "send":
				GameObject target = GameObject.Find(w[1]);
				if (target == null) System.Console.WriteLine("no object " + w[1]);
				else if (w.Length > 3) target.SendMessage(w[2], Arg(target, w[2], string.Join(" ", w.Skip(3))));
				else target.SendMessage(w[2]);
				Host.Frame();
				break;
			case "contact":
				Contact(w);
				Host.Frame();
				break;
			case "type":
				Host.Type(rest);
				Host.Frame();
				break;
			case "tick":
				Host.Tick(F(w[1]));
				break;
			case "dump":
				Dump.Print(w.Length > 1 ? w[1] : null);
				break;
			case "ls":
				string dir = Path.Combine(Application.persistentDataPath, rest);
				foreach (string f in Directory.GetFileSystemEntries(dir).OrderBy(f => f)) System.Console.WriteLine(Path.GetFileName(f));
				break;
			case "quit":
				return false;
			default:
				System.Console.WriteLine("unknown command " + w[0]);
				break;
		}
		return true;
	}

	// contact enter|stay|exit A B: a collision; contact trigger|untrigger A B: A moves into or out of B's trigger;
	// contact particle A B X Y: a particle of A's system
	// hits B at X,Y; contact force A FX FY: the reaction force of A's joint; contact break A.
	static void Contact(string[] w)
	{
		bool joint = w[1] == "force" || w[1] == "break";
		GameObject a = Named(w[2]), b = joint ? null : Named(w[3]);
		if (a == null || !joint && b == null) { System.Console.WriteLine("no object " + (a == null ? w[2] : w[3])); return; }
		switch (w[1])
		{
			case "enter": case "stay": case "exit": Host.Collide(char.ToUpper(w[1][0]) + w[1].Substring(1), a, b); break;
			case "trigger": Host.Touch(a, b); break;
			case "untrigger": Host.Touch(a, b, "Exit"); break;
			case "particle": Host.ParticleHit(a.GetComponent<ParticleSystem>(), b, new Vector3(F(w[4]), F(w[5]), 0)); break;
			case "force": a.GetComponent<Joint2D>().reactionForce = new Vector2(F(w[3]), F(w[4])); break;
			case "break": Host.BreakJoint(a.GetComponent<Joint2D>()); break;
			default: System.Console.WriteLine("unknown contact " + w[1]); break;
		}
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// NAME, or NAME:N for the N-th active object of that name.
	static GameObject Named(string name)
	{
		string[] p = name.Split(':');
		return Host.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject)
			.Where(g => g.name == p[0]).Skip(p.Length > 1 ? int.Parse(p[1]) - 1 : 0).FirstOrDefault();
	}

	// An object of the scene when the method takes one (as a UI event wired to it), a number when
	// it reads as one, else the words.
	static object Arg(GameObject target, string method, string s)
	{
		foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
		{
			MethodInfo m = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Type p = m?.GetParameters().FirstOrDefault()?.ParameterType;
			if (p == typeof(GameObject)) return GameObject.Find(s);
			if (p != null && typeof(Component).IsAssignableFrom(p)) return GameObject.Find(s)?.GetComponent(p);
		}
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
		return s;
	}
}
