using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the editor camera: links the one selected switch to the other selected shapes. The first
/// becomes o1, the shape the player touches, and the second o2, the target; 0 means no link.
/// </summary>
public class SwitchJoint : MonoBehaviour
{
	void ValueChangeJoint(Button button)
	{
		RageSpline sw = Draw_my.object_sel.Find(o => o.name == "w");
		List<RageSpline> linked = Draw_my.object_sel.FindAll(o => o.name != "w" && o.id > 0);
		foreach (int old in new[] { sw.o1, sw.o2 })
		{
			if (old != 0 && Draw_my.all_object.ContainsKey(old))
			{
				Draw_my.all_object[old].SwSpine.Remove(sw);
			}
		}
		sw.o1 = linked.Count > 0 ? linked[0].id : 0;
		sw.o2 = linked.Count > 1 ? linked[1].id : 0;
		// As editorF.CreateSwitch draws it: o1, the switch, o2; with one link, the switch to that shape.
		LineRenderer line = sw.transform.GetChild(0).GetComponent<LineRenderer>();
		Color col = sw.GetFillColor1();
		line.startColor = col;
		line.endColor = col;
		if (sw.o2 != 0)
		{
			line.SetPosition(0, linked[0].transform.position);
			line.SetPosition(1, sw.transform.position);
			line.SetPosition(2, linked[1].transform.position);
		}
		else if (sw.o1 != 0)
		{
			line.SetPosition(0, sw.transform.position);
			line.SetPosition(1, linked[0].transform.position);
			line.SetPosition(2, linked[0].transform.position);
		}
		foreach (RageSpline shape in linked.GetRange(0, Mathf.Min(2, linked.Count)))
		{
			shape.SwSpine.Add(sw);
		}
	}
}
