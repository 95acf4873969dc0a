/*
 * Builds editable RageSpline shapes from single-finger touches (a circle, an open line and a
 * filled polygon) and manages the outline and menu state of the current selection. Each creation
 * method branches on the vertex counter count: at 0 it creates a new GameObject with a spline,
 * sorting layer, lighting and its own material; at 1 it completes the first segment, selects the
 * object and sizes its LineRenderer outline; above 1 it appends points. The field sav_order links
 * selection and creation, because a new shape copies the sorting order of the last selected object
 * unless it holds -2000. sel_all_objects parents the selected objects under Centr, enables or
 * disables buttons in b from the kinds of objects selected, and draws outlines through
 * update_line. cancel_select_object undoes that parenting and removes the outlines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public partial class Draw_my : MonoBehaviour
{
    /// <summary>
    /// Circle tool step, called for each touch while drawing; the whole shape comes from this call
    /// plus update_circle.
    /// </summary>
    public void beganCircle()
    {
        // start_mousePos is taken from mousePos just before x, y, ox and oy are computed from
        // their difference, so in this call all four are 0 and every point and handle starts at
        // the touch position.
        start_mousePos = new Vector3 (mousePos.x, mousePos.y, pos_z);
        // Touches with more than one finger only move start_mousePos; nothing else changes.
        if(Lean.LeanTouch.Fingers.Count == 1){
            // Unlike beganLine and CreatePolygon, CreateObj stays 0 here, so sel_all_objects shows
            // the object menu and the partial-outline branch of update_line does not run for a
            // circle.
            Draw = 1;
            CreateObj = 0;
            float x = (mousePos.x-start_mousePos.x)*0.5f;
            float y = (mousePos.y-start_mousePos.y)*0.5f;
            float ox = (mousePos.x-start_mousePos.x)*0.275f;
            float oy = (mousePos.y-start_mousePos.y)*0.275f;
            // First stage: the count++ at the end of this block makes count 1, so the block below
            // also runs in the same call.
            if(count == 0)
            {
                boxColliderObj = new GameObject();
                boxColliderObj.name = "c_edit";
                boxColliderObj.transform.position = new Vector3 (0, 0, pos_z);
                // The layer comes from GB.Depth truncated to int, and it also names the sorting
                // layer below; for example, depth 2 gives "z 2".
                GB.Rage = boxColliderObj.AddComponent<RageSpline>();
                GB.Rage.layer = (int)GB.Depth;
                GB.Rage.SetFillColor1(ColorButton.color);
                GB.Rage.SetFill( RageSpline.Fill.Solid);
                GB.Rage.SetPoint(0, new Vector3(start_mousePos.x, start_mousePos.y, pos_z));
                GB.Rage.SetInControlPositionWorldSpace(0, new Vector3(start_mousePos.x, start_mousePos.y-oy, boxColliderObj.transform.position.z));
                GB.Rage.SetPoint(1, new Vector3(mousePos.x-x, start_mousePos.y+y, pos_z));
                GB.Rage.SetInControlPositionWorldSpace(1, new Vector3(mousePos.x-x-ox, start_mousePos.y+y, boxColliderObj.transform.position.z));

                // Density 5 gives each segment more rendered vertices than the polygon tool, which
                // uses 1.
                GB.Rage.VertexDensity = 5;
                GB.Rage.SetOutline(RageSpline.Outline.None);
                GB.Rage.SetOutlineWidth(0);
                GB.Rage.corners = RageSpline.Corner.Beak;
                GB.Rage.antiAliasingWidth = 0;
                // Polygon physics with appearance locking keeps the PolygonCollider2D matching the
                // drawn shape; UpdateLineAdd and update_line read that collider.
                GB.Rage.SetPhysics(RageSpline.Physics.Polygon);
                GB.Rage.LockPhysicsToAppearence = true;
                GB.Rage.RefreshMeshInEditor(true,true,false);
                    
                Renderer rend = GB.Rage.GetComponent<Renderer> ();
                rend.sortingLayerName = "z " + GB.Rage.layer;

                // -2000 means no selection is active (cancel_select_object sets it); otherwise
                // sel_all_objects has stored the sorting order of the last selected object, and
                // the new shape is placed at that order.
                if(sav_order == -2000)
                {
                    rend.sortingOrder = GB.Order;
                }
                else{
                    rend.sortingOrder = sav_order;
                }

                editorF.LightZ (GB.Rage.layer, rend); // свет на объект

                // Gives this renderer its own material, so the _Reff change below affects only
                // this object.
                rend.material = new Material(rend.material);
                rend.material.name = "newMat";
                if(GB.Depth != 0)
                {
                    rend.material = new Material(rend.material);
                    rend.material.SetInt("_Reff", 0);  // смена шейдера с отбрасывания тени на её отсутствие
                }

                // New shapes start with mass 0, so sel_all_objects reports no mass for them
                // (find_mass stays false).
                GB.Rage.mass = 0f;
                GB.Rage.friction = 10;
                GB.Rage.bounce = 0;
                GB.Rage.id = GetId(GB.Rage);
                count++;
            }
            // Adds points at indices 1 and then 2 and leaves count at 3, so later calls skip both
            // blocks and only reach update_circle.
            if(count == 1)
            {
                GB.Rage.AddPoint(count, new Vector3(mousePos.x, mousePos.y,  GB.Rage.gameObject.transform.position.z));
                GB.Rage.SetInControlPositionWorldSpace(count, new Vector3(mousePos.x, start_mousePos.y+oy, boxColliderObj.transform.position.z));
                count++;
                GB.Rage.AddPoint(count, new Vector3(mousePos.x, mousePos.y,  GB.Rage.gameObject.transform.position.z));
                GB.Rage.SetInControlPositionWorldSpace(count, new Vector3(mousePos.x-x+ox, start_mousePos.y-y, boxColliderObj.transform.position.z));

                GB.Rage.RefreshMeshInEditor(true,true,false);

                draw_line = true;

                // The LineRenderer read next must exist after select_object returns; GetComponent
                // returns null otherwise.
                select_object(boxColliderObj, false);

                LineRenderer lineRende = GB.Rage.gameObject.GetComponent<LineRenderer>();
                // Outline thickness follows the camera scale; for example, line_size 0.05 and
                // camera scale 2 give 0.1. This replaces the zero widths that sel_all_objects
                // sets.
                lineRende.widthMultiplier = line_size * MainCamera.transform.localScale.x;
                lineRende.startWidth = line_size * MainCamera.transform.localScale.x;
                lineRende.endWidth = line_size * MainCamera.transform.localScale.x;
                lineRende.sortingLayerName = "select";
                
                // A new physics material (friction 1, no bounce) is made per circle and set as the
                // collider's shared material.
                PhysicsMaterial2D material = new PhysicsMaterial2D();
                material.name = "m"; 
                material.friction = 1f; 
                material.bounciness = 0f; 
                PolygonCollider2D collider_m = GB.Rage.GetComponent<PolygonCollider2D>();
                collider_m.sharedMaterial = material;
            }
            // Runs on every single-finger call, including the first.
            update_circle();
        }
    }
    /// <summary>
    /// Draws the spline range from index 0 up to the last point into the LineRenderer of the first
    /// child. GetComponentsInChildren includes the object itself at index 0, so children[1] is its
    /// first descendant, and the object needs at least one child.
    /// </summary>
    public void UpdateLineAdd() // показ переднего куска полигона при добавлении вершин
    {
        PolygonCollider2D polyCollidType = GB.Rage.gameObject.GetComponent<PolygonCollider2D>();
        RageSpline spline_l = GB.Rage.gameObject.GetComponent<RageSpline>();
        Transform[] children = GB.Rage.transform.GetComponentsInChildren<Transform>(true);
        LineRenderer lineRendADD = children[1].GetComponent<LineRenderer> ();
        
        int i =0 ;
        // A missing or destroyed collider tests false, so only splines with a PolygonCollider2D
        // are drawn here.
        if(polyCollidType)
        {
            // Worked example with 20 vertices and 4 points: 20 - floor(20/4) = 15 splits over the
            // range 0 to 1 - 1/4 = 0.75, which leaves out the closing segment back to the first
            // point.
            RageSpline.RageVertex[] splash = spline_l.GetSplits(spline_l.GetVertexCount() - Mathf.FloorToInt(spline_l.GetVertexCount() * 1f / spline_l.GetPointCount()), 0, 1f - (1f / spline_l.GetPointCount()));
            lineRendADD.positionCount = splash.Length;
            
            if(polyCollidType)
            {
                foreach(RageSpline.RageVertex p in splash) {
                    lineRendADD.SetPosition(i, new Vector3(p.position.x, p.position.y, 0));
                    i++;
                }
            }
        }
        // While a line or polygon is being built (CreateObj 1, count above 0), the same range is
        // computed again and written over the first pass.
        if(CreateObj == 1 && count > 0)
        {
            RageSpline.RageVertex[] splash =
                spline_l.GetSplits(
                    spline_l.GetVertexCount() -
                    Mathf.FloorToInt(spline_l.GetVertexCount() * 1f / spline_l.GetPointCount()), 0,
                    1f - (1f / spline_l.GetPointCount()));

            // positionCount is set before the collider check, so without a collider the line is
            // resized but its positions are not written.
            lineRendADD.positionCount = splash.Length;
            
            if(polyCollidType)
            {
                i = 0;
                foreach(RageSpline.RageVertex p in splash) {
                    lineRendADD.SetPosition(i, new Vector3(p.position.x, p.position.y, 0));
                    i++;
                }
            }
        }
    }
    
    /// <summary>
    /// Line tool step; it acts only when GB.tool is "line", and count is read on entry but not
    /// changed here.
    /// </summary>
    public void beganLine()
    {
        if(GB.tool == "line")
        {
            if(Lean.LeanTouch.Fingers.Count == 1){
                Draw = 1;
                // CreateObj 1 keeps sel_all_objects from showing the object menu and turns on the
                // partial-outline branch of update_line.
                CreateObj = 1;
                if(count == 0)
                {
                    boxColliderObj = new GameObject();
                    boxColliderObj.name = "l_edit";
                    boxColliderObj.transform.position = new Vector3 (0, 0, pos_z);
                    GB.Rage = boxColliderObj.AddComponent<RageSpline>();
                    GB.Rage.layer = (int)GB.Depth;
                    
                    GB.Rage.SetOutlineColor1(ColorButton.color);
                    // An open line has no fill; its colour goes to the outline, which
                    // sel_all_objects later reads back into ColorButton for "l" and "l_edit".
                    GB.Rage.fill = RageSpline.Fill.None;
                    GB.Rage.SetPoint(0, new Vector3(mousePos.x, mousePos.y, pos_z));
                    GB.Rage.SetPoint(1, new Vector3(mousePos.x, mousePos.y, pos_z));
                    GB.Rage.VertexDensity = 5;
                    
                    GB.Rage.SetOutline(RageSpline.Outline.None);
                    // The width is set now, but the outline stays hidden (None) until the second
                    // touch switches it to Free.
                    GB.Rage.SetOutlineWidth(0.1f);
                    GB.Rage.corners = RageSpline.Corner.Beak;
                    GB.Rage.antiAliasingWidth = 0;
                    GB.Rage.SetPhysics(RageSpline.Physics.Line);
                    GB.Rage.LockPhysicsToAppearence = true;
                    GB.Rage.RefreshMeshInEditor(true,true,true);
            
                    // Unity's SendMessage calls StartObj on every component of this GameObject
                    // and, with its default options, logs an error if none has it.
                    SendMessage("StartObj", 1);
                    
                    Renderer rend = GB.Rage.GetComponent<Renderer> ();
                    rend.sortingLayerName = "z " + GB.Rage.layer;

                    if(sav_order == (-2000))
                    {
                        rend.sortingOrder = GB.Order;
                    }
                    else{
                        rend.sortingOrder = sav_order;
                    }

                    editorF.LightZ (GB.Rage.layer, rend); // свет на объект

                    rend.material = new Material(rend.material);
                    rend.material.name = "newMat";
                    if(GB.Depth != 0)
                    {
                        rend.material = new Material(rend.material);
                        rend.material.SetInt("_Reff", 0);  // смена шейдера с отбрасывания тени на её отсутствие
                    }

                    GB.Rage.id = GetId(GB.Rage);
                    GB.Rage.mass = 0f;
                    GB.Rage.friction = 10;
                    GB.Rage.bounce = 0;
                }
                // Second touch: moves the end point to the finger, shows the outline, selects the
                // line and opens the drawing menu.
                if(count == 1)
                {
                    GB.Rage.SetPoint(1, new Vector3(mousePos.x, mousePos.y, 0));
                    GB.Rage.SetOutline(RageSpline.Outline.Free);
                    
                    
                    select_object(GB.Rage.gameObject, false);
              
                    LineRenderer lineRende = GB.Rage.gameObject.GetComponent<LineRenderer>();
                    lineRende.widthMultiplier = line_size * MainCamera.transform.localScale.x;
                    lineRende.startWidth = line_size * MainCamera.transform.localScale.x;
                    lineRende.endWidth = line_size * MainCamera.transform.localScale.x;
                    lineRende.sortingLayerName = "select";
                    
                    //создает линию Addline в конце
                    SendMessage("addPoint", true);

                    MenuDraw.SetActive(true);
                    MenuObj.SetActive(false);
                    // Animator layer 2 running at speed -1 means the menu state is playing
                    // backwards, and in that case the show animation is restarted.
                    if(CanvasMenu.GetComponent<Animator>().GetCurrentAnimatorStateInfo(2).speed == -1)
                    {
                        CanvasMenu.GetComponent<Animator>().Play("down_menu_show");
                    }

                    SendMessage("show_width");
                }
                // Later touches append a point at index count, with its handle at the same
                // position as the point.
                if(count > 1)
                {
                    GB.Rage.AddPoint(count, new Vector3(mousePos.x, mousePos.y, 0));
                    GB.Rage.SetInControlPositionWorldSpace(count, new Vector3(mousePos.x, mousePos.y, GB.Rage.gameObject.transform.position.z));
                    
                    //создает новую точку в конце линии
                    SendMessage("addPoint", true);
                }
                update_polygon();
            }

            // This check is outside the finger-count test, so it also runs on multi-finger
            // touches; it reads GB.pointMarker[count] and needs count to be below that list's
            // length.
            if(GB.pointMarker.Count > 2 && GB.tool == "line") // сетка для линии
            {
                GB.vert.Add(GB.pointMarker[count].transform.position);
                CreateMesh();
            }
        }
    }
    /// <summary>
    /// Polygon tool step, the same as beganLine except that the shape gets a fill; it acts only
    /// when GB.tool is "polygon".
    /// </summary>
    public void CreatePolygon()
    {
        if(GB.tool == "polygon")
        {
            if(Lean.LeanTouch.Fingers.Count == 1){
                Draw = 1;
                CreateObj = 1;
                if(count == 0)
                {
                    boxColliderObj = new GameObject();
                    boxColliderObj.name = "p_edit";
                    boxColliderObj.transform.position = new Vector3 (0, 0, pos_z);
                    GB.Rage = boxColliderObj.AddComponent<RageSpline>();
                    GB.Rage.layer = (int)GB.Depth;
                    
                    GB.Rage.SetFillColor1(ColorButton.color); // цвет заливки полигона при редактировании
                    // The fill colour is set now but stays off until the second touch turns on
                    // Solid fill.
                    GB.Rage.SetFill( RageSpline.Fill.None); // заливка полигона видна только при создании точки при удержании
                    GB.Rage.SetPoint(0, new Vector3(mousePos.x, mousePos.y, pos_z), new Vector3(0, 0, GB.Rage.gameObject.transform.position.z));
                    GB.Rage.SetPoint(1, new Vector3(mousePos.x, mousePos.y, pos_z), new Vector3(0, 0, GB.Rage.gameObject.transform.position.z));
                    // Density 1 keeps one rendered vertex step per segment, so the collider and
                    // the outline follow the points closely.
                    GB.Rage.VertexDensity = 1;
                    
                    GB.Rage.SetOutline(RageSpline.Outline.None);
                    GB.Rage.SetOutlineWidth(0);
                    GB.Rage.corners = RageSpline.Corner.Beak;
                    GB.Rage.antiAliasingWidth = 0;
                    GB.Rage.SetPhysics(RageSpline.Physics.Polygon);
                    GB.Rage.LockPhysicsToAppearence = true;
                    GB.Rage.RefreshMeshInEditor(true,true,false);
            
                    SendMessage("StartObj", 1);
                    
                    Renderer rend = GB.Rage.GetComponent<Renderer> ();
                    rend.sortingLayerName = "z " + GB.Rage.layer;

                    if(sav_order == (-2000))
                    {
                        rend.sortingOrder = GB.Order;
                    }
                    else{
                        rend.sortingOrder = sav_order;
                    }
                    
                    editorF.LightZ (GB.Rage.layer, rend); // свет на объект

                    rend.material = new Material(rend.material);
                    rend.material.name = "newMat";
                    if(GB.Depth != 0)
                    {
                        rend.material = new Material(rend.material);
                        rend.material.SetInt("_Reff", 0);  // смена шейдера с отбрасывания тени на её отсутствие
                    }

                    GB.Rage.id = GetId(GB.Rage);
                    GB.Rage.mass = 0f;
                    GB.Rage.friction = 10;
                    GB.Rage.bounce = 0;
                }
                if(count == 1)
                {
                    // Second touch: moves point 1 to the finger; unlike beganLine, it does not
                    // send show_width.
                    GB.Rage.SetPoint(1, new Vector3(mousePos.x, mousePos.y,  GB.Rage.gameObject.transform.position.z), new Vector3(0, 0, GB.Rage.gameObject.transform.position.z));
                    
                    select_object(GB.Rage.gameObject, false);
                    
                    LineRenderer lineRende = GB.Rage.gameObject.GetComponent<LineRenderer>();
                    lineRende.widthMultiplier = line_size * MainCamera.transform.localScale.x;
                    lineRende.startWidth = line_size * MainCamera.transform.localScale.x;
                    lineRende.endWidth = line_size * MainCamera.transform.localScale.x;
                    lineRende.sortingLayerName = "select";
                    
                    //создает линию Addline в конце
                    SendMessage("addPoint", true);
                    
                    MenuDraw.SetActive(true);
                    MenuObj.SetActive(false);

                    if(CanvasMenu.GetComponent<Animator>().GetCurrentAnimatorStateInfo(2).speed == -1)
                    {
                        CanvasMenu.GetComponent<Animator>().Play("down_menu_show");
                    }

                    GB.Rage.SetFill( RageSpline.Fill.Solid);
                }
                // Each added point sets the outline back to None, so a polygon shows only its fill
                // and the selection LineRenderer.
                if(count > 1)
                {
                    GB.Rage.SetOutline(RageSpline.Outline.None);
                    GB.Rage.AddPoint(count, new Vector3(mousePos.x, mousePos.y,  GB.Rage.gameObject.transform.position.z), new Vector3(0, 0, GB.Rage.gameObject.transform.position.z));
                    
                    //создает новую точку в конце линии
                    SendMessage("addPoint", true);
                }

                update_polygon();
            }
        }
    }
    
    /// <summary>
    /// Clears the tap state held in tap_obj.
    /// </summary>
    private void reset_tap()
    {
        tap_obj = 0;
    }
    
    /// <summary>
    /// Redraws the outline of every selected spline after its shape or transform changes; each
    /// selected object must already have a LineRenderer, or update_line fails on the null it
    /// receives.
    /// </summary>
    private void update_line_mes() // обновление каждого сегмента, каждой линии, если например полигон сдвигается, трансформ меняется вместе с ним
    {
        foreach (RageSpline t in object_sel)
        {
            var lineRend = t.gameObject.GetComponent<LineRenderer> ();
            update_line(lineRend);
        }
    }

    /// <summary>
    /// Fills one outline in the object's local coordinates (z 0): lines "l" and "l_edit" sample the
    /// whole spline, and other shapes copy the collider outline.
    /// </summary>
    private void update_line(LineRenderer lineadd)// обновление отдельного трансформа
    {
        PolygonCollider2D polyCollidType = lineadd.gameObject.GetComponent<PolygonCollider2D>();
        RageSpline spline_l = lineadd.gameObject.GetComponent<RageSpline>();
        
        lineadd.sortingLayerName = "select";

        if(lineadd.name == "l" || lineadd.name == "l_edit")
        {
            // Asking for as many splits as the spline has vertices over 0 to 1 gives one sample
            // per vertex along the full length of the line.
            RageSpline.RageVertex[] splash = spline_l.GetSplits(spline_l.GetVertexCount(), 0, 1f);
            lineadd.positionCount = splash.Length;
            
            if(polyCollidType)
            {
                for(var v = 0; v < splash.Length; v++)
                {
                    lineadd.SetPosition(v, new Vector3(splash[v].position.x, splash[v].position.y, 0));
                };
            }
        }
        else
        {
            int i = 0;
            if(polyCollidType)
            {
                // PolygonCollider2D.points are in the collider's local space, which matches the
                // useWorldSpace = false set in sel_all_objects.
                lineadd.positionCount = polyCollidType.points.Length;
                foreach(Vector2 p in polyCollidType.points) {
                    lineadd.SetPosition(i, new Vector3(p.x, p.y, 0));
                    i++;
                }
            }
        }

        // During creation, a polygon's outline is cut back to the range up to its last point (for
        // 20 vertices and 4 points, 15 samples over 0 to 0.75), while a line keeps its full
        // length.
        if(CreateObj == 1 && count > 0)
        {
            RageSpline.RageVertex[] splash = spline_l.GetSplits(spline_l.GetVertexCount() - Mathf.FloorToInt(spline_l.GetVertexCount() * 1f / spline_l.GetPointCount()), 0, 1f - (1f / spline_l.GetPointCount()));
            if(lineadd.name == "l" || lineadd.name == "l_edit")
            {
                splash = spline_l.GetSplits(spline_l.GetVertexCount(), 0, 1f);
            }
            lineadd.positionCount = splash.Length;

            if(polyCollidType)
            {
                for(var v = 0; v < splash.Length; v++)
                {
                    lineadd.SetPosition(v, new Vector3(splash[v].position.x, splash[v].position.y, 0));
                };
            }
        }
    }
    /// <summary>
    /// Draws the mesh's local bounding box as a closed rectangle: the fifth position repeats the
    /// first. This needs positionCount to be at least 5.
    /// </summary>
    private void update_line_old(LineRenderer lineadd)// старый метод, куски полигона вместо вершин
    {
        Mesh mesh_l = lineadd.gameObject.GetComponent<MeshFilter>().mesh;
        
        lineadd.SetPosition(0, new Vector3(mesh_l.bounds.min.x, mesh_l.bounds.max.y, 0));
        lineadd.SetPosition(1, new Vector3(mesh_l.bounds.max.x, mesh_l.bounds.max.y, 0));
        lineadd.SetPosition(2, new Vector3(mesh_l.bounds.max.x, mesh_l.bounds.min.y, 0));
        lineadd.SetPosition(3, new Vector3(mesh_l.bounds.min.x, mesh_l.bounds.min.y, 0));
        lineadd.SetPosition(4, new Vector3(mesh_l.bounds.min.x, mesh_l.bounds.max.y, 0));

        lineadd.widthMultiplier = line_size * MainCamera.transform.localScale.x;
        lineadd.startWidth = line_size * MainCamera.transform.localScale.x;
        lineadd.endWidth = line_size * MainCamera.transform.localScale.x;
    }

    /// <summary>
    /// Turns object_sel into one group under the Centr pivot. It sets menu buttons from the kinds
    /// of objects selected, and it gives each item an outline coloured by its lock state and pr
    /// value. object_sel must not be empty, because element 0 is read at once.
    /// </summary>
    private void sel_all_objects(bool one_object)
    {
        bool find = true;
        isSelecting = true;

        // During creation (CreateObj 1) and for the bike, the object menu stays hidden.
        if(CreateObj == 0 && object_sel[0].gameObject.name != "PlayerBike") // при создании объекта не показывается меню с контролами
        {
            MenuObj.SetActive(true);
            if(CanvasMenu.GetComponent<Animator>().GetCurrentAnimatorStateInfo(2).speed == -1)
            {
                CanvasMenu.GetComponent<Animator>().Play("down_menu_show");
            }
        }

        find_light = false;
        find_switch = false;
        find_object = false;
        find_mass = false;
        find_pr = false;
        find_gr = false;
        find_add_pr = false;
        find_text = false;
        find_player = false;
        int find_0_gr = 0;

        // When one_object is false, the last selected item is swapped for every member of its
        // group, found through all_group and all_object. Members already in the list are added
        // again.
        int small_group = object_sel[object_sel.Count-1].group; // самая младшая группа
        if(small_group > 0 && !one_object) // если это группа, привязанная к паренту, то выделяем каждый объект в ней
        {
            object_sel.RemoveAt(object_sel.Count-1);
            foreach (var member in all_group[small_group].g) {
                object_sel.Add(all_object[member]);
            }
        }
        // Reparents each item under Special (lights "s" and switches "w") or under Objects; player
        // objects go to the scene root. It also sums bounds centres and sets the find_ flags from
        // item names.
        foreach (var item in object_sel)
        {
            Renderer rend = item.GetComponent<Renderer>();
            if(item.gameObject.name != "PlayerObj" && item.gameObject.name != "PlayerBike")
            {
                if(item.gameObject.name == "s" || item.gameObject.name == "w")
                {
                    item.gameObject.transform.parent = Special.transform;
                }
                else
                {
                    item.gameObject.transform.parent = Objects.transform;
                }
            }
            else
            {
                item.gameObject.transform.parent = null;
            }

            if(item.gameObject.name == "PlayerBike")
            {
                // Jumps layer 2 to the end (normalized time 1) of the down_menu_show_b state.
                CanvasMenu.GetComponent<Animator>().Play("down_menu_show_b", 2, 1);
            }

            groupVectors += rend.bounds.center;

            if(item.name == "s")
            {
                find_light = true;
            }
            if(item.name == "w")
            {
                find_switch = true;
            }
            if(item.name == "t")
            {
                find_text = true;
            }
            if(item.name == "b" || item.name == "c" || item.name == "p" || item.name == "l")
            {
                find_object = true;
                if(item.mass > 0)
                {
                    find_mass = true;
                    if(item.pr > 0)
                        find_pr = true;
                }
            }
            if(item.group > 0)
            {
                find_gr = true;
            }
            if(item.group == 0)
            {
                find_0_gr = 1;
            }
            // find_add_pr is set if any joinable item (b, c, p, l, t or s) still has pr 0, and it
            // decides the join label below.
            if(((item.name == "b" || item.name == "c" || item.name == "p" || item.name == "l" || item.name == "t" || item.name == "s") && item.pr==0))
            {
                find_add_pr = true;
            }

            if(item.gameObject.name == "PlayerObj")
            {
                find_player = true;
            }
        }

        b["Button_layer"].interactable = true;
        b["Button_lock"].interactable = true; // если кнопка в неактивном состоянии - меняем на активное
        b["Button_erase"].interactable = true;
        
        Image image = b["Button_physic"].GetComponent<Image>();
        image.sprite = Resources.Load("Sprites/editor/physic", typeof(Sprite)) as Sprite; // при множественном радиовыборе меняем кнопку на дефолтную

        if(object_sel.Count > 0) // если не 0 - кнопка копирования активна
        {
            Text label = b["Button_copy"].GetComponent<Text>();
            label.color = new Color32(255, 255, 255, 255);
            b["Button_copy"].interactable = true;
        }

        // The next block has the same condition and overrides this label with "unjoin", so the net
        // result is "join" only when find_add_pr is set. For example, two boxes with pr 0 give
        // "join", and two boxes with pr above 0 give "unjoin"; a selection of only switches leaves
        // the button unchanged.
        if((find_object == find || find_light == find || find_text == find) && object_sel.Count > 1)
        {
            Text label = b["Button_join"].GetComponent<Text>();
            label.text = "join";
            label.color = new Color32(255, 255, 255, 255);
            b["Button_join"].interactable = true;
        }

        if((find_object == find || find_light == find || find_text == find) && object_sel.Count > 1)
        {
            Text label = b["Button_join"].GetComponent<Text>();
            label.text = "unjoin";
            label.color = new Color32(255, 255, 255, 255);
            b["Button_join"].interactable = true;
            if(find_add_pr)
            {
                label.text = "join";
            }
        }
        
        
        // "group" when no item is grouped, "ungroup" when every item is grouped and more than one
        // is selected; a mixed selection leaves the label as it was.
        if(!find_gr)
        {
            Text label = b["Button_group"].GetComponent<Text>();
            label.text = "group";
            label.color = new Color32(255, 255, 255, 255);
            b["Button_group"].interactable = true;
        }
        
        if(find_gr == find && find_0_gr == 0 && object_sel.Count > 1)
        {
            Text label = b["Button_group"].GetComponent<Text>();
            label.text = "ungroup";
            label.color = new Color32(255, 255, 255, 255);
            b["Button_group"].interactable = true;
        }
        
        // These blocks only disable buttons; cancel_select_object turns physic, rotate and scale
        // back on.
        if(find_light == find && (find_object == find || find_switch == find))
        {
            b["Button_physic"].interactable = false;
            b["Button_scale"].interactable = false;
        }
        if(find_switch == find)
        {
            b["Button_rotate"].interactable = false;
        }
        if(find_switch == find && (find_object == find || find_light == find))
        {
            b["Button_rotate"].interactable = false;
            b["Button_scale"].interactable = false;
            
            SendMessage("show_trigger_joint", b["Button_physic"]);
        }
        if(find_light == find || find_text == find)
        {
            b["Button_scale"].interactable = false;
        }

        if(find_player){
            b["Button_scale"].interactable = false;
            b["Button_layer"].interactable = false;
            b["Button_lock"].interactable = false;
            b["Button_erase"].interactable = false;
            b["Button_rotate"].interactable = false;
        }
        
        // Sorting the bound minimums and maximums gives the combined box of all renderers: the
        // first element is the smallest value and the last is the largest.
        float xMax = 0;
        float xMin = 0;
        float yMax = 0; 
        float yMin = 0;
        
        
        List<float> x=new List<float>();
        List<float> y=new List<float>();

        foreach (var item in object_sel)
        {
            Renderer comp = item.GetComponent<Renderer>();
            x.Add(comp.bounds.min.x);
            x.Add(comp.bounds.max.x);
            y.Add(comp.bounds.min.y);
            y.Add(comp.bounds.max.y);
        }
        x.Sort();
        y.Sort();
        xMin = x[0];
        xMax = x[x.Count - 1];
        yMin = y[0];
        yMax = y[y.Count - 1];

        float width = xMax - xMin;
        float height = yMax - yMin;
        float halfX = width * 0.5f;
        float halfY = height * 0.5f;

        // xMax - halfX is the midpoint; for example, xMin -1 and xMax 3 give width 4, half 2,
        // centre 1.
        float xNew = xMax - halfX;
        float yNew = yMax - halfY;

        if(object_sel.Count!=0)
        {
            // z comes from the average of the bounds centres, and x and y are replaced by the
            // midpoint of the combined box.
            Vector3 centers = groupVectors/object_sel.Count;
            centers.x = xNew;
            centers.y = yNew;
            if(Centr.transform.position == centers)
                Drag.reset = false;
            Centr.transform.position = centers;
        }

        // groupVectors collects sums with +=, so it must be cleared here or the next selection's
        // centre would include this one.
        groupVectors = new Vector3(0, 0, 0);
        
        foreach (var item in object_sel)
        {
            // Only unlocked items follow the pivot; locked ones stay under Objects or Special.
            if(item.locked == 0)
                item.gameObject.transform.SetParent(Centr.transform);

            Renderer comp = item.GetComponent<Renderer>();
            // sav_order, ColorButton and lockObj are overwritten for each item, so the last item
            // decides what a new shape and the menus use.
            sav_order = comp.sortingOrder;

            ColorButton.color = item.fillColor1;
            if(item.name == "l" || item.name == "l_edit")
            {
                ColorButton.color = item.outlineColor1;
            }

            lockObj = item.locked;
            load_lock_object();     

            LineRenderer lineadd;
            // Outlines are created on demand in local space; cancel_select_object destroys them
            // again.
            if(item.gameObject.GetComponent<LineRenderer>() == null)
            {
                lineadd = item.gameObject.AddComponent<LineRenderer>();
                lineadd.material = new Material(Shader.Find("Sprites/Default"));
                lineadd.useWorldSpace = false;
                lineadd.startColor = Color.white;
                lineadd.endColor = Color.white;
            }
            else
            {
                lineadd = item.gameObject.GetComponent<LineRenderer>() ;
            }

            lineadd.startColor = Color.white;
            lineadd.endColor = Color.white;
            
            if(item.locked == 1)
            {
                lineadd.startColor = new Color(0.7f, 0.7f, 0.7f);
                lineadd.endColor = new Color(0.7f, 0.7f, 0.7f);
            }
            // The pr colour is checked after the locked colour, so an item that is both locked and
            // has pr above 0 shows yellow.
            if(item.pr > 0)
            {
                lineadd.startColor = new Color(0.9f, 0.9f, 0.1f);
                lineadd.endColor = new Color(0.9f, 0.9f, 0.1f);
            }

            // Widths start at 0 here; the creation methods set them from line_size after
            // selecting.
            lineadd.startWidth = 0;
            lineadd.endWidth = 0;
            lineadd.numCapVertices = 10;

            if(item.name == "l") // костыль для отладки, непонятно почему у линии вершин на одну больше чем обычно
            {
                update_line(lineadd);
            }
            else
            {
                // update_line writes its own positionCount whenever a PolygonCollider2D exists, so
                // vertexCount+1 stays only for items without one.
                lineadd.positionCount = item.vertexCount+1;
                update_line(lineadd);
            }
        }
     }

     /// <summary>
     /// Undoes sel_all_objects: it re-enables buttons, sets sav_order back to the -2000 value,
     /// returns items to their parents and removes the outlines. When hidemenu is true, it also
     /// jumps the menu animation.
     /// </summary>
     private void cancel_select_object(bool hidemenu)  // любое нажатие на экран отменяет выделение
     {
         b["Button_physic"].interactable = true;
         b["Button_rotate"].interactable = true;
         b["Button_scale"].interactable = true;

         sav_order = -2000;

         isSelecting = false;
         foreach (var item in object_sel) // каждый айтем списка объектов, выбранных пальцем
         {
             Renderer comp = item.GetComponent<Renderer>();

             if(item.gameObject.name != "PlayerObj" && item.gameObject.name != "PlayerBike" )
             {
                 if(item.gameObject.name == "s" || item.gameObject.name == "w")
                 {
                    item.gameObject.transform.parent = Special.transform;
                 }
                 else if(item.transform.parent != ObjectPhoto.transform)
                 {
                    item.gameObject.transform.parent = Objects.transform;
                 }
             }
             else
             {
                 item.gameObject.transform.parent = null;
             }

             // Unity's Destroy takes effect at the end of the frame, so the outline can still be
             // found later in the same frame.
             Destroy(item.gameObject.GetComponent<LineRenderer>());
         }
         // Resets the pivot scale before the list is cleared, so the next group starts unscaled.
         Centr.transform.localScale = new Vector3(1, 1, 1);
         object_sel.Clear();
         CancelSelect(); // закрываем опции меню

         if(hidemenu)
         {
             CanvasMenu.GetComponent<Animator>().Play("down_menu_show_b", 2, 1);
         }
     }
}
