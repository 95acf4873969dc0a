// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour
// and Transform, with Unity's null semantics for destroyed objects, the lifecycle calls, SendMessage,
// Invoke, coroutines and Instantiate's cloning of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class Object
	{
		static int nextId;
		[NonSerialized] int instanceId = ++nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal bool destroyQueued;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return instanceId; }
		/// <summary>
		/// Returns the name alone; Unity's Object.ToString adds the type in parentheses, as in
		/// "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }
		public override int GetHashCode() { return instanceId; }

		// Destroy acts at the end of the frame, DestroyImmediate at once.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || obj.destroyQueued) return;
			obj.destroyQueued = true;
			Host.destroyQueue.Add(obj);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject go) go.DestroyNow();
			else if (obj is Component c) c.DestroyNow();
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child object is ignored silently here; Unity logs a warning that DontDestroyOnLoad
			// works only for root GameObjects.
			if (go != null && go.transform.parent == null) go.sceneName = SceneManagement.SceneManager.DontDestroyScene;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation, null); }
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal string sceneName;
		[NonSerialized] internal bool isAsset;
		bool m_Active = true;
		/// <summary>
		/// A plain field here, so any string can be set; Unity throws when a tag that isn't defined
		/// is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			isAsset = Host.buildingAssets > 0;
			if (isAsset) Host.building?.Add(this);
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			if (!isAsset)
			{
				sceneName = SceneManagement.SceneManager.activeName;
				Host.roots.Add(this);
			}
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy { get { return m_Active && !destroyed && (m_Transform.parent == null ? !isAsset : m_Transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Compares any string; Unity logs an error for a tag that isn't defined.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		internal void SetActiveRaw(bool value) { m_Active = value; }

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			Host.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
				return m_Transform.ReplaceWith(new RectTransform());
			Component c = (Component)Activator.CreateInstance(type);
			c.m_GameObject = this;
			components.Add(c);
			if (!c.IsEngineType) JsonUtility.FillNulls(c);
			if (activeInHierarchy) Host.Awaken(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_Transform.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_Transform.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_Transform.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (destroyed || !activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && Host.Call(c, methodName, value, true)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
				Host.Unreceived?.Invoke(methodName, value);
			}
		}

		// Sees active objects only; objects kept by DontDestroyOnLoad are searched first.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.AllActive())
				if (go.name == name) return go;
			return null;
		}
		/// <summary>
		/// A tag that isn't defined gives an empty array here; Unity throws instead.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.AllActive().Where(g => g.tag == tag).ToArray();
		}

		internal void DestroyNow()
		{
			if (destroyed) return;
			bool was = activeInHierarchy;
			foreach (Transform child in m_Transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) Host.Disable(c, was);
			foreach (Component c in components.ToArray()) c.DestroyNow(true);
			destroyed = true;
			if (m_Transform.parent != null) m_Transform.parent.children.Remove(m_Transform);
			Host.roots.Remove(this);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;
		[NonSerialized] internal bool awoken, enabledCalled, started;

		internal bool IsEngineType { get { return GetType().Assembly == typeof(Component).Assembly; } }
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public bool CompareTag(string t) { return m_GameObject.tag == t; }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return m_GameObject.GetComponent(t); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		// The called object is searched whatever its state; inactive children only with includeInactive.
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T self = GetComponent<T>();
			if (self != null) return self;
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components) if (!c.destroyed && c is T tc) list.Add(tc);
			foreach (Transform ch in t.children) Collect(ch, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null && !(c is Object o && !o)) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }

		internal void DestroyNow(bool fromGameObject = false)
		{
			if (destroyed) return;
			if (!fromGameObject)
			{
				if (this is Transform) { Debug.LogError("Can't destroy Transform component of '" + name + "'."); return; }
				Host.Disable(this, m_GameObject.activeInHierarchy);
			}
			if (awoken) Host.Call(this, "OnDestroy", null, false);
			destroyed = true;
			if (!fromGameObject) m_GameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (!destroyed && awoken && gameObject.activeInHierarchy)
				{
					if (value) Host.Enable(this);
					else Host.Disable(this, true);
				}
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Pending { target = this, method = methodName, due = Time.time + time }); }
		public void CancelInvoke() { Host.invokes.RemoveAll(p => p.target == (object)this); }
		public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(p => p.target == (object)this && p.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			return StartCoroutine((IEnumerator)m.Invoke(this, args));
		}
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public int GetSiblingIndex() { return m_Parent != null ? m_Parent.children.IndexOf(this) : Host.roots.IndexOf(gameObject); }
		public void SetSiblingIndex(int index)
		{
			// On a root object this does nothing here, while Unity reorders the scene's root
			// objects.
			if (m_Parent == null) return;
			m_Parent.children.Remove(this);
			m_Parent.children.Insert(Math.Max(0, Math.Min(index, m_Parent.children.Count)), this);
		}

		public Vector3 position
		{
			get { return m_Parent != null ? m_Parent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return m_Parent != null ? m_Parent.rotation * localRotation : localRotation; }
			set { localRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, localScale) : localScale; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return m_Parent != null ? m_Parent.TransformPoint(local) : local;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = m_Parent != null ? m_Parent.InverseTransformPoint(p) : p;
			Vector3 v = Quaternion.Inverse(localRotation) * (local - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) return;
			// A transform can't go under itself or its own child.
			for (Transform t = p; t != null; t = t.m_Parent) if (t == this) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			string scene = Host.SceneOf(gameObject);
			if (m_Parent != null) m_Parent.children.Remove(this);
			else Host.roots.Remove(gameObject);
			m_Parent = p;
			if (p != null) p.children.Add(this);
			else if (!gameObject.isAsset) { gameObject.sceneName = scene; Host.roots.Add(gameObject); }
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Host.ActiveChanged(gameObject, was);
		}

		// A RectTransform takes the place of the Transform, as in Unity.
		internal Transform ReplaceWith(Transform t)
		{
			GameObject go = gameObject;
			t.m_GameObject = go;
			t.localPosition = localPosition; t.localRotation = localRotation; t.localScale = localScale;
			t.m_Parent = m_Parent; t.children = children;
			if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(this)] = t;
			foreach (Transform ch in children) ch.m_Parent = t;
			go.components[go.components.IndexOf(this)] = t;
			go.m_Transform = t;
			destroyed = true;
			return t;
		}
	}

	/// <summary>
	/// Only sizeDelta and pivot exist here; Unity's RectTransform also has anchors,
	/// anchoredPosition and rect.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
	}

	public class YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// A plain YieldInstruction here; in Unity it is a CustomYieldInstruction.
	/// </summary>
	public class WaitForSecondsRealtime : YieldInstruction
	{
		internal float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Func<bool> wait;
		internal bool endOfFrame, done;
	}

	// Copies a hierarchy as Instantiate does: public and [SerializeField] fields of scripts, all fields of
	// engine components; lists and arrays anew; references inside the clone point at their copies.
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return CloneAsset(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			Host.buildingAssets++;
			List<GameObject> building = Host.building;
			Host.building = null;
			GameObject copy;
			try { copy = CopyTree(src, null, map); }
			finally { Host.buildingAssets--; Host.building = building; }
			foreach (KeyValuePair<Object, Object> kv in map.ToList())
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Value is Transform t) { Transform s = (Transform)kv.Key; t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale; }
			// The clone now joins the active scene as a root.
			foreach (KeyValuePair<Object, Object> kv in map) if (kv.Value is GameObject g) g.isAsset = false;
			copy.name = src.name + "(Clone)";
			copy.sceneName = SceneManagement.SceneManager.activeName;
			Host.roots.Add(copy);
			if (pos.HasValue) copy.transform.position = pos.Value;
			if (rot.HasValue) copy.transform.rotation = rot.Value;
			if (copy.activeInHierarchy) Host.AwakenTree(copy);
			return original is Component oc ? map[oc] : copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag; go.layer = src.layer;
			go.SetActiveRaw(src.activeSelf);
			map[src] = go;
			if (src.transform is RectTransform) go.m_Transform.ReplaceWith(new RectTransform());
			map[src.transform] = go.transform;
			if (parent != null) { go.transform.m_Parent = parent; parent.children.Add(go.transform); }
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType());
				nc.m_GameObject = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform ch in src.transform.children) CopyTree(ch.gameObject, go.transform, map);
			return go;
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType());
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Attributes.HasFlag(FieldAttributes.NotSerialized) || f.IsInitOnly) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!engine && !IsSerializable(f.FieldType)) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map));
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static object Copy(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
				return na;
			}
			if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in l) nl.Add(Copy(e, map));
				return nl;
			}
			if (t.IsValueType) return v;
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object n = Activator.CreateInstance(t);
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}
}
