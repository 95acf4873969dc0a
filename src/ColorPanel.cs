using UnityEngine;

/// <summary>
/// On the editor camera: the colour panel's handler of a changed colour. The selection takes the
/// colour of ColorButton, a line as its outline and any other shape as its fill; a light's SFLight
/// and a text's TextMeshPro take it too.
/// </summary>
public class ColorPanel : MonoBehaviour
{
	void ValueChangeColor()
	{
		Color col = GetComponent<Draw_my>().ColorButton.color;
		foreach (RageSpline rs in Draw_my.object_sel)
		{
			if (rs.name == "l" || rs.name == "l_edit")
			{
				rs.SetOutlineColor1(col);
			}
			else
			{
				rs.SetFillColor1(col);
			}
			// A light shines and a text shows the colour too.
			if (rs.name == "s")
			{
				rs.GetComponent<SFLight>().color = col;
			}
			if (rs.name == "t")
			{
				rs.GetComponentInChildren<TMPro.TextMeshPro>().color = col;
			}
			rs.RefreshMeshInEditor(true, true, false);
		}
	}
}
