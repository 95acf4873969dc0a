// Stand-in for UnityEngine.SceneManagement: one scene at a time, loaded by the host's scene builder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal const string DontDestroyScene = "DontDestroyOnLoad";
		internal static string activeName = "";
		static List<(string name, AsyncOperation op)> pending = new List<(string, AsyncOperation)>();

		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene { name = activeName }; }

		// The load takes place at the end of the frame.
		public static void LoadScene(string sceneName) { pending.Add((sceneName, new AsyncOperation())); }
		/// <summary>
		/// The mode is dropped and every queued load runs as Single, unlike Unity, where Additive
		/// keeps the loaded scenes.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			pending.Add((sceneName, op));
			return op;
		}
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			if (sceneName != activeName) throw new ArgumentException("Scene to unload is invalid");
			AsyncOperation op = new AsyncOperation();
			// Unloads at once and is done on return; in Unity an async unload finishes on a later
			// frame.
			UnloadActive();
			op.isDone = true;
			return op;
		}

		internal static void EndOfFrame()
		{
			var load = pending.ToList();
			pending.Clear();
			foreach (var p in load)
			{
				LoadNow(p.name, LoadSceneMode.Single);
				p.op.isDone = true;
			}
		}

		static void UnloadActive()
		{
			string old = activeName;
			foreach (GameObject r in Host.roots.Where(r => r.sceneName != DontDestroyScene).ToList()) r.DestroyNow();
			sceneUnloaded?.Invoke(new Scene { name = old });
			Host.FlushDestroys();
		}

		// Destroys what DontDestroyOnLoad did not keep, then builds the new scene's objects.
		internal static void LoadNow(string sceneName, LoadSceneMode mode)
		{
			if (activeName != "") UnloadActive();
			activeName = sceneName;
			Host.SceneBuilder?.Invoke(sceneName);
			sceneLoaded?.Invoke(new Scene { name = sceneName }, mode);
		}

		internal static void Reset()
		{
			activeName = "";
			pending.Clear();
			sceneUnloaded = null;
			sceneLoaded = null;
		}
	}
}
