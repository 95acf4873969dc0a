/*
 * Prints a text tree of the scene through Console: every root from Host.Roots, or only the first
 * object with the given name found anywhere below them, inactive objects included. Write goes
 * depth first, indenting two spaces a level, and puts each component except the Transform on its
 * own line. Fields chooses what follows each component's type name, and Show turns each value into
 * a short string.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Prints the hierarchy with names, positions and the scripts' public fields.
/// </summary>
public static class Dump
{
	public static void Print(string name)
	{
		if (name != null)
		{
			// A name that is not found prints one line and no tree; when names repeat, the first
			// in root order and depth-first order wins.
			GameObject go = Host.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).FirstOrDefault(t => t.name == name)?.gameObject;
			if (go == null) Console.WriteLine("no object " + name);
			else Write(go.transform, 0);
			return;
		}
		foreach (GameObject root in Host.Roots()) Write(root.transform, 0);
	}

	static void Write(Transform t, int depth)
	{
		string pad = new string(' ', depth * 2);
		Vector3 p = t.position;
		Console.WriteLine(pad + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + " [" + t.tag + "] (" + p.x + ", " + p.y + ", " + p.z + ")");
		foreach (Component c in t.GetComponents<Component>())
		{
			if (c is Transform) continue;
			Console.WriteLine(pad + "  - " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : "") + Fields(c));
		}
		foreach (Transform ch in t) Write(ch, depth + 1);
	}

	static string Fields(Component c)
	{
		if (c is UnityEngine.UI.Text text) return " text=\"" + text.text + "\"";
		if (c is UnityEngine.UI.Image image) return " sprite=" + Show(image.sprite);
		if (c is UnityEngine.UI.InputField field) return " text=\"" + field.text + "\"";
		if (c is SpriteRenderer sprite) return " sprite=" + Show(sprite.sprite) + " order=" + sprite.sortingOrder;
		if (c is CanvasGroup group) return " alpha=" + group.alpha;
		bool engine = c.GetType().Assembly == typeof(Component).Assembly;
		// Engine components other than the UI and sprite types above print nothing after their
		// type name.
		if (engine && !(c is MonoBehaviour)) return "";
		// A store asset's script shows only what differs from a new one.
		object fresh = engine ? Activator.CreateInstance(c.GetType()) : null;
		// Static fields are listed too. When there is a fresh instance, a field is kept only if
		// its shown string differs, so two collections with the same count compare as equal.
		var fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)
			.Where(f => fresh == null || Show(f.GetValue(c)) != Show(f.GetValue(fresh)))
			.Select(f => f.Name + "=" + Show(f.GetValue(c)));
		return " " + string.Join(" ", fields);
	}

	static string Show(object v)
	{
		if (v == null || v is UnityEngine.Object o && !o) return "null";
		if (v is string s) return "\"" + s + "\"";
		if (v is UnityEngine.Object u) return u.name;
		if (v is ICollection col) return "[" + col.Count + "]";
		return v.ToString();
	}
}
