    /*
     * Turns Lean touch events into editor actions on 2D spline objects, driven by the string in
     * GB.tool. OnFingerDown records which finger went down, closes the copy menu and captures the
     * starting values that rotate and scale need. OnFingerDrag then runs every drag frame: it
     * picks the object under the pointer, starts a new shape or box selection on the first frame,
     * and updates the active shape, selection, rotation or scale afterwards. OnFingerUp finishes
     * the current tool, bakes a rotation into the selected splines and opens the copy menu after a
     * tap without dragging. Selection works by parenting objects under Centr, giving each a
     * LineRenderer and listing it in object_sel. CopyObject and PasteObject move clones through
     * the CopyObj holder.
     */
    using System.Collections.Generic;
    using UnityEngine;
    using TMPro;
    using UnityEngine.SceneManagement;
    using System.Linq;
    using Lean;
    
    public partial class Draw_my : MonoBehaviour
    {
      /// <summary>
      /// Runs once per drag frame. The drag flag limits the "start something" block to the first
      /// frame, and OnFingerUp resets it. The Draw flag and the tool string pick which per-frame
      /// update runs afterwards.
      /// </summary>
      public void OnFingerDrag (LeanFinger finger)
      {        
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));      

        //список объектов под мышкой
        RaycastHit2D hit = Physics2D.GetRayIntersection(ray);

        // Whenever the ray crosses at least one collider, the hit chosen by GetObjectTap among all
        // of them replaces the single hit found above.
        RaycastHit2D[] raycastHit = Physics2D.GetRayIntersectionAll(ray);
        if(raycastHit != null && raycastHit.Length > 0)
        {
          hit = GetObjectTap(raycastHit);
        }

        // Marks that this touch moved, so OnFingerUp does not treat it as a tap that opens the
        // copy menu.
        dragm = true;
 
        //создание box select
        if(AddPoint == 0 & finger.IsOverGui == false & Drag.dragging == false & fingersCount == 0 & draw_line == true & GB.tool == "select box" & !pointsList.Contains(mousePos_no_grid)) {
          // A box selection may begin only when the pointer's ungridded position is not already in
          // the point list. The list is cleared on each finger up.
          drawingLine = true;              
        }
             
        //начать создавать обьект
        if(drag == 0 & fingersCount == 0 & finger.IsOverGui == false& draw_line == true) {
          // Reset on each new drag; it becomes true when the press lands on a point or handle.
          hit_Hangle = false;
          if(hit.collider != null)
          {   
            //выбираем обьект
            if(hit.collider.transform.parent != null && AddPoint == 0 & (GB.tool == "select" | GB.tool == "select box") & hit.collider.transform.parent.name != "Centr") {
              // Objects already parented to Centr are the current selection, so they are not
              // selected again here.
              select_object(hit.collider.gameObject, false);
            }
            if(AddPoint == 0 &(GB.tool == "select" | GB.tool == "select box") & (hit.collider.name == "PlayerObj" | hit.collider.name == "PlayerBike")) {
              select_object(hit.collider.gameObject, false);
            }
            //calcel create obj
            if(hit.collider.name.Contains("Point") == true | hit.collider.name.Contains("Handle") == true) {
              // Dragging an existing spline point or handle edits that shape, so the flag blocks
              // creation of a new shape below.
              hit_Hangle = true;
            }
          }

          //создание бокса
          if(hit_Hangle == false & GB.tool == "select box" & drawingLine){
            beganBoxSel();
          }

          // With AddPoint set to 1 the drag creates a new object of the current tool type, unless
          // it began on a handle.
          if(AddPoint == 1 & hit_Hangle == false) {      
            if(GB.tool == "polygon") {
              CreatePolygon();
            }
            if(GB.tool == "box") {
              beganBox();
            }
            if(GB.tool == "circle") {
              beganCircle();
            }
            if(GB.tool == "line") {
              beganLine();
            }
          }
          // Blocks this block until OnFingerUp sets drag back to 0.
          drag = 1;
        }

        // Requires exactly one touching finger, so a second finger stops resizing the selection
        // box.
        if(fingersCount == 0 & Lean.LeanTouch.Fingers.Count == 1 & GB.tool == "select box" & drawingLine) {
          update_boxSel();            
        }

        // Draw == 1 means a shape is being built. Each frame resizes or reshapes it for the active
        // tool, again only with one finger down.
        if(fingersCount == 0 & Lean.LeanTouch.Fingers.Count == 1 & Draw == 1) { 

          if(GB.tool == "polygon") {
            update_polygon();
          }

          if(GB.tool == "box") {
            update_box();
          }

          if(GB.tool == "circle") {
            update_circle();
          }

          if(GB.tool == "line") {
            update_line_add();
          }

          if(GB.tool == "light") {
            update_light();
          }

          if(GB.tool == "text") {
            update_text();
          }

          if(GB.tool == "switch object" | GB.tool == "switch camera" | GB.tool == "switch mission" | GB.tool == "switch sound" | GB.tool == "switch checkpoint" | GB.tool == "switch weather" | GB.tool == "switch fix") {
            update_switch();
          }
        }              

        if(finger.IsOverGui == false & fingersCount == 0 & GB.tool == "rotate" & draw_line == true) {
          
          Vector3 screenPos = Camera.main.WorldToScreenPoint(Centr.transform.position);
          Vector3 dir = Input.mousePosition - screenPos;
          // Pointer angle around Centr in screen space, in degrees, from Atan2 (range -180 to
          // 180).
          float cAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
          // baseAngle was set on finger down as the pointer angle minus Centr's rotation at that
          // moment, so the selection keeps its current angle and turns by how far the pointer has
          // swept since the press.
          float angle = cAngle - baseAngle;
          if(GB.Grid_on) { 
            // Grid snapping uses steps of grid*40 degrees. Example: GB.Grid 0.5 gives 0.45, so the
            // step is 18°; a raw angle of 50° gives Round(2.78) = 3, which snaps to 54°.
            float grid = GB.Grid/1.1111112f;
            Centr.transform.localRotation = Quaternion.AngleAxis(Mathf.Round(angle / (grid*40)) * (grid*40), Vector3.forward);
          }
          else {
            Centr.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
          }
          // Each selected object's outline LineRenderer is refreshed so it follows the new
          // rotation.
          foreach(RageSpline obj in object_sel) {
            LineRenderer line = obj.gameObject.GetComponent<LineRenderer>();
            update_line (line);
          }
        }

        // Scale: the selection's half diagonal grows with the finger's distance from Centr; the
        // grid snaps it to whole grid steps.
        if(finger.IsOverGui == false & fingersCount == 0 & GB.tool == "scale" & draw_line == true & object_sel.Count > 0) {
          // The half diagonal scales with the ratio of the current to the starting pointer
          // distance from Centr. Example: hypotenuse 5, start distance 2, current distance 4 gives
          // hypotenuse2 = 10.
          hypotenuse2 = hypotenuse * Vector2.Distance(Centr.transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition)) / distance_st;
          if(GB.Grid_on) {
            // Snaps to a whole number of grid steps and never below one step. With grid 1, a value
            // of 0.3 becomes 1.
            hypotenuse2 = Mathf.Max(1, Mathf.Round(hypotenuse2 / GB.Grid)) * GB.Grid;
          }
          // Scale is applied relative to Centr's scale at finger down. In the example above, 10/5
          // doubles sav_scale.
          Centr.transform.localScale = sav_scale * (hypotenuse2 / hypotenuse);
          update_line_mes();
        }

          //select obj mouse------------------------------------
           
          if(AddPoint == 0 & finger.IsOverGui == false & Drag.dragging == false & fingersCount == 0 & draw_line == true & GB.tool == "select") {
            // In select mode the path the finger traces is drawn with lineDraw, adding a point
            // only when the ungridded pointer position is new.
            if(pointsList.Contains(mousePos_no_grid) == false){
              pointsList.Add(mousePos_no_grid);   
              lineDraw.positionCount = pointsList.Count;
              lineDraw.SetPosition(pointsList.Count - 1,pointsList[pointsList.Count - 1]); 
              // Width follows the camera's x scale, so the trace stays the same on-screen
              // thickness at any zoom.
              lineDraw.widthMultiplier = 0.3f*MainCamera.transform.localScale.x;
              lineDraw.startWidth = 0.3f*MainCamera.transform.localScale.x;
              lineDraw.endWidth = 0.3f*MainCamera.transform.localScale.x;  
              lineDraw.sortingLayerName = "select";
            } 
            if(hit.collider != null)
            {   
            //выбираем обьект
              if(hit.collider.tag == "drag" && hit.collider.transform.parent.name != "Centr" & hit.collider.GetComponent<LineRenderer>() == null) {

                RageSpline myObj = hit.collider.GetComponent<RageSpline>();
                // Only objects on the layer being edited (GB.Depth) can join the selection.
                if(GB.Depth == myObj.layer) {           
                  object_sel.Add(myObj);  
                  sel_all_objects(false);                
                }

              }
              if(hit.collider.tag == "player" & (hit.collider.name == "PlayerObj" | hit.collider.name == "PlayerBike") & hit.collider.GetComponent<LineRenderer>() == null) {

                RageSpline myObj = hit.collider.GetComponent<RageSpline>();
                if(GB.Depth == myObj.layer) {           
                  object_sel.Add(myObj);  
                  sel_all_objects(false);                
                }
              }
            }                  
          }
        }


      /// <summary>
      /// Adds one object to the selection while a box selection is in progress. It follows the same
      /// rules as the select path: not already under Centr, no selection outline, and on the
      /// current depth layer.
      /// </summary>
      public void select_object_box(GameObject hitray){       
            
        if(hitray.transform.parent.name != "Centr" & hitray.GetComponent<LineRenderer>() == null & drawingLine){
          RageSpline myObj = hitray.GetComponent<RageSpline>();
          if(GB.Depth == myObj.layer) {           
            object_sel.Add(myObj);  
            sel_all_objects(false);                
          }
        }
      }

      public void cancel_object_box(GameObject hitray){

        // Works on selected objects only (parented to Centr and outlined) while a box selection is
        // running, and undoes their selection.
        if(hitray.transform.parent.name == "Centr" & hitray.GetComponent<LineRenderer>() != null & addbeganBoxSel & drawingLine){            
          int idGroup = hitray.GetComponent<RageSpline>().group;
          // A group id above zero means the whole group was selected together, so every member
          // listed in all_group for that id is released.
          if(idGroup > 0) {
              //delete sel obj in list             
              object_sel.Remove(hitray.GetComponent<RageSpline>());

              //take to parent all obj from group
              foreach(int k in all_group[idGroup].g) {                
                  // The parameter is reused as the loop variable, so every step below acts on the
                  // current group member.
                  hitray = all_object[k].gameObject;

                  Renderer rend = hitray.GetComponent<Renderer>();   
                  //wheel and shadow in Special
                  if(hitray.gameObject.name != "PlayerObj" & hitray.gameObject.name != "PlayerBike") {
                    if(hitray.gameObject.name == "s" | hitray.gameObject.name == "w") {
                      hitray.gameObject.transform.parent = Special.transform;
                    }  
                    else {
                      hitray.gameObject.transform.parent = Objects.transform;
                    }
                  }
                  else {                  
                    hitray.gameObject.transform.parent = null; 
                  }
                  // Removing the outline is what marks the object as unselected for the selection
                  // checks in this class.
                  Destroy(hitray.gameObject.GetComponent<LineRenderer>());

                  //reset scale
                  Centr.transform.localScale = new Vector3(1f,1f,1f);

                  object_sel.Remove(hitray.GetComponent<RageSpline>()); 
              }
              
          }
          else {
            //delete sel obj in list
            Renderer rend = hitray.GetComponent<Renderer>();
            // Same release steps for a single ungrouped object.
            if(hitray.gameObject.name != "PlayerObj" & hitray.gameObject.name != "PlayerBike") {
                if(hitray.gameObject.name == "s" | hitray.gameObject.name == "w") {
                  hitray.gameObject.transform.parent = Special.transform;
                  
                }  
                else {
                  hitray.gameObject.transform.parent = Objects.transform;
                }
            }
            else {                  
              hitray.gameObject.transform.parent = null; 
            }
            Destroy(hitray.gameObject.GetComponent<LineRenderer>());

            //reset scale
            Centr.transform.localScale = new Vector3(1f,1f,1f);
            object_sel.Remove(hitray.GetComponent<RageSpline>());
          
          }
        }        
      }

      /// <summary>
      /// Hides the copy menu and returns the group, join, copy and paste buttons to their grey,
      /// non-interactable state with default labels. The paste button is enabled again in
      /// OnFingerUp when the clipboard holds objects.
      /// </summary>
      private void cancelMenuCopy(){
        MenuCopy.SetActive(false);
 
        UnityEngine.UI.Text groupText = b["Button_group"].GetComponent<UnityEngine.UI.Text>();
        groupText.text = "group";
        groupText.color = new Color32(140,140,140,255);
        b["Button_group"].interactable = false;

        UnityEngine.UI.Text joinText = b["Button_join"].GetComponent<UnityEngine.UI.Text>();
        joinText.text = "join";
        joinText.color = new Color32(140,140,140,255);
        b["Button_join"].interactable = false;        

        b["Button_copy"].GetComponent<UnityEngine.UI.Text>().color = new Color32(140,140,140,255);
        b["Button_copy"].interactable = false;

        b["Button_paste"].GetComponent<UnityEngine.UI.Text>().color = new Color32(140,140,140,255);
        b["Button_paste"].interactable = false;

      }

      /// <summary>
      /// Runs once per finger press. It decides whether the press belongs to the canvas or the UI
      /// and records the starting values that the drag and release handlers use.
      /// </summary>
      public void OnFingerDown (LeanFinger finger)
        {
        drawingLine = false;
        // The first branch sets open_draw to true, so the second branch always runs. Each press
        // therefore ends with open_draw false and open_draw_sbros scheduled 0.5 s later. A pending
        // call is cancelled only when open_draw was false on entry.
        if(open_draw == false) { 
          CancelInvoke("open_draw_sbros");
          open_draw = true;
        }
        if(open_draw == true) {           
          open_draw = false; 
          Invoke("open_draw_sbros", 0.5f); 
        }


        if(finger.IsOverGui == false) {
          // The finger's index becomes fingersCount. Any later finger has a nonzero index, which
          // turns off drawing checks and stops Drag.dragging.
          fingersCount = finger.Index;
          cancelMenuCopy();
          if(fingersCount > 0) { Drag.dragging = false; }
          draw_line = true;
          upMenu = true;
        }
        else {
          upMenu = false;
        }

        // Creation for these tools starts 0.1 s after the press through Invoke rather than
        // immediately.
        if(finger.IsOverGui == false & fingersCount == 0 & GB.tool == "light") {                       
          Invoke("beganLight", 0.1f);                    
        }

        if(finger.IsOverGui == false & fingersCount == 0 & GB.tool == "switch object") {                       
          Invoke("beganSwitchObj", 0.1f);                    
        }
        if(finger.IsOverGui == false & fingersCount == 0 & GB.tool == "switch camera") {                       
          Invoke("beganSwitchCam", 0.1f);                    
        }
        if(finger.IsOverGui == false & fingersCount == 0 & GB.tool == "switch mission") {                       
          Invoke("beganSwitchMission", 0.1f);                    
        }
        if(finger.IsOverGui == false & fingersCount == 0 & GB.tool == "switch sound") {                       
          Invoke("beganSwitchSound", 0.1f);                    
        }
        if(finger.IsOverGui == false & fingersCount == 0 & GB.tool == "switch checkpoint") {                       
          Invoke("beganSwitchCheckpoint", 0.1f);                    
        }
        if(finger.IsOverGui == false & fingersCount == 0 & GB.tool == "switch weather") {                       
          Invoke("beganSwitchWeather", 0.1f);                    
        }
        if(finger.IsOverGui == false & fingersCount == 0 & GB.tool == "switch fix") {                       
          Invoke("beganSwitchFix", 0.1f);                    
        }

        if(finger.IsOverGui == false & fingersCount == 0 & GB.tool == "text") {                       
          Invoke("beganText", 0.1f);                    
        }

        if(finger.IsOverGui == false & GB.tool == "rotate") {

          Vector3 pos = Camera.main.WorldToScreenPoint(Centr.transform.position); 
          Vector3 dir = Input.mousePosition - pos;          
    
          // Pointer angle around Centr on screen.
          baseAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;         
          // Subtracting Centr's current z rotation lets OnFingerDrag add only the swept angle to
          // the existing rotation.
          baseAngle -= Mathf.Atan2(Centr.transform.right.y, Centr.transform.right.x) * Mathf.Rad2Deg;
        }

        if(finger.IsOverGui == false & GB.tool == "scale") {


          Vector3 posMs = new Vector3(0,0,0);

          // The pointer is projected onto the z = 0 plane. If the ray misses the plane, posMs
          // stays at the origin.
          Plane plane = new Plane(new Vector3(0,0,1), Vector3.zero);
          Ray R = Camera.main.ScreenPointToRay(Input.mousePosition);    
          float rayDistance = 0;
          if (plane.Raycast(R, out rayDistance)){
              posMs = R.GetPoint(rayDistance);
          }

          Vector2 CenterScale = Centr.transform.position;
          // Starting pointer distance from Centr; OnFingerDrag divides by it to get the scale
          // ratio.
          distance_st = Vector2.Distance( CenterScale, posMs );

          // Extents start at zero, so the box always contains each object's own origin.
          float left_sc = 0;
          float right_sc = 0;
          float bottom_sc = 0;
          float top_sc = 0;
          //сравниваем размер 
          foreach(RageSpline obj in object_sel) {


          // Bounds are measured relative to each object's position and merged across the
          // selection.
          PolygonCollider2D coll = obj.gameObject.GetComponent<PolygonCollider2D>();
          if(coll.bounds.min.x - coll.transform.position.x  < left_sc) { left_sc = coll.bounds.min.x - coll.transform.position.x;
          }
          if(coll.bounds.max.x - coll.transform.position.x  > right_sc) { right_sc = coll.bounds.max.x - coll.transform.position.x;}
          if(coll.bounds.min.y - coll.transform.position.y  < bottom_sc) { bottom_sc = coll.bounds.min.y - coll.transform.position.y;}
          if(coll.bounds.max.y - coll.transform.position.y > top_sc) { top_sc = coll.bounds.max.y - coll.transform.position.y;}
          }

            float col_width = right_sc- left_sc;
            float col_height = top_sc- bottom_sc;

            float col_width_gr = col_width*0.5f;
            float col_height_gr = col_height*0.5f;

            print("weight_gr "+col_width_gr+"newheight "+col_height_gr);

            // Half the diagonal of the merged box. Example: left -2, right 4, bottom -1, top 3
            // gives halves 3 and 2, so the hypotenuse is √13 ≈ 3.61.
            hypotenuse = (float)System.Math.Sqrt((double)(col_width_gr * col_width_gr + col_height_gr * col_height_gr));
            print("hypotenuse "+hypotenuse);
            // Centr's scale at press time; drag frames multiply it instead of stacking on their
            // own results.
            sav_scale = Centr.transform.localScale;


        }

        }

      /// <summary>
      /// Ends the current gesture: finishes the active tool, bakes a rotation into the splines, and
      /// clears the traced selection path at the end.
      /// </summary>
      public void OnFingerUp (LeanFinger finger)
        {                  
        
        if(finger.IsOverGui == false) {  
          drag = 0;
          // A release with no drag (dragm false), with open_draw still true and fewer than two
          // fingers, is treated as a tap and opens the copy menu at the pointer.
          if(open_draw == true & dragm == false & Lean.LeanTouch.Fingers.Count < 2) {
            MenuCopy.transform.position = Input.mousePosition;
            MenuCopy.SetActive(true);
            if(object_sel.Count > 0) {        
              sel_all_objects(false);
            }

            // Paste becomes available only when the CopyObj holder contains at least one spline,
            // including inactive ones.
            if(CopyObj.GetComponentsInChildren<RageSpline>(true).Length > 0) {
              UnityEngine.UI.Text text = b["Button_paste"].GetComponent<UnityEngine.UI.Text>();
              text.color = new Color32(255,255,255,255);
              b["Button_paste"].interactable = true;
            }
          }
        }


        draw_line = false;      

        // dragm stays set while a second finger remains down, so lifting one of two fingers does
        // not count as a tap.
        if(Lean.LeanTouch.Fingers.Count < 2) {
          dragm = false;
        }

        if(finger.IsOverGui == false) {
          if(GB.tool == "polygon" | GB.tool == "select") {
            // Polygon and select only close the current stroke and advance count.
            if(Draw == 1) {
              Draw = 0;
              count++;
            }      
          }
        }

        if(finger.IsOverGui == false & GB.tool == "line" & Draw == 1) {   
          print("ENDED"+GB.pointMarker.Count);     
          Draw = 0;
          count++;
        }

        if(finger.IsOverGui == false & GB.tool == "box" & Draw == 1) {        
          // A finished box is registered through add_obj with type "b" and the build state is
          // reset.
          add_obj("b");
          draw_line = true;
          count = 0;
          Draw = 0;
        }

        if(finger.IsOverGui == false & GB.tool == "select box") {    
          // When a selection rectangle was drawn (count > 0), its GB.Rage object is destroyed and
          // box-select mode is left.
          if(count > 0) { addbeganBoxSel = false; Destroy(GB.Rage.gameObject);}
          count = 0;
        }

        if(finger.IsOverGui == false & GB.tool == "circle" & Draw == 1) {                    

          add_obj("c");
          draw_line = true;
          // A finished circle is registered and then selected through boxColliderObj.
          select_object(boxColliderObj, false);
          count = 0;
          Draw = 0;
        }

        if(finger.IsOverGui == false & (GB.tool == "light" | GB.tool == "text") & Draw == 1) {                                
          draw_line = true;
          count = 0;
          Draw = 0;
        }

        if(finger.IsOverGui == false & (GB.tool == "switch object" | GB.tool == "switch camera" | GB.tool == "switch mission" | GB.tool == "switch sound" | GB.tool == "switch checkpoint" | GB.tool == "switch weather" | GB.tool == "switch fix") & Draw == 1) {                                
          draw_line = true;
          count = 0;
          Draw = 0;
        }


        // Bakes Centr's rotation into each selected object so that Centr can return to zero
        // rotation.
        if(finger.IsOverGui == false & GB.tool == "rotate") {
          Vector3 euler = new Vector3(Centr.transform.eulerAngles.x,
            Centr.transform.eulerAngles.y,
            Centr.transform.eulerAngles.z);

          foreach(RageSpline obj in object_sel) {

              //sel MeshFilder
            if(obj.name == "s" | obj.name == "t" | obj.name == "PlayerObj") {
              obj.transform.localPosition = obj.transform.position - Centr.transform.position;
              obj.transform.eulerAngles += euler;
            }
            if(obj.name != "s" & obj.name != "t" & obj.name != "PlayerObj") {
              RageSplinePoint[] points = obj.spline.points;
              RageSplinePoint[] temp_points = new RageSplinePoint[points.Length];
              temp_points = points;

              RageSplinePoint[] new_point = new RageSplinePoint[points.Length];

              Vector3[] point_pos = new Vector3[points.Length]; 
              Vector3[] in_pos = new Vector3[points.Length]; 
              Vector3[] out_pos = new Vector3[points.Length]; 

              // World positions of every point and both control handles are captured while Centr
              // is still rotated.
              for (int i = 0; i <  points.Length; i++) {                
                point_pos[i] = obj.transform.TransformPoint(points[i].point);
                in_pos[i] = obj.GetInControlPositionWorldSpace(i);
                out_pos[i] = obj.GetOutControlPositionWorldSpace(i);
              }
              
              // Centr's rotation is zeroed so that converting the captured world positions back to
              // local space builds the rotation into the point data.
              Centr.transform.eulerAngles = new Vector3(0f, 0f, 0f);  
              
              // After this write-back the spline looks the same in the world, but its transform is
              // no longer rotated by Centr.
              for (int i = 0; i <  points.Length; i++) {                            
                points[i].point = obj.transform.InverseTransformPoint( point_pos[i] );
                obj.SetInControlPositionWorldSpace(i, in_pos[i]);
                obj.SetOutControlPositionWorldSpace(i, out_pos[i]);
              }
            
              obj.RefreshMeshInEditor(true, true, true);

              LineRenderer line = obj.gameObject.GetComponent<LineRenderer>();
              update_line (line);

              // Centr's rotation is restored so the next object in the loop is captured under the
              // same rotation.
              Centr.transform.eulerAngles = euler;
            }
          }
          // Finally Centr is left unrotated, because every object now carries the rotation in its
          // own data.
          Centr.transform.eulerAngles = new Vector3(0f, 0f, 0f);          
        }

        // Clears the traced select path so the next gesture starts empty; OnFingerDrag's
        // duplicate-point checks rely on this.
        lineDraw.positionCount = 0;  
        pointsList.Clear();
      }


      /// <summary>
      /// Orthographic zoom that moves this transform toward zoomTowards by amount/orthographicSize.
      /// Example: size 10 and amount 2 move it 20% of the way and change the size to 8.
      /// </summary>
      void ZoomOrthoCamera (Vector3 zoomTowards, float amount) {
        float multiplier = (1.0f / Camera.main.orthographicSize * amount);

        // At exactly size 1 or 20 (the clamp limits) no panning happens, only the size change,
        // which the clamp then cancels.
        if(Camera.main.orthographicSize != 20 & Camera.main.orthographicSize != 1) { 
            transform.position += (zoomTowards - transform.position) * multiplier;
        }                
        Camera.main.orthographicSize -= amount ;
        Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, 1f, 20f);
      }


      /// <summary>
      /// Highlights a button: resets its rotation, enlarges it to 2.2, makes its label orange and,
      /// when tr is true and the button is active, sends it "Shake".
      /// </summary>
      void scale_button(UnityEngine.UI.Button bt, bool tr) {
        bt.transform.eulerAngles = new Vector3(0f,0f,0f);            
        bt.transform.localScale = new Vector3(2.2f,2.2f,2.2f);
        bt.GetComponentInChildren<UnityEngine.UI.Text>().color = new Color32(255,132,0,255);
        if(bt.isActiveAndEnabled & tr == true) {
          bt.SendMessage("Shake");
        } 
      }

      /// <summary>
      /// Returns a button to scale 2 with a white label, undoing scale_button.
      /// </summary>
      void norm_button(UnityEngine.UI.Button bt) {
        bt.transform.localScale = new Vector3(2f,2f,2f);
        bt.GetComponentInChildren<UnityEngine.UI.Text>().color = new Color32(255,255,255,255);
      }

      /// <summary>
      /// Invoked 0.2 s after copy or paste to close the copy menu.
      /// </summary>
      void TimCopy () {
        cancelMenuCopy();      
      }

      /// <summary>
      /// Copies the current selection into the CopyObj holder. It clones Centr, drops references
      /// that point outside the copied set, and moves the copies under CopyObj.
      /// </summary>
      public void CopyObject() {    
        Invoke("TimCopy", 0.2f); 

        //удаляем старые обЪекты
        RageSpline[] inChild = CopyObj.GetComponentsInChildren<RageSpline>(true);
        // While GB.loadObject is true, the old clipboard contents are kept and the new copies are
        // added beside them.
        if(GB.loadObject == false) {
          // del old obj
          foreach(RageSpline obj in inChild) {
            Destroy(obj.gameObject);
          }
        }
        
        // The holder is placed at Centr's x and y at z 0, so the copies keep their layout relative
        // to the selection centre.
        CopyObj.transform.position = new Vector3(Centr.transform.position.x,Centr.transform.position.y, 0f);     

        GameObject cop = Instantiate(Centr, new Vector3(Centr.transform.position.x,Centr.transform.position.y, Centr.transform.position.z), CopyObj.transform.rotation);  
        cop.name = "cop";
        cop.transform.SetParent(CopyObj.transform);  

        //удаляем лишние ссылки   
        foreach(RageSpline obj in cop.GetComponentsInChildren<RageSpline>(true)) {

          // For a wheel ("w"), o1 and o2 are set to 0 when the id they hold does not belong to any
          // copied spline.
          if(obj.name == "w") {
            int o1_found = 0; int o2_found = 0;
            foreach(RageSpline wheel in cop.GetComponentsInChildren<RageSpline>(true)) {
              if(obj.o1 == wheel.id) {
                o1_found = 1;
              }
              if(obj.o2 == wheel.id) {
                o2_found = 1;
              }
            }
            if(o1_found == 0) {
              obj.o1 = 0;
            }
            if(o2_found == 0) {
              obj.o2 = 0;
            }
          }
          else {

            // Switch targets missing from the copy are collected first and removed after the scan,
            // so the indexed loop does not skip entries.
            List<RageSpline> del_wh = new List<RageSpline>();
            int dl = obj.SwSpine.Count;
            if(dl > 0) {
              for(int sw = 0; sw < dl; sw++) {  
                int swx = 0;
                foreach(RageSpline swp in cop.GetComponentsInChildren<RageSpline>(true)) {
                  if(obj.SwSpine[sw].id == swp.id) {
                    swx = 1;  
                  }    
                }
                if(swx == 0) {
                  del_wh.Add(obj.SwSpine[sw]);
                }
              }
              for(int sw = 0, n = del_wh.Count; sw < n; ++sw) {  
                obj.SwSpine.Remove(del_wh[sw]);
              }
            }
          }
        }
        
        // PlayerObj is not moved, so it stays under the clone and is destroyed with it.
        foreach(RageSpline obj in cop.GetComponentsInChildren<RageSpline>(true)) {
          if(obj.name != "PlayerObj") {
            obj.transform.parent = CopyObj.transform;    
          }      
        }
        Destroy(cop);
      }

      /// <summary>
      /// Pastes the clipboard at the camera's x and y as a new selection under Centr, giving each
      /// copy a fresh id and remapping parent, group and switch references.
      /// </summary>
      public void PasteObject() {

        if( CopyObj.GetComponentsInChildren<RageSpline>(true).Length > 0) {
          Invoke("TimCopy", 0.2f);   

          //отмена всех выборов
          cancel_select_object(false);

          float mcam_pos_z = MainCamera.transform.position.z;
          // Instantiating the holder itself leaves the clipboard untouched, so the same contents
          // can be pasted again.
          GameObject cop = Instantiate(CopyObj, new Vector3(MainCamera.transform.position.x,MainCamera.transform.position.y,0f), CopyObj.transform.rotation);  
          cop.name = "cop";
          cop.transform.parent = Centr.transform;  

          RageSpline[] inChild = cop.GetComponentsInChildren<RageSpline>(true);
          int group = -1;
          int jbox = -1;

          int pr_id = 0;
           foreach(RageSpline col in inChild) {
            col.transform.parent = Centr.transform;           
            object_sel.Add(col);

            int saveId = col.id;

            // A fresh id from GetId; saveId keeps the copied id for remapping references.
            col.id = GetId(col);

            // An object whose pr equals its own old id takes its new id as pr, and that id is
            // remembered in pr_id for the fix-up loop below.
            if(saveId == col.pr) {
              pr_id = col.id;
              col.pr = pr_id;
            }
            Renderer rend = col.GetComponent<Renderer>();  

            
            int layer = col.layer;
            // The sorting layer name is built from the object's layer number, for example layer 2
            // gives "z 2".
            rend.sortingLayerName = "z "+layer;
            col.layer = layer;

            if(col.name == "t") {    
              TextMeshPro textm = col.GetComponentInChildren <TextMeshPro>();
              Renderer rend_txt = textm.GetComponent<Renderer>();
              rend_txt.sortingOrder = rend.sortingOrder;

              rend_txt.sortingLayerName = rend.sortingLayerName;
            }
            else {
              // Non-text objects go through editorF.LightZ, and their SFPolygon is enabled only on
              // layer 0.
              editorF.LightZ(layer, rend);
            
            if(col.GetComponent<SFPolygon>()) {
              if(layer != 0) { col.GetComponent<SFPolygon>().enabled = false;}
              else { col.GetComponent<SFPolygon>().enabled = true;}
            }
            }


            //group
            if(col.group > 0) {
              // group holds the last old group id seen. The first object of an old group gets a
              // new id from GetIdGroup and a new groupClass entry, and the following objects with
              // the same old id join that entry. Members are merged only while they come one after
              // another; if the old group appears again later, it gets another new id.
              if(col.group != group) {
                group = col.group;

                //gen new all_id box
                int idBox = GetIdGroup(col);

                jbox = idBox;

                groupClass data = new groupClass();
                col.group = idBox;                                        
                data.g.Add(col.id);
                all_group.Add(idBox, data);
              }
              else {
                int idb = jbox;

                groupClass data = new groupClass();
                col.group = idb;                                        
                data.g.Add(col.id);
                 all_group[idb].g.Add(col.id);
              }
            }

            //generate new id linkWheel and Switch
            if(col.SwSpine.Count > 0) {
              // Switch links whose o1 or o2 pointed at this object's old id are rewritten to its
              // new id before the switch line is redrawn.
              for(int i = 0; i < col.SwSpine.Count; i++) {  //перебираем 
                if(saveId == col.SwSpine[i].o1) {
                  col.SwSpine[i].o1 = col.id;
                }
                if(saveId == col.SwSpine[i].o2) {
                  col.SwSpine[i].o2 = col.id;
                }
              }
              SendMessage("Update_line_switch", col);
            }

          }

          // Objects with mass 0 and a nonzero pr are pointed at the last pr_id set in the loop
          // above, or 0 if none was.
          foreach(RageSpline col in inChild) {      
            if(col.mass == 0 & col.pr > 0) {
              col.pr = pr_id;
            }
          }
          
          Destroy(cop);  
          // Unless GB.loadObject is set, the pasted objects are selected through sel_all_objects.
          if(GB.loadObject == false) {          
            sel_all_objects(false);
          }        
        }
      }
    }
