using UnityEngine;
using Lean;

/// <summary>
/// On Centr: moves the selection, which sel_all_objects parents to Centr, with the finger.
/// </summary>
public class Drag : MonoBehaviour
{
	// True while a finger drags the selection; the lasso and the box select wait meanwhile.
	public static bool dragging;
	// Cleared by sel_all_objects when the selection's centre is where Centr already stands.
	public static bool reset;
	Vector3 offset;

	void OnEnable()
	{
		LeanTouch.OnFingerDown += OnFingerDown;
		LeanTouch.OnFingerUp += OnFingerUp;
		LeanTouch.OnFingerDrag += OnFingerDrag;
	}

	void OnDisable()
	{
		LeanTouch.OnFingerDown -= OnFingerDown;
		LeanTouch.OnFingerUp -= OnFingerUp;
		LeanTouch.OnFingerDrag -= OnFingerDrag;
	}

	// A first finger put down on an unlocked selected object, with a select tool, grabs the selection.
	void OnFingerDown(LeanFinger finger)
	{
		if (finger.IsOverGui || finger.Index > 0 || Draw_my.AddPoint != 0 || (GB.tool != "select" && GB.tool != "select box"))
		{
			return;
		}
		Ray ray = Camera.main.ScreenPointToRay(finger.ScreenPosition);
		foreach (RaycastHit2D hit in Physics2D.GetRayIntersectionAll(ray))
		{
			if (hit.transform.parent == transform && hit.transform.GetComponent<RageSpline>().locked == 0)
			{
				dragging = true;
				offset = transform.position - Draw_my.mousePos;
			}
		}
	}

	// Centr keeps its offset from the finger's point on the drawing plane, snapped to the grid.
	void OnFingerDrag(LeanFinger finger)
	{
		if (dragging)
		{
			transform.position = new Vector3(Draw_my.mousePos.x + offset.x, Draw_my.mousePos.y + offset.y, transform.position.z);
		}
	}

	void OnFingerUp(LeanFinger finger)
	{
		dragging = false;
	}
}
