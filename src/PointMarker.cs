using UnityEngine;
using Lean;

/// <summary>
/// On the editor camera: the markers of the shape being drawn or edited (GB.Rage). Each spline point
/// n has "Point n" with its handles "HandleIn n" and "HandleOut n", all tagged "point";
/// GB.pointMarker holds the Point markers by index. A marker dragged moves its point or handle.
/// </summary>
public class PointMarker : MonoBehaviour
{
	static readonly Color point_color = new Color(1, 1, 1, 1);
	static readonly Color handle_color = new Color(0.3f, 0.7f, 1, 1);
	GameObject dragged;

	void OnEnable()
	{
		LeanTouch.OnFingerDown += OnFingerDown;
		LeanTouch.OnFingerDrag += OnFingerDrag;
		LeanTouch.OnFingerUp += OnFingerUp;
	}

	void OnDisable()
	{
		LeanTouch.OnFingerDown -= OnFingerDown;
		LeanTouch.OnFingerDrag -= OnFingerDrag;
		LeanTouch.OnFingerUp -= OnFingerUp;
	}

	// A finger put down on a marker takes it, a Point before the handles lying on it.
	void OnFingerDown(LeanFinger finger)
	{
		dragged = null;
		if (finger.IsOverGui || Draw_my.AddPoint != 1)
		{
			return;
		}
		foreach (RaycastHit2D hit in Physics2D.GetRayIntersectionAll(Camera.main.ScreenPointToRay(finger.ScreenPosition)))
		{
			if (hit.transform.CompareTag("point") && (dragged == null || hit.transform.name.StartsWith("Point")))
			{
				dragged = hit.transform.gameObject;
			}
		}
		if (dragged != null && dragged.name.StartsWith("Point"))
		{
			SendMessage("SelectPoint", dragged);
		}
	}

	// The taken point or handle follows the finger's point on the drawing plane.
	void OnFingerDrag(LeanFinger finger)
	{
		if (dragged == null)
		{
			return;
		}
		int n = int.Parse(dragged.name.Substring(dragged.name.IndexOf(' ') + 1));
		if (dragged.name.StartsWith("Point"))
		{
			GB.Rage.SetPoint(n, GB.Rage.transform.InverseTransformPoint(Draw_my.mousePos));
		}
		if (dragged.name.StartsWith("HandleIn"))
		{
			GB.Rage.SetInControlPositionWorldSpace(n, Draw_my.mousePos);
		}
		if (dragged.name.StartsWith("HandleOut"))
		{
			GB.Rage.SetOutControlPositionWorldSpace(n, Draw_my.mousePos);
		}
		refreshEdit(dragged.transform);
		SendMessage("update_line_mes");
	}

	void OnFingerUp(LeanFinger finger)
	{
		dragged = null;
	}

	// 1: a new shape, whose first point gets its markers; 2: an opened shape, every point gets them.
	void StartObj(int tip)
	{
		foreach (GameObject old in GameObject.FindGameObjectsWithTag("point"))
		{
			DestroyImmediate(old);
		}
		GB.pointMarker.Clear();
		int n = tip == 1 ? 1 : GB.Rage.GetPointCount();
		for (int i = 0; i < n; i++)
		{
			MakeMarkers(i);
		}
	}

	// The point just added at the end of the shape gets its markers.
	void addPoint(bool end)
	{
		MakeMarkers(GB.Rage.GetPointCount() - 1);
	}

	// Rebuilds the edited shape and puts every marker back on its point and handles.
	void refreshEdit(Transform point)
	{
		GB.Rage.RefreshMesh();
		for (int i = 0; i < GB.pointMarker.Count; i++)
		{
			PlaceMarkers(i);
		}
	}

	// Every point marker back to its unselected colour.
	void clear_point()
	{
		foreach (GameObject marker in GB.pointMarker)
		{
			RageSpline rs = marker.GetComponent<RageSpline>();
			rs.SetFillColor1(point_color);
			rs.RefreshMeshInEditor(true, true, false);
		}
	}

	void MakeMarkers(int n)
	{
		GB.pointMarker.Add(Marker("Point " + n, point_color));
		foreach (string handle in new[] { "HandleIn ", "HandleOut " })
		{
			LineRenderer line = Marker(handle + n, handle_color).AddComponent<LineRenderer>();
			line.positionCount = 2;
		}
		PlaceMarkers(n);
	}

	GameObject Marker(string name, Color col)
	{
		GameObject marker = new GameObject(name);
		marker.tag = "point";
		float size = Draw_my.point_size * Camera.main.transform.localScale.x;
		marker.transform.localScale = new Vector3(size, size, 1);
		RageSpline rs = marker.AddComponent<RageSpline>();
		rs.SetPoint(0, new Vector3(-0.25f, -0.25f, 0));
		rs.SetPoint(1, new Vector3(0.25f, -0.25f, 0));
		rs.AddPoint(2, new Vector3(0.25f, 0.25f, 0));
		rs.AddPoint(3, new Vector3(-0.25f, 0.25f, 0));
		rs.SetFillColor1(col);
		rs.SetPhysics(RageSpline.Physics.Polygon);
		rs.RefreshMeshInEditor(true, true, false);
		return marker;
	}

	void PlaceMarkers(int n)
	{
		Vector3 point = GB.Rage.transform.TransformPoint(GB.Rage.spline.points[n].point);
		GB.pointMarker[n].transform.position = point;
		Place("HandleIn " + n, GB.Rage.GetInControlPositionWorldSpace(n), point);
		Place("HandleOut " + n, GB.Rage.GetOutControlPositionWorldSpace(n), point);
	}

	static void Place(string name, Vector3 handle, Vector3 point)
	{
		GameObject marker = GameObject.Find(name);
		if (marker == null)
		{
			return;
		}
		marker.transform.position = handle;
		LineRenderer line = marker.GetComponent<LineRenderer>();
		line.SetPosition(0, handle);
		line.SetPosition(1, point);
	}
}
