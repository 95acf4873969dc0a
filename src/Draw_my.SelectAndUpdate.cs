/*
 * Handles taps and drags in a spline level editor: picking the tapped object, selecting and
 * deselecting it, opening it for editing, adding points, sampling colours and editing text.
 * OnFingerTap raycasts under the pointer, lets GetObjectTap choose one hit, then acts based on
 * GB.tool and the AddPoint and CreateObj flags. Those flags, the tap_obj and obj_id double-tap
 * counters, object_sel, count and GB.Rage are state shared with the rest of Draw_my. The update_*
 * methods reshape GB.Rage from start_mousePos to mousePos while a shape is dragged out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public partial class Draw_my : MonoBehaviour
{
	/// <summary>
	/// Puts every selected spline back under a container: Special for objects named "s" or "w",
	/// Objects for other non-player objects, and the scene root for PlayerObj and PlayerBike. It
	/// then resets Centr to unit scale and calls sel_all_objects(false).
	/// </summary>
	private void reset_centr()
	{
		foreach (RageSpline rs in object_sel)
		{
			Renderer ren = rs.GetComponent<Renderer>();
			if (rs.gameObject.name != "PlayerObj" & rs.gameObject.name != "PlayerBike")
			{
				if (rs.gameObject.name== "s" | rs.gameObject.name == "w")
				{
					rs.gameObject.transform.parent = Special.transform;
				}
				else
				{
					rs.gameObject.transform.parent = Objects.transform;
				}
			}
			else if (rs.gameObject.name == "PlayerObj" || rs.gameObject.name == "PlayerBike")
			{
				rs.gameObject.transform.parent = null;
			}
		}
		Centr.transform.localScale = new Vector3(1, 1, 1);
		sel_all_objects(false);
	}

	/// <summary>
	/// Acts only on objects tagged drag, player or Untagged, only while draw_line is set, and only
	/// on a RageSpline whose layer equals the current GB.Depth; other taps are ignored.
	/// </summary>
	void select_object(GameObject hitray, bool one_object)
	{
		if (hitray.tag == "drag" || hitray.tag == "player" || hitray.tag == "Untagged")
		{
			if (draw_line)
			{
				RageSpline rs = hitray.GetComponent<RageSpline>();
				if (rs != null && (int)GB.Depth == rs.layer)
				{
					isSelecting = true;
					// Holding LeftShift skips this block, so the new spline is added to the
					// current selection instead of replacing it.
					if (!Input.GetKey(KeyCode.LeftShift))
					{
						foreach (RageSpline rsel in object_sel)
						{
							if (rsel.gameObject.name != "PlayerObj" & rsel.gameObject.name != "PlayerBike")
							{
								Renderer ren = rsel.GetComponent<Renderer>();
								if (rsel.gameObject.name== "s" | rsel.gameObject.name == "w")
								{
									rsel.gameObject.transform.parent = Special.transform;
								}
								else
								{
									rsel.gameObject.transform.parent = Objects.transform;
								}
							}
							else
							{
								rsel.gameObject.transform.parent = null;
							}
							// DestroyImmediate removes the selection outline now instead of at the
							// end of the frame.
							DestroyImmediate(rsel.gameObject.GetComponent<LineRenderer>());
						}
						Centr.transform.localScale = new Vector3(1, 1, 1);
						object_sel.Clear();
					}
					CancelSelect();
					// The tapped spline is added only after the earlier selection has been cleared
					// or kept, so object_sel holds either the single new spline or the old set
					// plus it.
					object_sel.Add(rs);
					sel_all_objects(one_object);
					// Assumes sel_all_objects has left a LineRenderer on the spline; if none
					// exists, GetComponent returns null and the width assignments throw.
					LineRenderer line_select = rs.gameObject.GetComponent<LineRenderer>();
					line_select.widthMultiplier = 0;
					line_select.startWidth = 0;
					line_select.endWidth = 0;
					update_line(line_select);
				}
			}
		}
	}

	/// <summary>
	/// Chooses one hit from a ray. Point and handle markers and objects named "w" or "s" take
	/// priority; otherwise the nearest z on the current depth wins. Example: with hits A (z 0,
	/// order 5), B (z 0, order 3) and C (z -1, order 1), the first pass picks A and the second pass
	/// replaces it with C. If nothing qualifies, hits[0] is returned, whatever its layer.
	/// </summary>
	private RaycastHit2D GetObjectTap(RaycastHit2D[] hits)
	{
		RaycastHit2D selray = hits[0];
		int max_order = -1999;
		float z_min = 999f;
		foreach (var hit in hits)
		{
			// end_find is a field, so it must be false on entry; once a marker is found, the
			// sorting-order search stops.
			if (!end_find)
			{
				RageSpline rs = hit.collider.GetComponent<RageSpline>();
				if (rs != null)
				{
					Renderer ren = rs.GetComponent<Renderer>();
					if (hit.collider.transform.position.z <= z_min && rs.layer == GB.Depth && ren.sortingOrder > max_order)
					{
						max_order = ren.sortingOrder;
						selray = hit;
						z_min = hit.collider.transform.position.z;
					}
				}
			}
			// A later marker hit still overwrites an earlier one, so the last marker in the array
			// wins.
			if (hit.collider.name.Contains("Point") == true || hit.collider.name.Contains("Handle") == true || hit.collider.name == "w" || hit.collider.name == "s" )
			{
				selray = hit;
				end_find = true;
			}
		}
		// This second pass uses a strict less-than on z, so sorting order only decides between
		// hits that share the lowest z.
		foreach (var hit in hits)
		{
			if (!end_find)
			{
				RageSpline rs = hit.collider.GetComponent<RageSpline>();
				if (rs != null)
				{
					if (hit.collider.transform.position.z < z_min & rs.layer == GB.Depth)
					{
						z_min = hit.collider.transform.position.z;
						selray = hit;
					}
				}
			}
		}
		// Cleared before returning so the next call starts a fresh search.
		end_find = false;
		return selray;
	}

	/// <summary>
	/// Finishes editing an "*_edit" object by calling add_obj with the matching letter, then
	/// returns the editor to drawing mode and hides the draw menu.
	/// </summary>
	public void endObject(GameObject selobject)
	{
		if (selobject.name == "p_edit")
		{
			add_obj("p");
		}
		if (selobject.name == "b_edit")
		{
			add_obj("b");
		}
		if (selobject.name == "c_edit")
		{
			add_obj("c");
		}
		if (selobject.name == "l_edit")
		{
			add_obj("l");
		}
		draw_line = true;
		// In the select tools, leaving edit mode also clears the editing and creating flags, so
		// later taps select instead of adding points.
		if (GB.tool == "select" | GB.tool == "select box")
		{
			AddPoint = 0;
			CreateObj = 0;
		}
		MenuDraw.SetActive(false);
		SendMessage("hide_width");
	}

	/// <summary>
	/// Coroutine pipette that reads the rendered screen and takes the pixel under the pointer as
	/// the new colour.
	/// </summary>
	System.Collections.IEnumerator sshot()
	{
		var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		// ReadPixels has to run after the frame has finished rendering, so the capture waits for
		// end of frame.
		yield return new WaitForEndOfFrame();
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		int x = Mathf.FloorToInt(mousePos.x);
		int y = Mathf.FloorToInt(mousePos.y);
		// Input.mousePosition and ReadPixels both use a bottom-left origin, so the pointer
		// coordinates index the texture directly.
		Color col = tex.GetPixel((int)Input.mousePosition.x, (int)Input.mousePosition.y);
		ColorButton.color = col;
		SendMessage("LoadChangeColor");
		// The temporary full-screen texture is destroyed after each sample so repeated picks do
		// not keep textures alive.
		Destroy(tex);
	}
	
	/// <summary>
	/// Pipette from an object. The fill colour is the default, line objects use the outline colour,
	/// and "s" objects use their SFLight colour; later checks override earlier ones.
	/// </summary>
	private void sshot_obj(RageSpline rs)
	{
		ColorButton.color = rs.GetFillColor1();
		if (rs.name == "l" || rs.name == "l_edit")
		{
			ColorButton.color = rs.GetOutlineColor1();
		}
		if (rs.name == "s")
		{
			ColorButton.color = rs.GetComponent<SFLight>().color;
		}
	    SendMessage("LoadChangeColor");
	    SendMessage("ValueChangeColor");
	}

	/// <summary>
	/// Opens the on-screen keyboard for a text object. It keeps the object in textEditSel for
	/// enter_edit_text and preloads the keyboard with its current text.
	/// </summary>
	public void edit_text(GameObject textEdit)
	{
		print("textEdit");
		textEditSel = textEdit;
        KeyboardText.text = textEdit.GetComponentInChildren<TMPro.TextMeshPro>().text;
		GetComponent<RapidBlurEffect>().enabled = true;
		KeyboardTextGroup.SetActive(true);
	}

	void cancel_menu_fon()
	{
		SettingMenuFon.SetActive(true);
	}

	void enter_menu_closed()
	{
		KeyboardTextGroup.SetActive(false);
		GetComponent<RapidBlurEffect>().enabled = false;
	}
	/// <summary>
	/// Needs edit_text to have run first, since it writes the keyboard text back into textEditSel
	/// and then refreshes that object's physics for the new content.
	/// </summary>
	public void enter_edit_text()
	{
        textEditSel.GetComponentInChildren<TMPro.TextMeshPro>().text = KeyboardText.text;
	    textEditSel.GetComponent<RageSpline>().RefreshPhysics();
		AddPoint = 0;
		// The keyboard and blur are hidden after a 0.2 second delay; the settings background is
		// restored the same way if the settings menu is open.
		Invoke("enter_menu_closed", 0.2f);
		if (SettingMenu.activeSelf)
		{
			Invoke("cancel_menu_fon", 0.2f);
		}
	}
	/// <summary>
	/// Cancels the edit without touching the text and closes the keyboard at once; only the
	/// settings background is restored on a delay.
	/// </summary>
	public void closed_edit_text()
	{
		AddPoint = 0;
		KeyboardTextGroup.SetActive(false);
		GetComponent<RapidBlurEffect>().enabled = false;
		if (SettingMenu.activeSelf)
		{
			Invoke("cancel_menu_fon", 0.2f);
		}
	}

	/// <summary>
	/// Main tap handler. The blocks below run in order on the same hit, so one tap can trigger more
	/// than one of them.
	/// </summary>
	public void OnFingerTap(Lean.LeanFinger finger)
	{
		bool cz = true;
		// ScreenPointToRay ignores the z component, so the ray starts at the camera.
		var ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100f));
		var hit = Physics2D.GetRayIntersection(ray);
		var hits = Physics2D.GetRayIntersectionAll(ray, Mathf.Infinity);
		// When anything is hit, GetObjectTap's choice replaces the first-hit result from
		// GetRayIntersection.
		if ( hits !=null && hits.Length>0 )
		{
			hit = GetObjectTap(hits);
		}

		// The pipette tool samples the tapped spline's colour; fingersCount == 0 is checked by
		// this block and the next.
		if ( hit.collider != null && !finger.IsOverGui && fingersCount == 0 && GB.tool == "pipet")
		{
			sshot_obj(hit.collider.GetComponent<RageSpline>());
		}

		if (hit.collider != null && !finger.IsOverGui && fingersCount == 0)
		{

			if (GB.tool == "select box" || GB.tool == "select" || GB.tool == "polygon" || GB.tool == "box" || GB.tool == "line")
			{
				// Tapping an object that is being edited counts taps; each tap schedules reset_tap
				// 0.3 s later, and a count of 2 on an unlocked object ends the edit.
				if (hit.collider.name == "p_edit" || hit.collider.name == "b_edit" || hit.collider.name == "c_edit" ||
				    hit.collider.name == "l_edit")
				{
					tap_obj++;
					Invoke("reset_tap", 0.3f);
					RageSpline rs = hit.collider.GetComponent<RageSpline>();
					if (!finger.IsOverGui && tap_obj == 2 && rs.locked == 0)
					{
						endObject(hit.collider.gameObject);
					}
				}
				else if (AddPoint == 0)
				{
					// Only these object names can be selected; with AddPoint at 1, taps fall
					// through to the point-adding blocks below.
					if (hit.collider.name == "PlayerObj" || hit.collider.name == "PlayerBike" || hit.collider.name == "p" ||
					    hit.collider.name == "b" || hit.collider.name == "t" || hit.collider.name == "l" ||
					    hit.collider.name == "c" || hit.collider.name == "s" || hit.collider.name == "w")
					{
						if (GB.tool == "select" | GB.tool == "select box")
						{
							RageSpline rs = hit.collider.GetComponent<RageSpline>();
							draw_line = true;
							select_object(hit.collider.gameObject, false);
							// The first tap stores the collider's instance id, and only taps on
							// that same collider raise tap_obj. A tap on another object sets
							// obj_id to 0, so it cannot finish a double tap.
							if (tap_obj == 0)
							{
								obj_id = hit.collider.GetInstanceID();
							}
							if (obj_id == hit.collider.GetInstanceID())
							{
								tap_obj++;
							}
							else
							{
								obj_id = 0;
							}
							Invoke("reset_tap", 0.3f);
							// A double tap on the same object, other than "s", either opens it for
							// editing or, if it is on another layer, locked or grouped, jumps to
							// its layer.
							if (!finger.IsOverGui && tap_obj == 2 && obj_id == hit.collider.GetInstanceID() && hit.collider.name != "s")
							{
								// For PlayerObj, PlayerBike and "w" no edit call matches below,
								// but AddPoint is still set to 1.
								if (GB.Depth == rs.layer && rs.locked == 0 && rs.group == 0)
								{
									obj_id = 0;
									boxColliderObj = hit.collider.gameObject;
									AddPoint = 1;
									if (hit.collider.name == "p")
									{
										edit_obj("p_edit");
									}
									if (hit.collider.name == "b")
									{
										edit_obj("b_edit");
									}
									if (hit.collider.name == "c")
									{
										edit_obj("c_edit");
									}
									if (hit.collider.name == "l")
									{
										edit_obj("l_edit");
									}
									if (hit.collider.name == "t")
									{
										edit_text(boxColliderObj);
									}
								}
								else
								{
								    // Switches the editor to the object's layer. For example, an
								    // object on layer 3 tapped twice while depth is 1 sets
								    // GB.Depth, the DEPTH slider and its label to 3.
								    rs = hit.collider.GetComponent<RageSpline>();
									GB.Depth = rs.layer;
									text_DEPTH = DEPTH.transform.GetComponentsInChildren<UnityEngine.UI.Text>(true);
									text_DEPTH[0].text = GB.Depth.ToString("#0");
									DEPTH.value = GB.Depth;
									// Centres the camera on the object in x and y, then sets its
									// local z to the new depth.
									MainCamera.transform.position = new Vector3(hit.collider.gameObject.transform.position.x, hit.collider.gameObject.transform.position.y, MainCamera.transform.position.z);
									MainCamera.transform.localPosition = new Vector3(MainCamera.transform.localPosition.x, MainCamera.transform.localPosition.y, GB.Depth);
								}
							}
							// A single tap on an object on another layer drops the current
							// selection.
							if (!finger.IsOverGui && tap_obj == 1 && obj_id == hit.collider.GetInstanceID() && GB.Depth != rs.layer)
							{
								isSelecting = false;
								cancel_select_object(true);
							}
						}
					}
				}
			}
		}

		if (!finger.IsOverGui)
		{
			// Adds a point to the spline being edited when the tap lands on an "edit" object and
			// LeftShift is held, or when the add point tool is active.
			if ((GB.tool == "polygon" || GB.tool == "select" || GB.tool == "add point") && AddPoint == 1 && CreateObj == 0 && hit.collider!=null && hit.collider.name.Contains("edit"))
			{
				if (Input.GetKey(KeyCode.LeftShift) || GB.tool == "add point")
				{
					Vector3 plane_point = new Vector3(0, 0, 0);
					Plane plane = new Plane(new Vector3(0, 0, 1), Vector3.zero);
					Ray mouse_ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					float rayd = 0;
					// Projects the pointer onto the z = 0 plane; if the ray is parallel to the
					// plane, the origin is used.
					if (plane.Raycast(mouse_ray, out rayd))
					{
						plane_point = mouse_ray.GetPoint(rayd);
					}
					// The tap point is converted into GB.Rage's local space before the nearest
					// spline position is searched.
					Vector3 local_point = GB.Rage.transform.InverseTransformPoint(plane_point);
					local_point.z = GB.Rage.transform.position.z;

					float spline_pos = GB.Rage.GetNearestSplinePosition(local_point, 1000);

					GB.Rage.AddPoint(spline_pos);
					GB.Rage.RefreshMesh();
					update_line_mes();
					// Removes every object tagged "point" and sends StartObj with 2, so the
					// markers are rebuilt for the new point count.
					GameObject[] gameObjectsRemove = GameObject.FindGameObjectsWithTag("point");
					foreach (GameObject go in gameObjectsRemove)
					{
						Destroy(go);
					}
					SendMessage("StartObj", 2);
				}
			}
		}
		if (!finger.IsOverGui)
		{
			// While a shape is being created, each tap not on a point or handle marker adds the
			// next vertex.
			if ((GB.tool == "polygon" || GB.tool == "line" || GB.tool == "select") && AddPoint == 1 && CreateObj == 1)
			{
				int count_od = 1;
				if (hit.collider != null)
				{
					if (hit.collider.name.Contains("Point") == true || hit.collider.name.Contains("Handle") == true)
					{
						count_od = 0;
					}
				}
				if (count_od == 1)
				{
					draw_line = true;
					if (GB.tool == "line")
					{
						beganLine();
					}
					else
					{
						CreatePolygon();
					}
					// Relies on objects named "HandleIn N", "HandleOut N" and "Point N" existing
					// for the current count; Find returns null otherwise and these lines throw.
					GameObject.Find("HandleIn " + count).GetComponent<RageSpline>().Visible=false;
					GameObject.Find("HandleOut " + count).GetComponent<RageSpline>().Visible = false;
					GameObject.Find("HandleIn " + count).GetComponent<PolygonCollider2D>().enabled = false;
					GameObject.Find("HandleOut " + count).GetComponent<PolygonCollider2D>().enabled = false;
					GameObject.Find("Point " + count).GetComponent<RageSpline>().VertexDensity = 1;
					GameObject.Find("Point " + count).GetComponent<RageSpline>().RefreshMesh();
					Draw = 0;
					// count advances only after the current point's handles are hidden, so the
					// next tap works on a new index.
					count++;
				}
			}
		}
        if (!finger.IsOverGui && hit.collider == null)
        {
            // A tap on empty space in the select tools clears the selection, unless editing; cz is
            // always true, so this requires upMenu to be true.
            if ((GB.tool == "select box" || GB.tool == "select") && AddPoint == 0 && upMenu == cz)
            {
                isSelecting = false;
                cancel_select_object(true);
            }
        }
    }

	/// <summary>
	/// Drag update while drawing a polygon: moves the out-control of point count to the pointer and
	/// scales its marker with the main camera's x scale.
	/// </summary>
	public void update_polygon()
	{
		if (count == 0)
		{
			GB.Rage.SetOutControlPositionWorldSpace(0, new Vector3(mousePos.x, mousePos.y, pos_z));
			GameObject.Find("Point " + count).transform.localScale = new Vector3(point_size * MainCamera.transform.localScale.x, point_size * MainCamera.transform.localScale.x, 1f);
		}
		if (count == 1)
		{
			GB.Rage.SetOutControlPositionWorldSpace(1, new Vector3(mousePos.x, mousePos.y, GB.Rage.gameObject.transform.position.z));
			GameObject.Find("Point " + count).transform.localScale = new Vector3(point_size * MainCamera.transform.localScale.x, point_size * MainCamera.transform.localScale.x, 1f);
			// Once the second point exists, the outline is drawn through points 0, 1 and 1 again,
			// and its width is scaled with the camera.
			LineRenderer line_select = GB.Rage.gameObject.GetComponent<LineRenderer>();
			line_select.SetPosition(0, GB.Rage.spline.points[0].point);
			line_select.SetPosition(1, GB.Rage.spline.points[1].point);
			line_select.SetPosition(2, GB.Rage.spline.points[1].point);
			line_select.widthMultiplier = line_size * MainCamera.transform.localScale.x;
			line_select.startWidth = line_size * MainCamera.transform.localScale.x;
			line_select.endWidth = line_size * MainCamera.transform.localScale.x;
			// Gives the polygon a physics material with friction 1 and no bounce.
			PhysicsMaterial2D material = new PhysicsMaterial2D();
			material.name = "m";
			material.friction = 1f;
			material.bounciness = 0f;
			PolygonCollider2D polyGon2D = GB.Rage.GetComponent<PolygonCollider2D>();
			polyGon2D.sharedMaterial = material;
		}
		if (count > 1)
		{
			GB.Rage.SetOutControlPositionWorldSpace(count, new Vector3(mousePos.x, mousePos.y, GB.Rage.gameObject.transform.position.z));
			GameObject.Find("Point " + count).transform.localScale = new Vector3(point_size * MainCamera.transform.localScale.x, point_size * MainCamera.transform.localScale.x, 1f);
		}
		// Sets the density to 5, then sends refreshEdit with the current point marker's transform.
		GB.Rage.VertexDensity = 5;
		SendMessage("refreshEdit", GameObject.Find("Point " + count).transform);
	}

	public void update_box()
	{
		// Skips the update while either axis equals the drag start, so the box never collapses to
		// zero width or height.
		if (mousePos.x != start_mousePos.x && mousePos.y != start_mousePos.y)
		{
			// Corners go clockwise from the drag start; for a start of (0,0) and a pointer at
			// (4,2) they are (0,0), (4,0), (4,2) and (0,2).
			GB.Rage.SetPoint(0, new Vector3(start_mousePos.x, start_mousePos.y, pos_z));
			GB.Rage.SetPoint(1, new Vector3(mousePos.x, start_mousePos.y, pos_z));
			GB.Rage.SetPoint(2, new Vector3(mousePos.x, mousePos.y, pos_z));
			GB.Rage.SetPoint(3, new Vector3(start_mousePos.x, mousePos.y, pos_z));
			GB.Rage.RefreshMeshInEditor(true, true, false);
			select_object(boxColliderObj, false);
		}
	}

	/// <summary>
	/// Same rectangle as update_box, used for the selection box, plus an outline redraw sized to
	/// the camera scale.
	/// </summary>
	public void update_boxSel()
	{
		if (mousePos.x != start_mousePos.x && mousePos.y != start_mousePos.y)
		{
			GB.Rage.SetPoint(0, new Vector3(start_mousePos.x, start_mousePos.y, pos_z));
			GB.Rage.SetPoint(1, new Vector3(mousePos.x, start_mousePos.y, pos_z));
			GB.Rage.SetPoint(2, new Vector3(mousePos.x, mousePos.y, pos_z));
			GB.Rage.SetPoint(3, new Vector3(start_mousePos.x, mousePos.y, pos_z));
			GB.Rage.RefreshMeshInEditor(true, true, false);
			LineRenderer line_select = GB.Rage.gameObject.GetComponent<LineRenderer>();
			update_line(line_select);
			line_select.widthMultiplier = line_size * MainCamera.transform.localScale.x;
			line_select.startWidth = line_size * MainCamera.transform.localScale.x;
			line_select.endWidth = line_size * MainCamera.transform.localScale.x;
		}
	}

	/// <summary>
	/// Draws an ellipse through the midpoints of the dragged rectangle's edges. The in-handles sit
	/// 0.275 of the span from each point, which is 0.55 of the half-span, close to the usual cubic
	/// Bézier circle constant.
	/// </summary>
	public void update_circle()
	{
		if (mousePos.x != start_mousePos.x && mousePos.y != start_mousePos.y)
		{
			float scale_x = (mousePos.x - start_mousePos.x) * 0.5f;
			float scale_y = (mousePos.y - start_mousePos.y) * 0.5f;
			// Example: with start (0,0) and pointer (4,2), scale_x is 2, scale_y is 1, handle_x is
			// 1.1 and handle_y is 0.55, giving point 0 at (2,0) with its in-handle at (0.9,0).
			float handle_x = (mousePos.x - start_mousePos.x) * 0.275f;
			float handle_y = (mousePos.y - start_mousePos.y) * 0.275f;
			GB.Rage.SetPoint(0, new Vector3(mousePos.x - scale_x, start_mousePos.y, pos_z));
			GB.Rage.SetInControlPositionWorldSpace(0, new Vector3(mousePos.x - scale_x - handle_x, start_mousePos.y, GB.Rage.gameObject.transform.position.z));
			GB.Rage.SetPoint(1, new Vector3(mousePos.x, mousePos.y - scale_y, pos_z));
			GB.Rage.SetInControlPositionWorldSpace(1, new Vector3(mousePos.x, mousePos.y - scale_y - handle_y, GB.Rage.gameObject.transform.position.z));
			GB.Rage.SetPoint(2, new Vector3(mousePos.x - scale_x, mousePos.y, pos_z));
			GB.Rage.SetInControlPositionWorldSpace(2, new Vector3(mousePos.x - scale_x + handle_x, mousePos.y, GB.Rage.gameObject.transform.position.z));
			GB.Rage.SetPoint(3, new Vector3(start_mousePos.x, mousePos.y - scale_y, pos_z));
			GB.Rage.SetInControlPositionWorldSpace(3, new Vector3(start_mousePos.x, mousePos.y - scale_y + handle_y, GB.Rage.gameObject.transform.position.z));
			GB.Rage.VertexDensity = 5;
			GB.Rage.RefreshMeshInEditor(true, true, false);
			select_object(boxColliderObj, false);
		}
	}
	
	/// <summary>
	/// Lights, text and switches are placed as a whole, so only the object's position follows the
	/// pointer at pos_z.
	/// </summary>
	public void update_light()
	{
		GB.Rage.transform.position = new Vector3(mousePos.x, mousePos.y, pos_z);
	}
	public void update_text()
	{
		GB.Rage.transform.position = new Vector3(mousePos.x, mousePos.y, pos_z);
	}

	public void update_switch()
	{
		GB.Rage.transform.position = new Vector3(mousePos.x, mousePos.y, pos_z);
	}
	
	/// <summary>
	/// Line-tool counterpart of update_polygon: the physics material is assigned at the first point
	/// and the density is left as it is.
	/// </summary>
	public void update_line_add()
	{
		if (count == 0)
		{
			GB.Rage.SetOutControlPositionWorldSpace(0, new Vector3(mousePos.x, mousePos.y, pos_z));
			GameObject.Find("Point " + count).transform.localScale = new Vector3(point_size * MainCamera.transform.localScale.x, point_size * MainCamera.transform.localScale.x, 1f);
			PhysicsMaterial2D material = new PhysicsMaterial2D();
			material.name = "m";
			material.friction = 1f;
			material.bounciness = 0f;
			PolygonCollider2D polyGon2D = GB.Rage.GetComponent<PolygonCollider2D>();
			polyGon2D.sharedMaterial = material;
		}
		if (count == 1)
		{
			GB.Rage.SetOutControlPositionWorldSpace(1, new Vector3(mousePos.x, mousePos.y, GB.Rage.gameObject.transform.position.z));
			GameObject.Find("Point " + count).transform.localScale = new Vector3(point_size * MainCamera.transform.localScale.x, point_size * MainCamera.transform.localScale.x, 1f);
			LineRenderer line_select = GB.Rage.gameObject.GetComponent<LineRenderer>();
			line_select.SetPosition(0, GB.Rage.spline.points[0].point);
			line_select.SetPosition(1, GB.Rage.spline.points[1].point);
			line_select.SetPosition(2, GB.Rage.spline.points[1].point);
			line_select.widthMultiplier = line_size * MainCamera.transform.localScale.x;
			line_select.startWidth = line_size * MainCamera.transform.localScale.x;
			line_select.endWidth = line_size * MainCamera.transform.localScale.x;
		}
		if (count > 1)
		{
			GB.Rage.SetOutControlPositionWorldSpace(count, new Vector3(mousePos.x, mousePos.y, GB.Rage.gameObject.transform.position.z));
			GameObject.Find("Point " + count).transform.localScale = new Vector3(point_size * MainCamera.transform.localScale.x, point_size * MainCamera.transform.localScale.x, 1f);
		}
		SendMessage("refreshEdit", GameObject.Find("Point " + count).transform);
	}

	/// <summary>
	/// A val of 0 mounts the selected player on the bike, 1 dismounts, and 2 only refreshes
	/// physics; every path refreshes both player objects.
	/// </summary>
	public void bike_connect(int val)
	{
		int id = val;
		if (id == 0)
		{
			// Mounting activates the bike at PlayerObj's position and moves the selected player's
			// capsule-collider object under it.
			if (PlayerBike.activeSelf == false)
			{
				PlayerBike.SetActive(true);
				PlayerBike.transform.position = PlayerObj.transform.position;
				if (Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].GetComponentInChildren<CapsuleCollider2D>().gameObject)
				{
					Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].GetComponentInChildren<CapsuleCollider2D>().gameObject.transform.parent = PlayerBike.transform;
					id = 3;
				}
			}
		    PlayerObj.GetComponent<RageSpline>().RefreshPhysics();
            PlayerBike.GetComponent<RageSpline>().RefreshPhysics();
		}

        // Dismounting moves the bike to the player, returns the bike's capsule-collider child to
        // the selected player, then deactivates the bike.
        if (id == 1)
        {
            if (PlayerBike.activeSelf == true)
            {
                PlayerBike.transform.position = PlayerObj.transform.position;
                PlayerBike.GetComponentInChildren<CapsuleCollider2D>().gameObject.transform.parent = Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].transform;
                PlayerBike.SetActive(false);
            }
            id = 3;
            PlayerObj.GetComponent<RageSpline>().RefreshPhysics();
            PlayerBike.GetComponent<RageSpline>().RefreshPhysics();
        }

        // Refreshes both objects' physics without changing the mount state.
        if (id == 2)
        {
            PlayerObj.GetComponent<RageSpline>().RefreshPhysics();
            PlayerBike.GetComponent<RageSpline>().RefreshPhysics();
            id = 3;
        }
    }
}
