// Stand-in for UnityEngine.Resources and TextAsset. Reads the Resources folder beside the program:
// NAME.prefab (a GameObject written as plain JSON text: name, tag, layer, active, components with
// field values and method calls, children), NAME.png/.jpg (textures and sprites), NAME.bytes (TextAsset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public static class Resources
	{
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (string ext in new[] { ".prefab", ".png", ".jpg", ".bytes" })
			{
				string file = Path.Combine(Root, path + ext);
				if (!File.Exists(file)) continue;
				Object asset = LoadFile(file, systemTypeInstance);
				if (asset != null && systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => LoadFile(f, systemTypeInstance)).Where(a => a != null && systemTypeInstance.IsInstanceOfType(a)).ToArray();
		}

		static Object LoadFile(string file, Type type)
		{
			string ext = Path.GetExtension(file);
			bool sprite = type == typeof(Sprite);
			string key = file + (sprite ? "#sprite" : "");
			if (cache.TryGetValue(key, out Object hit)) return hit;
			Object asset = null;
			string name = Path.GetFileNameWithoutExtension(file);
			if (ext == ".prefab") asset = BuildPrefab(JObject.Parse(File.ReadAllText(file)));
			else if (ext == ".bytes") asset = new TextAsset { bytes = File.ReadAllBytes(file) };
			else if (ext == ".png" || ext == ".jpg")
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(File.ReadAllBytes(file));
				tex.name = name;
				// The sprite always covers the whole texture with its pivot at the centre, whereas
				// a Unity sprite takes its rect and pivot from its import settings.
				asset = sprite ? (Object)Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
			}
			if (asset == null) return null;
			asset.name = name;
			cache[key] = asset;
			return asset;
		}

		// Builds a prefab asset: a GameObject outside every scene, whose scripts don't run until instantiated.
		static GameObject BuildPrefab(JObject json)
		{
			Host.buildingAssets++;
			List<GameObject> building = Host.building;
			Host.building = null;
			try
			{
				GameObject root = BuildObject(json, null);
				Wire(root, json, root);
				return root;
			}
			finally { Host.buildingAssets--; Host.building = building; }
		}

		static GameObject BuildObject(JObject json, Transform parent)
		{
			GameObject go = new GameObject((string)json["name"] ?? "GameObject");
			if (parent != null) go.transform.SetParent(parent, false);
			if (json["tag"] != null) go.tag = (string)json["tag"];
			if (json["layer"] != null) go.layer = (int)json["layer"];
			if (json["active"] != null) go.SetActiveRaw((bool)json["active"]);
			foreach (JObject c in json["components"] ?? new JArray())
				if (go.GetComponent(FindType((string)c["type"])) == null) go.AddComponent(FindType((string)c["type"]));
			foreach (JObject ch in json["children"] ?? new JArray()) BuildObject(ch, go.transform);
			return go;
		}

		// Sets fields and makes calls once the whole tree exists, so references can point anywhere in it.
		static void Wire(GameObject go, JObject json, GameObject root)
		{
			foreach (JObject c in json["components"] ?? new JArray())
			{
				Component comp = go.GetComponent(FindType((string)c["type"]));
				foreach (JProperty f in (c["fields"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
					SetMember(comp, f.Name, f.Value, root);
				foreach (JArray call in c["calls"] ?? new JArray())
				{
					MethodInfo m = comp.GetType().GetMethods().First(x => x.Name == (string)call[0] && x.GetParameters().Length == call.Count - 1);
					object[] args = m.GetParameters().Select((p, i) => Value(call[i + 1], p.ParameterType, root)).ToArray();
					m.Invoke(comp, args);
				}
			}
			int n = 0;
			foreach (JObject ch in json["children"] ?? new JArray()) Wire(go.transform.GetChild(n++).gameObject, ch, root);
		}

		// A member may be a path "a.b": each step is a field or property of the one before.
		static void SetMember(object target, string path, JToken value, GameObject root)
		{
			string[] steps = path.Split('.');
			for (int i = 0; i < steps.Length - 1; i++) target = Get(target, steps[i]);
			Type t = target.GetType();
			string last = steps[steps.Length - 1];
			FieldInfo f = t.GetField(last, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) { f.SetValue(target, Value(value, f.FieldType, root)); return; }
			PropertyInfo p = t.GetProperty(last);
			p.SetValue(target, Value(value, p.PropertyType, root));
		}

		static object Get(object target, string name)
		{
			Type t = target.GetType();
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return f != null ? f.GetValue(target) : t.GetProperty(name).GetValue(target);
		}

		// Object references are strings: "@path" an object of the prefab by its path from the root
		// ("@" is the root), "res:PATH" another resource.
		static object Value(JToken token, Type type, GameObject root)
		{
			if (typeof(Object).IsAssignableFrom(type) && token.Type == JTokenType.String)
			{
				string s = (string)token;
				if (s.StartsWith("res:")) return Load(s.Substring(4), type);
				GameObject go = root;
				foreach (string part in s.Substring(1).Split('/', StringSplitOptions.RemoveEmptyEntries))
					go = go.transform.children.First(ch => ch.name == part).gameObject;
				return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
			}
			return token.ToObject(type);
		}

		static Type FindType(string name)
		{
			foreach (Assembly a in System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Resources).Assembly).Assemblies)
			{
				Type t = a.GetTypes().FirstOrDefault(x => x.FullName == name || x.Name == name && typeof(Component).IsAssignableFrom(x));
				if (t != null) return t;
			}
			throw new ArgumentException("No component type " + name);
		}

		internal static void Reset() { cache.Clear(); }
	}
}
