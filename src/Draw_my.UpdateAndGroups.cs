/*
 * Handles the level editor's per-frame input and keeps the data behind selected splines in step.
 * Update turns the mouse position into a point on the plane at the current depth, snapped to the
 * grid or rounded to three decimals. It sends keys and the mouse wheel to editor actions, but only
 * when the menu and keyboard overlays they depend on are closed, and it rescales point markers and
 * line widths to match the camera scale. The other methods keep all_object, all_group and
 * object_sel in step by spline id: grouping, ungrouping, parenting, deleting, pasting and
 * reloading objects. all_group maps a positive group number to the ids of its members, and group 0
 * means an object is not in any group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System;

public partial class Draw_my : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // The stroke swatch copies the fill swatch's color every frame, so the two never differ
        // for longer than one frame.
        ColorButtonStroke.color = ColorButton.color;

        // Line scale follows the camera scale and is capped at 0.1. A camera scale of 0.1 gives
        // 0.07, and a scale of 1 gives 0.7, which is clamped to 0.1.
        GB.line_scale = 0.7f * MainCamera.transform.localScale.x;
        if (GB.line_scale > 0.1f) { GB.line_scale = 0.1f; }

        // EditPoint is reset to AddPoint every frame. So grouping, ungrouping, parenting and
        // removing, which all need EditPoint == 0, do nothing while points are being added.
        EditPoint = AddPoint;
        // The drawing plane sits at half the depth. Depths of -1 and 1 are moved to ±0.001 instead
        // of ±0.5, so those layers lie just off z = 0.
        pos_z = GB.Depth / 2;
        if (GB.Depth == -1) { pos_z = -0.001f; }
        if (GB.Depth == 1) { pos_z = 0.001f; }



        // The plane's normal points along z through pos_z, so the mouse ray meets it at the world
        // point on the current depth layer.
        Plane plane = new Plane(new Vector3(0, 0, 1), new Vector3(0, 0, pos_z));
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        float distance = 0; // this is the distance from the ray's origin to the intersection point
        // If the ray misses the plane, mousePos and mousePos_no_grid keep their values from the
        // last frame.
        if (plane.Raycast(ray, out distance))
        {
            mousePos = ray.GetPoint(distance);
            // mousePos_no_grid keeps the exact hit point, while mousePos is snapped or rounded
            // below.
            mousePos_no_grid = ray.GetPoint(distance);
            float x_renge = mousePos.x;
            float y_renge = mousePos.y;

            if (GB.Grid_on)
            {
                // Snaps to the nearest multiple of Grid. With Grid 0.5 and x 1.3, 1.3 / 0.5 = 2.6,
                // which rounds to 3, giving 1.5.
                x_renge = GB.Grid * Mathf.Round(x_renge / GB.Grid);
                y_renge = GB.Grid * Mathf.Round(y_renge / GB.Grid);

                mousePos.x = x_renge;
                mousePos.y = y_renge;
            }
            else
            {
                // Without the grid, each value is rounded to three decimals by formatting it with
                // "F3" and parsing it back, for example 1.23456 becomes "1.235" and then 1.235.
                x_renge = float.Parse(string.Format("{0:F3}", x_renge));
                y_renge = float.Parse(string.Format("{0:F3}", y_renge));

                mousePos.x = x_renge;
                mousePos.y = y_renge;
            }
        }


        // Cancel closes the settings panel and opens the pause menu together with its background.
        if (Input.GetButtonDown("Cancel"))
        {
            setting_close();
            PauseMenu.SetActive(true);
            PauseMenuFon.SetActive(true);

        }

        // Space runs the level only when the pause menu and both on-screen keyboards are hidden.
        if (Input.GetKeyDown(KeyCode.Space) & !PauseMenu.activeSelf & !KeyboardGroup.activeSelf & !KeyboardTextGroup.activeSelf)
        {
            playGame();
        }

        // The pause menu is driven by the keyboard only while it is open and neither on-screen
        // keyboard is showing.
        if (!KeyboardGroup.activeSelf & !KeyboardTextGroup.activeSelf & PauseMenu.activeSelf == true)
        {
            if (Input.GetButtonDown("up"))
            {
                // select_pause_menu runs from 0 to 5, one value per pause button. Up stops at 0
                // and down stops at 5.
                if (select_pause_menu > 0)
                {
                    // The old button goes back to normal size before the index moves, then the new
                    // one is enlarged, so only one button is highlighted at a time.
                    norm_button(PauseButtons[select_pause_menu]);
                    select_pause_menu--;
                    scale_button(PauseButtons[select_pause_menu], true);
                    // A sound_off value of 0 means sound is on, so the swipe sound plays only
                    // then.
                    if (GB.sound_off == 0)
                    {
                        source.PlayOneShot(swype_audio, 0.5F);
                    }
                }
            }

            if (Input.GetButtonDown("down"))
            {
                if (select_pause_menu < 5)
                {
                    norm_button(PauseButtons[select_pause_menu]);
                    select_pause_menu++;
                    scale_button(PauseButtons[select_pause_menu], true);
                    if (GB.sound_off == 0)
                    {
                        source.PlayOneShot(swype_audio, 0.5F);
                    }
                }
            }

            // Submit runs the action of the highlighted entry: 0 resume, 1 upload, 2 rename, 3
            // duplicate, 4 delete, 5 exit.
            if (Input.GetButtonDown("Submit"))
            {
                if (select_pause_menu == 0)
                {
                    resume_level();
                }

                if (select_pause_menu == 1)
                {
                    upload_level();
                }

                if (select_pause_menu == 2)
                {
                    rename_level();
                }

                if (select_pause_menu == 3)
                {
                    duplicate_level();
                }

                if (select_pause_menu == 4)
                {
                    delete_level();
                }

                if (select_pause_menu == 5)
                {
                    exit_level();
                }


            }
        }

        // Editor shortcuts work only when no keyboard, settings panel or pause menu is open, so
        // typing into a text field never triggers them.
        if (!KeyboardGroup.activeSelf & !KeyboardTextGroup.activeSelf & !SettingMenu.activeSelf & !PauseMenu.activeSelf)
        {
            if (Input.GetKeyDown(KeyCode.Space) & MenuPhoto.activeSelf == true & !PauseMenu.activeSelf)
            {
                MakePhoto();
            }

            if (Input.GetKeyDown(KeyCode.K) & !PauseMenu.activeSelf)
            {
                new_object();
            }

            // A plain M loads an object. When Ctrl is held, M is handled by the Ctrl+M paste
            // further down instead.
            if (Input.GetKeyDown(KeyCode.M) & !PauseMenu.activeSelf & !Input.GetKey(KeyCode.LeftControl) & !Input.GetKey(KeyCode.RightControl))
            {
                load_objectF();
            }

            if (Input.GetKeyDown(KeyCode.O) & !PauseMenu.activeSelf)
            {
                // SendMessage calls ShowMenuObjects on every component attached to this
                // GameObject.
                SendMessage("ShowMenuObjects", true);
            }

            if (Input.GetKeyDown(KeyCode.P))
            {
                MakePhoto();
            }

            //select box
            if (Input.GetKeyDown(KeyCode.B))
            {
                // B switches to box selection and shows the tool name on the label.
                GB.tool = "select box";
                text_tool.text = GB.tool;
            }

            if (Input.GetKeyDown(KeyCode.U))
            {
                UnGroupObjects();
            }

            if (Input.GetKeyDown(KeyCode.G))
            {
                GroupObjects();
            }

            if (Input.GetKeyDown(KeyCode.F))
            {
                ParentObjects();
            }

            if (Input.GetKeyDown(KeyCode.L))
            {
                lock_object();
            }

            if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete))
            {
                remove_obj();
            }

            // Return completes a polygon only when the polygon tool is active.
            if (Input.GetKeyDown(KeyCode.Return) & GB.tool == "polygon")
            {
                add_polygon();
            }

            // The sign of the wheel sets the zoom direction. The world point under the cursor is
            // passed in as the zoom anchor.
            if (Input.GetAxis("Mouse ScrollWheel") > 0f) // forward
            {
                ZoomOrthoCamera(Camera.main.ScreenToWorldPoint(Input.mousePosition), 0.5f);
            }
            if (Input.GetAxis("Mouse ScrollWheel") < 0f) // backwards
            {
                ZoomOrthoCamera(Camera.main.ScreenToWorldPoint(Input.mousePosition), -0.5f);
            }

            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKeyDown(KeyCode.C))
                {
                    CopyObject();
                }
            }


            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKeyDown(KeyCode.V))
                {
                    PasteObject();
                }
            }

            // Ctrl+M pastes the objects held under CopyObj, centred on the camera.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKeyDown(KeyCode.M))
                {
                    // The true argument includes inactive children, so copies kept hidden under
                    // CopyObj are still found.
                    RageSpline[] copied = CopyObj.GetComponentsInChildren<RageSpline>(true);
                    if (copied.Length > 0)
                    {
                        // Moving CopyObj moves its children with it. Each copy is then made at its
                        // source's new world position, so the pasted set ends up around the
                        // camera.
                        CopyObj.transform.position = MainCamera.transform.position;
                        cancel_select_object(false);
                        // Groups are remapped by consecutive runs. A new group is made only when a
                        // copy's source group differs from the previous grouped copy, so members
                        // of one source group share one new id only when they come one after
                        // another in copied.
                        int save_gr = -1;
                        int id_gr = -1;
                        foreach (RageSpline src in copied)
                        {
                            GameObject newObj;
                            // The copy keeps its x and y but is moved to the current layer's
                            // pos_z.
                            newObj = Instantiate(src.gameObject, new Vector3(src.transform.position.x, src.transform.position.y, pos_z), src.transform.rotation);
                            newObj.name = src.gameObject.name;

                            newObj.transform.parent = Objects.transform;
                            if (newObj.name != "t")
                            {
                                newObj.GetComponent<MeshRenderer>().material.name = "copMat";

                            }
                            Renderer rend = newObj.GetComponent<Renderer>();
                            // The sorting layer is named "z " followed by the current depth, which
                            // matches the spline's layer value set next.
                            rend.sortingLayerName = "z " + GB.Depth;
                            RageSpline spline = newObj.GetComponent<RageSpline>();
                            spline.layer = (int)GB.Depth;
                            object_sel.Add(spline);
                            // The id from GetId is the value stored in all_group member lists
                            // below.
                            spline.id = GetId(spline);

                            // group
                            if (spline.group > 0)
                            {
                                print("gr " + spline.group + " ff " + save_gr);
                                if (save_gr != spline.group)
                                {
                                    // GetIdGroup is called before all_group.Add. A second new run
                                    // therefore gets the next free number instead of the same one.
                                    id_gr = GetIdGroup(spline);
                                    save_gr = spline.group;
                                    groupClass temp = new groupClass();
                                    // The copy leaves its source's group, so pasting never adds
                                    // members to an existing group.
                                    spline.group = id_gr;

                                    temp.g.Add(spline.id);
                                    all_group.Add(id_gr, temp);
                                    print("Add new group " + id_gr);
                                }
                                else
                                {
                                    spline.group = id_gr;

                                    // Later copies in the same run join the group created for the
                                    // first copy of that run.
                                    all_group[spline.group].g.Add(spline.id);
                                    print("Add  group " + id_gr);

                                }
                            }

                        }
                        sel_all_objects(false);
                    }
                }
            }

        }

        if (isSelecting)
        {
            // Point markers are scaled by the camera scale, so they keep the same size on screen
            // at any zoom.
            var sel_point = GameObject.FindGameObjectsWithTag("point");
            foreach (GameObject sp in sel_point)
            {
                sp.transform.localScale = new Vector3(point_size * MainCamera.transform.localScale.x, point_size * MainCamera.transform.localScale.x, 1);
                if (sp.name.Contains("Handle"))
                {
                    LineRenderer line_rend = sp.GetComponent<LineRenderer>();
                    // Handle lines read their scale from the first camera in Camera.allCameras,
                    // whereas the other widths here use MainCamera.
                    line_rend.widthMultiplier = point_line_size * Camera.allCameras[0].transform.localScale.x;
                    line_rend.startWidth = point_line_size * Camera.allCameras[0].transform.localScale.x;
                    line_rend.endWidth = point_line_size * Camera.allCameras[0].transform.localScale.x;
                }
                    
            }

            // While the first point of a new spline is being drawn, its own LineRenderer width is
            // kept in step with the zoom.
            if (count == 1 & AddPoint == 1)
            {
                if (Draw == 1)
                {
                    LineRenderer line_rend = GB.Rage.gameObject.GetComponent<LineRenderer>();
                    line_rend.widthMultiplier = line_size * MainCamera.transform.localScale.x;
                    line_rend.startWidth = line_size * MainCamera.transform.localScale.x;
                    line_rend.endWidth = line_size * MainCamera.transform.localScale.x;
                }
            }

            // Applies only when editing existing shapes (CreateObj == 0) with at least one
            // selected object and a current spline of more than two vertices.
            if (GB.Rage.vertexCount > 2 & (CreateObj == 0) & object_sel.Count > 0)
            {
                // The extents are measured relative to Centr and start at 0, so the box always
                // contains Centr. If every collider lies to the right of Centr, min_x stays 0.
                float min_x = 0;
                float max_x = 0;
                float min_y = 0;
                float max_y = 0;

                foreach (RageSpline item in object_sel)
                {
                    LineRenderer line_rend = item.gameObject.GetComponent<LineRenderer>();
                    if (line_rend)
                    {
                        line_rend.widthMultiplier = line_size * MainCamera.transform.localScale.x;
                        line_rend.startWidth = line_size * MainCamera.transform.localScale.x;
                        line_rend.endWidth = line_size * MainCamera.transform.localScale.x;
                    }

                    PolygonCollider2D coll;
                    // Each selected object is expected to have a PolygonCollider2D, since its
                    // bounds are read without a null check.
                    coll = item.gameObject.GetComponent<PolygonCollider2D>();
                    if (coll.bounds.min.x - Centr.transform.position.x < min_x)
                    {
                        min_x = coll.bounds.min.x - Centr.transform.position.x;
                    }
                    if (coll.bounds.max.x - Centr.transform.position.x > max_x)
                    {
                        max_x = coll.bounds.max.x - Centr.transform.position.x;
                    }

                    if (coll.bounds.min.y - Centr.transform.position.y < min_y)
                    {
                        min_y = coll.bounds.min.y - Centr.transform.position.y;
                    }
                    if (coll.bounds.max.y - Centr.transform.position.y > max_y)
                    {
                        max_y = coll.bounds.max.y - Centr.transform.position.y;
                    }
                }

            }

        }


    }

    public void Line()
    {
        // With one marker, both ends of the preview line are placed on marker[count], so count
        // must be 0 here for the index to be valid.
        if (GB.pointMarker.Count == 1)
        {
            line.SetPosition(0, GB.pointMarker[count].transform.position);
            line.SetPosition(1, GB.pointMarker[count].transform.position);
        }

        // With more than two markers, only end 1 of the first marker's line is moved to
        // marker[count]. Exactly two markers changes nothing.
        if (GB.pointMarker.Count > 2)
        {
            LineRenderer line1 = GB.pointMarker[0].GetComponent<LineRenderer>();
            if (line1)
            {
                line1.SetPosition(1, GB.pointMarker[count].transform.position);
            }
        }
    }

    public void CreateMesh()
    {
        // When there are more than two markers and the tool is "line", update_line_mes runs twice.
        if (GB.pointMarker.Count > 2)
        {
            print("redraw");
            update_line_mes();
        }
        if (GB.tool == "line")
        {
            update_line_mes();
        }
    }

    /// <summary>
    /// Moves the current spline's pivot to the average of its points without moving the shape. With
    /// points (0,0), (2,0), (2,2), (0,2), scale 2 and position (10,0), the plain average is (1,1)
    /// and the scaled average is (2,2). The points become (-1,-1) to (1,1) and the position becomes
    /// (12,2), so the first point stays at world (10,0), ignoring any rotation.
    /// </summary>
    public void ReCenter()
    {
        float sc_x = GB.Rage.transform.localScale.x;
        float sc_y = GB.Rage.transform.localScale.y;

        Vector2 TempCenter = Vector2.zero;
        Vector2 TempCenter1 = Vector2.zero;

        for (int i = 0; i < GB.Rage.spline.points.Length; i++)
        {
            TempCenter += new Vector2(GB.Rage.spline.points[i].point.x, GB.Rage.spline.points[i].point.y);
            TempCenter1 += new Vector2(GB.Rage.spline.points[i].point.x * sc_x, GB.Rage.spline.points[i].point.y * sc_y);
        }
        TempCenter /= GB.Rage.spline.points.Length;
        TempCenter1 /= GB.Rage.spline.points.Length;

        TempCenter = TempCenter + new Vector2(GB.Rage.transform.position.x, GB.Rage.transform.position.y);
        TempCenter1 = TempCenter1 + new Vector2(GB.Rage.transform.position.x, GB.Rage.transform.position.y);

        // dist is just the unscaled local average, because the position added above is subtracted
        // again here.
        Vector2 dist = TempCenter - new Vector2(GB.Rage.transform.position.x, GB.Rage.transform.position.y);

        for (int i = 0; i < GB.Rage.spline.points.Length; i++)
        {
            Vector3 dist1 = new Vector3(GB.Rage.spline.points[i].point.x - dist.x, GB.Rage.spline.points[i].point.y - dist.y, 0);
            GB.Rage.SetPoint(i, dist1);
        }


        // The mesh is rebuilt from the shifted points before the transform moves, so the new pivot
        // and the new position line up.
        GB.Rage.RefreshMeshInEditor(true, true, false);

        GB.Rage.transform.position = new Vector3(TempCenter1.x, TempCenter1.y, GB.Rage.transform.position.z);
    }

    public void sel_pol_add()
    {
    }

    /// <summary>
    /// Completes a newly drawn object. It names and tags it, removes every point marker, recenters
    /// its pivot, rebuilds its line mesh and shows the object menu.
    /// </summary>
    public void add_obj(string tip)
    {
        boxColliderObj.name = tip;
        boxColliderObj.tag = "drag";
        var sel_point = GameObject.FindGameObjectsWithTag("point");
        foreach (GameObject sp in sel_point)
        {
            Destroy(sp);
        }
        ReCenter();
        update_line_mes();

        MenuObj.SetActive(true);
        // A speed of -1 on animator layer 2 means the menu was last played backwards, that is,
        // hidden, so it is played forward again.
        if (CanvasMenu.GetComponent<Animator>().GetCurrentAnimatorStateInfo(2).speed == -1)
        {
            CanvasMenu.GetComponent<Animator>().Play("down_menu_show");
        }

        // A polygon ("p") needs more than two points to be kept. With fewer points during
        // creation, it is removed.
        if (GB.Rage.name == "p")
        {
            if (count > 2)
            {
                reset_centr();
                count = 0;
                update_line(GB.Rage.GetComponent<LineRenderer>());
            }
            else
            {
                if (CreateObj == 1)
                {
                    // remove_obj acts only when EditPoint is 0, so EditPoint is cleared first to
                    // let the unfinished polygon be deleted.
                    EditPoint = 0;
                    remove_obj();
                    count = 0;
                }
            }
        }
        else
        {
            reset_centr();
            count = 0;
        }
    }

    /// <summary>
    /// Returns the smallest positive integer not yet used as an all_group key, ignoring key 0, and
    /// also stores it in sav_id_gr. Keys {1,2,4} give 3, keys {1,2} give 3, and no keys gives 1.
    /// </summary>
    public int GetIdGroup(RageSpline rs)
    {
        List<int> keys = new List<int>();
        foreach (int key in all_group.Keys)
        {
            if (key != 0)
            {
                keys.Add(key);
            }
        }
        keys.Sort();

        if (keys.Count > 0)
        {
            // Walks the sorted keys in order. While key i-1 equals i, the answer moves to i+1. The
            // first gap ends the loop and gives i.
            for (int i = 1; i < keys.Count + 1; i++)
            {
                if (i == keys[i - 1])
                {
                    sav_id_gr = i + 1;
                }
                if (i != keys[i - 1])
                {
                    sav_id_gr = i;
                    break;
                }
            }
        }
        else
        {
            sav_id_gr = 1;
        }
        return (sav_id_gr);
    }

    /// <summary>
    /// Toggles parenting of the selection. The main object is the last selected one with mass above
    /// 0, or the last selected one if none has mass. If a massive object is already parented (pr
    /// &gt; 0) and every selected object has a parent, all pr values are cleared. Otherwise every
    /// selected object gets the main object's id as pr.
    /// </summary>
    public void ParentObjects()
    {
        if (EditPoint == 0 && object_sel.Count > 0)
        {
            int save_p = 0;
            int main_pr = 0;
            int no_pr = 0;
            int join = 0;
            foreach (RageSpline item in object_sel)
            {
                if (item.mass > 0)
                {
                    showP = 0;
                    save_p = 1;
                    main_pr = item.id;
                    print("gl ok " + item.mass + " id " + main_pr);

                    if (item.pr > 0)
                    {
                        join = 1;
                    }
                }
                // no_pr records that at least one selected object has no parent yet. In that case
                // a "join" press links everything instead of unlinking.
                if (item.pr == 0)
                {
                    no_pr = 1;
                }
            }

            if (save_p == 0)
            {
                showP = 0;
                save_p = 1;
                main_pr = object_sel[object_sel.Count - 1].id;

                // join is set here only when no selected object has mass, so the main object's own
                // link status decides the toggle.
                if (object_sel[object_sel.Count - 1].pr > 0)
                {
                    join = 1;
                }
                
            }

            if (save_p == 1)
            {
                if (join == 1)
                {
                    if (no_pr == 0)
                    {
                        foreach (RageSpline item in object_sel)
                        {
                            item.pr = 0;
                            print("pr " + item.pr);
                        }

                        b["Button_join"].GetComponent<Text>().text = "join";

                    }
                    else
                    {
                        foreach (RageSpline item in object_sel)
                        {
                            item.pr = main_pr;
                            print("pr " + item.pr);
                        }

                        b["Button_join"].GetComponent<Text>().text = "unjoin";
                    }
                }
                else
                {
                    foreach (RageSpline item in object_sel)
                    {
                        item.pr = main_pr;
                        print("pr " + item.pr);
                    }
                    b["Button_join"].GetComponent<Text>().text = "unjoin";
                }

                // sel_all_objects is called after pr values change, as it is after grouping and
                // pasting.
                sel_all_objects(false);
            }
        }
    }

    /// <summary>
    /// Deletes the whole group entry for each selected grouped object, and every member of it
    /// has its group reset to 0.
    /// </summary>
    public void UnGroupObjects()
    {
        if (EditPoint == 0)
        {
            // The loop runs backwards over the selection. Each grouped object clears the group of
            // every other member through all_object, then drops the group entry and its own group.
            for (int ii = object_sel.Count - 1; ii >= 0; ii--)
            {
                RageSpline item = object_sel[ii];
                if (item.group > 0)
                {
                    foreach (int k in all_group[item.group].g)
                        if (k != item.id) all_object[k].group = 0;
                    all_group.Remove(item.group);
                    item.group = 0;
                }
            }
            sel_all_objects(false);
        }
    }

    public void GroupObjects()
    {
        // Merges the selection into one group, or ungroups it if it is already exactly one group.
        if (EditPoint == 0 && object_sel.Count > 0)
        {
            int id_gr = 0;
            int new_gr = 0;
            int no_gr = 0;
            int gr_remove = 0;

            for (int ii = object_sel.Count - 1; ii >= 0; ii--)
            {
                RageSpline item = object_sel[ii];

                // id_gr ends up as the smallest positive group among the selected objects, and
                // stays 0 if none is grouped.
                if ((item.group > 0) & ((item.group <= id_gr) | id_gr == 0))
                {
                    id_gr = item.group;
                }
                // Marks that the selection is not all in one group. If so, pressing group never
                // toggles to ungroup.
                if (item.group == 0 | item.group != object_sel[0].group)
                {
                    no_gr = 1;
                }
            }

            if (id_gr > 0)
            {
                new_gr = id_gr;

                // Ungrouped objects join id_gr. An object from another group moves to id_gr and
                // that group's entry is removed. Only the selected members move. For groups {3, 0,
                // 5}, the ungrouped object and the one from group 5 both join group 3, and entry 5
                // is deleted.
                for (int ii = object_sel.Count - 1; ii >= 0; ii--)
                {
                    RageSpline item = object_sel[ii];
                    if (item.group == 0)
                    {
                        item.group = new_gr;
                        all_group[new_gr].g.Add(item.id);
                    }
                    else
                        if (item.group != new_gr)
                    {
                        all_group.Remove(item.group);
                        item.group = new_gr;
                        all_group[new_gr].g.Add(item.id);
                    }
                    else if (no_gr == 0)
                    {
                        // An object already in id_gr, when all are in one group, marks the press
                        // as a toggle back to ungrouped.
                        gr_remove = 1;
                    }
                }

            }
            else
            {
                // When no selected object is grouped, they all go into a new group with the first
                // free number.
                new_gr = GetIdGroup(object_sel[0]);
                groupClass temp = new groupClass();
                for (int ii = object_sel.Count - 1; ii >= 0; ii--)
                {
                    RageSpline item = object_sel[ii];
                    item.group = new_gr;
                    temp.g.Add(item.id);
                }
                all_group.Add(new_gr, temp);
            }
            if (gr_remove == 1)
            {
                UnGroupObjects();

                b["Button_group"].GetComponent<Text>().text = "group";
            }
            else
            {
                b["Button_group"].GetComponent<Text>().text = "ungroup";
            }
        }
    }

    /// <summary>
    /// Deletes every unlocked selected object and detaches any connector ("w") lines that point at
    /// it. The loop runs backwards because entries are removed from object_sel inside it.
    /// </summary>
    public void remove_obj()
    {
        if (EditPoint == 0)
        {
            for (int ii = object_sel.Count - 1; ii >= 0; ii--)
            {
                if (object_sel[ii].locked == 0)
                {
                    RageSpline Spline_DEL = object_sel[ii].gameObject.GetComponent<RageSpline>();
                    // Destroy takes effect only at the end of the frame, so Spline_DEL's fields
                    // are still readable in the cleanup below.
                    Destroy(object_sel[ii].gameObject);
                    all_object.Remove(object_sel[ii].id);
                    object_sel.Remove(Spline_DEL);

                    // opt
                    if (Spline_DEL.name == "w")
                    {
                        // A deleted connector is taken off the SwSpine lists of the objects at
                        // both of its ends, and the special-object counter is decremented.
                        if (Spline_DEL.o1 != 0) { all_object[Spline_DEL.o1].SwSpine.Remove(Spline_DEL); }
                        if (Spline_DEL.o2 != 0) { all_object[Spline_DEL.o2].SwSpine.Remove(Spline_DEL); }
                        GB.OrderSpecial--;
                    }

                    if (Spline_DEL.SwSpine.Count > 0)
                    {
                        foreach (RageSpline line_sw in Spline_DEL.SwSpine)
                        {
                            // End o1 is drawn at line position 0 and end o2 at position 2. An end
                            // that pointed at the deleted object is cleared and snapped back to
                            // the line's own position.
                            if ((line_sw.o1 != 0) & line_sw.o1 == Spline_DEL.id)
                            {
                                line_sw.o1 = 0;
                                LineRenderer[] lines_tmp = line_sw.GetComponentsInChildren<LineRenderer>();
                                lines_tmp[0].SetPosition(0, line_sw.transform.position);
                            }

                            if ((line_sw.o2 != 0) & line_sw.o2 == Spline_DEL.id)
                            {
                                line_sw.o2 = 0;
                                LineRenderer[] lines_tmp = line_sw.GetComponentsInChildren<LineRenderer>();
                                lines_tmp[0].SetPosition(2, line_sw.transform.position);

                            }

                            // When only o1 is still linked, positions 0 and 1 fold onto the line
                            // itself and position 2 points at o1's object.
                            if ((line_sw.o1 != 0) & line_sw.o2 == 0)
                            {
                                LineRenderer[] lines_tmp = line_sw.GetComponentsInChildren<LineRenderer>();
                                lines_tmp[0].SetPosition(0, line_sw.transform.position);
                                lines_tmp[0].SetPosition(1, line_sw.transform.position);
                                lines_tmp[0].SetPosition(2, all_object[line_sw.o1].transform.position);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds saved objects for editing. Each saved entry is looked up in all_object by item.n
    /// and becomes the current object through GB.Rage and boxColliderObj, which the following lines
    /// work on.
    /// </summary>
    public void load_obj_physic(List<objects_prop> obj_loadL)
    {
 
        // load + phys
        foreach (objects_prop item in obj_loadL)
        {
            RageSpline item_ob = all_object[item.n];

            item_ob.transform.parent = Objects.transform;
            item_ob.gameObject.tag = "drag";
            GB.Rage = item_ob;
            boxColliderObj = item_ob.gameObject;
            item_ob.switch_add = 0;

            // Only objects named "p", "b", "l" or "c" get their color, physics and transform
            // restored.
            if (item_ob.gameObject.name == "p" | item_ob.gameObject.name == "b" | item_ob.gameObject.name == "l" | item_ob.gameObject.name == "c")
            {
                GB.Rage.tr_kill = item.k;

                // Reloaded objects are turned back into static editor shapes. Their color is
                // restored, triggers, sounds and physics components are removed, and the saved
                // position and scale are applied with zero rotation, all while the object is
                // inactive.
                if (GB.Rage.reload == true)
                {
                    item_ob.SetFillColor1(new Color(item.c.x, item.c.y, item.c.z, item.c.w));
                    boxColliderObj.SetActive(false);
                    GB.Rage.Visible = true;
                    Rigidbody2D rig_corec = boxColliderObj.GetComponent<Rigidbody2D>();
                    // if have triggers - delete
                    if (item_ob.gameObject.GetComponent<TriggerAct>())
                    {
                        var triggers = item_ob.gameObject.GetComponents<TriggerAct>();
                        foreach (TriggerAct i_TriggerAct in triggers)
                        {
                            Destroy(i_TriggerAct);
                        }
                    }
                    if (item_ob.gameObject.GetComponent<AudioSource>())
                    {
                        var sounds = item_ob.gameObject.GetComponents<AudioSource>();
                        foreach (AudioSource i_AudioSource in sounds)
                        {
                            Destroy(i_AudioSource);
                        }
                    }


                    if (rig_corec)
                    {
                        if (rig_corec.GetComponent<obj_trig_rot>())
                        {
                            Destroy(rig_corec.GetComponent<obj_trig_rot>());
                        }

                        ConstantForce2D force = boxColliderObj.GetComponent<ConstantForce2D>();
                        if (force)
                        {
                            Destroy(force);
                        }

                        FixedJoint2D[] rig_FixedJoint2D = boxColliderObj.GetComponents<FixedJoint2D>();
                        foreach (FixedJoint2D FixedJoint2D_rem in rig_FixedJoint2D)
                        {
                            Destroy(FixedJoint2D_rem);
                        }

                        HingeJoint2D[] rig_HingeJoint2D = boxColliderObj.GetComponents<HingeJoint2D>();
                        foreach (HingeJoint2D HingeJoint2D_rem in rig_HingeJoint2D)
                        {
                            Destroy(HingeJoint2D_rem);
                        }

                        Rigidbody2D rb = boxColliderObj.GetComponent<Rigidbody2D>();
                        rb.isKinematic = true;
                        Destroy(rb);
                        rig_corec.isKinematic = true;
                        Destroy(rig_corec);
                    }

                    boxColliderObj.transform.position = new Vector3(item.p.x, item.p.y, item.p.z);
                    boxColliderObj.transform.eulerAngles = new Vector3(0, 0, 0);
                    boxColliderObj.transform.localScale = new Vector3(item.s.x, item.s.y, 1);
                    boxColliderObj.SetActive(true);

                    // Clearing reload makes this stripping happen only once for each reload.
                    GB.Rage.reload = false;
                    GB.Rage.RefreshMeshInEditor(true, true, false);
                }
                item_ob.gameObject.GetComponent<PolygonCollider2D>().enabled = true;
                // m == 0 restores the saved position, the z rotation of r degrees and the scale.
                if (item.m == 0)
                {
                    boxColliderObj.transform.position = new Vector3(item.p.x, item.p.y, item.p.z);
                    boxColliderObj.transform.rotation = Quaternion.AngleAxis(item.r, Vector3.forward);
                    boxColliderObj.transform.localScale = new Vector3(item.s.x, item.s.y, 1);
                    boxColliderObj.SetActive(true);
                }

                // For m above 0, the Rigidbody2D is removed and the material's _Reff is set to 0
                // before the transform is restored.
                if (item.m > 0)
                {
                    Renderer rend = GB.Rage.GetComponent<Renderer>();
                    if (item.m > 0)
                    {
                        boxColliderObj.SetActive(false);
                        rend.material.SetInt("_Reff", 0);
                        Rigidbody2D rb1 = boxColliderObj.GetComponent<Rigidbody2D>();
                        if(rb1)
                        {
                            rb1.isKinematic = true;
                            Destroy(rb1);
                        }
                    }
                    boxColliderObj.transform.position = new Vector3(item.p.x, item.p.y, item.p.z);
                    boxColliderObj.transform.rotation = Quaternion.AngleAxis(item.r, Vector3.forward);
                    boxColliderObj.transform.localScale = new Vector3(item.s.x, item.s.y, 1);
                }
                // The object is always reactivated at the end, whichever branch ran.
                boxColliderObj.SetActive(true);
            }
        }
        // load special
        RageSpline[] Special_obj = GameObject.Find("Special").GetComponentsInChildren<RageSpline>(true);
        // Special objects under the "Special" object, including inactive ones, are reparented and
        // tagged as draggable again.
        foreach (RageSpline Special_add in Special_obj)
        {
            Special_add.gameObject.tag = "drag";
            Special_add.transform.parent = Special.transform;
            GB.Rage = Special_add;
            boxColliderObj = Special_add.gameObject;
            // Objects named "s" are shown again and their colliders turned back on.
            if (Special_add.gameObject.name == "s")
            {
                Special_add.Visible = true;
                Special_add.gameObject.GetComponent<PolygonCollider2D>().enabled = true;
            }

            if (Special_add.gameObject.name == "w")
            {
                Special_add.gameObject.SetActive(true);
                // For a connector, one TriggerAct is removed from each linked object. GetComponent
                // returns only the first one.
                if (Special_add.o1 != 0)
                {
                    if (all_object[Special_add.o1].GetComponent<TriggerAct>())
                    {
                        Destroy(all_object[Special_add.o1].GetComponent<TriggerAct>());
                    }
                }
                if (Special_add.o2 != 0)
                {
                    if (all_object[Special_add.o2].GetComponent<TriggerAct>())
                    {
                        Destroy(all_object[Special_add.o2].GetComponent<TriggerAct>());
                    }

                }
            }
        }
    }

    /// <summary>
    /// Adds the current spline's id to its group's member list, creating the entry when the group
    /// number is new. Group 0 is never stored.
    /// </summary>
    void load_add_group()
    {
        if (GB.Rage.group > 0)
        {
            if (all_group.ContainsKey(GB.Rage.group))
            {
                all_group[GB.Rage.group].g.Add(GB.Rage.id);
            }
            else
            {
                groupClass temp = new groupClass();
                temp.g.Add(GB.Rage.id);
                all_group.Add(GB.Rage.group, temp);
            }
        }
    }
}
