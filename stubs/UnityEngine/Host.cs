// Stand-in for Unity's player loop. The members the example (the host's part) drives stand together
// here: frames and time, the input of a frame, and the builders of the scenes' objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		// ---- what the host's part uses ----

		// Builds the objects a scene holds, as Unity would load them from the scene file.
		public static Action<string> SceneBuilder;
		public const float FrameTime = 0.02f;

		// Runs one frame of the player loop.
		public static void Frame()
		{
			Input.BeginFrame();
			Time.BeginFrame(FrameTime);
			RunStarts();
			if (Time.timeScale > 0)
			{
				Time.inFixed = true;
				foreach (Component c in Behaviours()) Call(c, "FixedUpdate", null, false);
				Physics2D.StepTriggers();
				Time.inFixed = false;
			}
			RunStarts();
			foreach (Component c in Behaviours()) Call(c, "Update", null, false);
			RunInvokes();
			// Real HTTP requests land before the coroutines step, so one waiting on a WWW sees it done at its next step.
			WWW.WaitForPending(30000);
			StepCoroutines(false);
			foreach (Component c in Behaviours()) Call(c, "LateUpdate", null, false);
			StepCoroutines(true);
			FlushDestroys();
			SceneManager.EndOfFrame();
		}

		// Runs the player loop for the given seconds of real time.
		public static void Tick(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames; i++) Frame();
		}

		// The input of the next frame.
		public static void SetMouse(float x, float y, bool held) { Input.mousePosition = new Vector3(x, y, 0); Input.mouseHeld = held; }
		public static void PressKeys(params KeyCode[] keys) { Input.pressed.AddRange(keys); }

		// Told of each message that found no receiver, with its argument.
		public static Action<string, object> Unreceived;

		// Typed text goes into the focused input field.
		public static void Type(string text)
		{
			if (UI.InputField.focused != null) UI.InputField.focused.text = text;
			else Debug.Log("no input field has the focus");
		}

		// The active component of that type on the object of that name, else the first whose label
		// (a Text under it, shown or not) reads so: entries cloned from one prefab share a name.
		public static T FindActive<T>(string name) where T : Component
		{
			List<T> all = FindAll<T>();
			return all.FirstOrDefault(c => c.name == name) ?? all.FirstOrDefault(c => c.GetComponentInChildren<UI.Text>(true)?.text == name);
		}

		public static IEnumerable<GameObject> Roots() { return roots.ToList(); }

		// The contacts of a real simulation, played with the values the scripts read. A collision
		// ("Enter", "Stay", "Exit") reaches both objects, each with the other's object and collider.
		public static void Collide(string phase, GameObject a, GameObject b)
		{
			a.SendMessage("OnCollision" + phase + "2D", new Collision2D(b, b.GetComponent<Collider2D>()), SendMessageOptions.DontRequireReceiver);
			b.SendMessage("OnCollision" + phase + "2D", new Collision2D(a, a.GetComponent<Collider2D>()), SendMessageOptions.DontRequireReceiver);
		}

		// A moves into ("Enter") or out of ("Exit") B's trigger: both hear OnTrigger{phase}2D.
		public static void Touch(GameObject a, GameObject b, string phase = "Enter")
		{
			a.SendMessage("OnTrigger" + phase + "2D", b.GetComponent<Collider2D>(), SendMessageOptions.DontRequireReceiver);
			b.SendMessage("OnTrigger" + phase + "2D", a.GetComponent<Collider2D>(), SendMessageOptions.DontRequireReceiver);
		}

		// A particle of the system hits the object at the point: both hear OnParticleCollision.
		public static void ParticleHit(ParticleSystem system, GameObject other, Vector3 point)
		{
			system.hostCollisionEvents = new List<ParticleCollisionEvent> { new ParticleCollisionEvent(point) };
			system.gameObject.SendMessage("OnParticleCollision", other, SendMessageOptions.DontRequireReceiver);
			other.SendMessage("OnParticleCollision", system.gameObject, SendMessageOptions.DontRequireReceiver);
			system.hostCollisionEvents.Clear();
		}

		// A joint breaks: OnJointBreak2D, then the joint is removed, as in Unity.
		public static void BreakJoint(Joint2D joint)
		{
			joint.gameObject.SendMessage("OnJointBreak2D", joint, SendMessageOptions.DontRequireReceiver);
			Object.Destroy(joint);
		}

		// Builds a scene's objects as Unity loads a scene file: every object and field first, then
		// Awake and OnEnable on the active ones.
		public static void BuildScene(Action build)
		{
			buildingAssets++;
			building = new List<GameObject>();
			try { build(); }
			finally { buildingAssets--; }
			List<GameObject> made = building;
			building = null;
			foreach (GameObject g in made) g.isAsset = false;
			List<GameObject> newRoots = made.Where(g => g.transform.parent == null).ToList();
			foreach (GameObject r in newRoots) { r.sceneName = SceneManager.activeName; roots.Add(r); }
			foreach (GameObject r in newRoots) if (r.activeInHierarchy) AwakenTree(r);
		}

		// Loads the first scene, as the player does at start.
		public static void Start(string scene) { SceneManager.LoadNow(scene, LoadSceneMode.Single); }

		// ---- the engine's own bookkeeping ----

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Pending> invokes = new List<Pending>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int buildingAssets;
		internal static List<GameObject> building;

		internal class Pending
		{
			public MonoBehaviour target;
			public string method;
			public float due;
		}

		internal static string SceneOf(GameObject go)
		{
			Transform t = go.transform;
			while (t.parent != null) t = t.parent;
			return t.gameObject.sceneName;
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform ch in go.transform.children.ToArray())
				foreach (GameObject g in Tree(ch.gameObject)) yield return g;
		}

		// Active objects, those kept by DontDestroyOnLoad first.
		internal static IEnumerable<GameObject> AllActive()
		{
			IEnumerable<GameObject> ordered = roots.Where(r => r.sceneName == SceneManager.DontDestroyScene)
				.Concat(roots.Where(r => r.sceneName != SceneManager.DontDestroyScene)).ToList();
			foreach (GameObject r in ordered)
				foreach (GameObject g in Tree(r))
					if (g.activeInHierarchy) yield return g;
		}

		internal static List<T> FindAll<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject g in AllActive())
				foreach (Component c in g.components) if (!c.destroyed && c is T t) list.Add(t);
			return list;
		}

		static List<Component> Behaviours()
		{
			return FindAll<Component>().Where(c => !(c is Behaviour b) || b.enabled).ToList();
		}

		static void RunStarts()
		{
			foreach (Component c in Behaviours())
				if (!c.started && c.awoken && !c.destroyed)
				{
					c.started = true;
					Call(c, "Start", null, false);
				}
		}

		internal static void Awaken(Component c)
		{
			if (c.destroyed || c.awoken) return;
			c.awoken = true;
			Call(c, "Awake", null, false);
			if (!c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) Enable(c);
		}

		internal static void AwakenTree(GameObject go)
		{
			foreach (GameObject g in Tree(go).ToList())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray()) Awaken(c);
		}

		internal static void Enable(Component c)
		{
			if (c.enabledCalled) return;
			c.enabledCalled = true;
			Call(c, "OnEnable", null, false);
		}

		internal static void Disable(Component c, bool wasActive)
		{
			if (!c.enabledCalled || !wasActive) return;
			c.enabledCalled = false;
			Call(c, "OnDisable", null, false);
			coroutines.RemoveAll(r => r.owner == (object)c);
		}

		// Runs Awake/OnEnable or OnDisable on the objects whose active state in the hierarchy changed.
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.isAsset || go.activeInHierarchy == wasActive) return;
			Switch(go, wasActive);
		}

		static void Switch(GameObject g, bool wasActive)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (wasActive) Disable(c, true);
				else if (!c.awoken) Awaken(c);
				else if (!(c is Behaviour b) || b.enabled) Enable(c);
			}
			if (wasActive) coroutines.RemoveAll(r => r.owner != null && r.owner.gameObject == g);
			// Children that are inactive themselves don't change.
			foreach (Transform ch in g.transform.children.ToArray())
				if (ch.gameObject.activeSelf) Switch(ch.gameObject, wasActive);
		}

		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
			MethodInfo best = null;
			for (Type t = type; t != null && best == null; t = t.BaseType)
			{
				MethodInfo[] all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod).ToArray();
				best = all.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? all.FirstOrDefault();
			}
			methods[(type, name, withArg)] = best;
			return best;
		}

		// Calls a script's method by name, as Unity's messages do. An exception is logged and the loop goes on.
		internal static bool Call(Component c, string name, object arg, bool withArg)
		{
			MethodInfo m = FindMethod(c.GetType(), name, withArg);
			if (m == null) return false;
			try
			{
				object[] args = null;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1)
				{
					Type pt = ps[0].ParameterType;
					object v = arg;
					if (v != null && !pt.IsInstanceOfType(v) && v is IConvertible) v = Convert.ChangeType(v, pt);
					if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
					args = new object[] { v };
				}
				object result = m.Invoke(c, args);
				if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
			return true;
		}

		static void RunInvokes()
		{
			foreach (Pending p in invokes.Where(p => p.due <= Time.time).OrderBy(p => p.due).ToList())
			{
				if (!invokes.Remove(p) || !p.target) continue;
				if (!Call(p.target, p.method, null, false))
					Debug.LogError("Trying to Invoke method: " + p.target.GetType().Name + "." + p.method + " couldn't be called.");
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (!coroutines.Contains(co)) continue;
				if (!co.owner) { coroutines.Remove(co); continue; }
				if (co.endOfFrame != endOfFrame) continue;
				if (co.wait != null && co.wait()) continue;
				Step(co);
			}
		}

		// Runs a coroutine to its next yield and decides what it waits for.
		static void Step(Coroutine co)
		{
			co.wait = null; co.endOfFrame = false;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); more = false; co.stack.Clear(); break; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is WaitForSeconds ws) { float due = Time.time + ws.seconds; co.wait = () => Time.time < due; }
				else if (y is WaitForSecondsRealtime wr) { float due = Time.unscaledTime + wr.seconds; co.wait = () => Time.unscaledTime < due; }
				else if (y is WaitForEndOfFrame) co.endOfFrame = true;
				else if (y is CustomYieldInstruction cy) co.wait = () => cy.keepWaiting;
				else if (y is AsyncOperation ao) co.wait = () => !ao.isDone;
				else if (y is Coroutine other) co.wait = () => !other.done;
				else if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		internal static void FlushDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch) Object.DestroyImmediate(o);
			}
		}

		// Tears down every object and the loop's state, for a fresh start of the player.
		public static void Reset()
		{
			foreach (GameObject r in roots.ToList()) r.DestroyNow();
			roots.Clear(); destroyQueue.Clear(); invokes.Clear(); coroutines.Clear();
			SceneManager.Reset();
			Time.Reset();
			Input.Reset();
		}
	}
}
