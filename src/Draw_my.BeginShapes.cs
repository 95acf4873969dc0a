/*
 * Turns editor toolbar presses and single-finger touches into editor state and new level objects.
 * The trigger_switch_* methods, move_point and sel_pipet pick a tool: they write GB.tool,
 * highlight the tool's button and close the add-object menu, and the switch pickers also swap a
 * sprite. The began* methods run when a touch starts and create an object at mousePos: a selection
 * rectangle, a box, a light, a text or a switch. Each new object is left in GB.Rage. The light,
 * text, switch and box methods then select that object and give it an id. Box and
 * selection-rectangle creation is staged through the shared count field, so one call builds the
 * spline and its first points. OnEnable and OnDisable attach the class's finger handlers to
 * LeanTouch events and detach them again.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Lean;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
public partial class Draw_my : MonoBehaviour
{
    /// <summary>
    /// Picks the checkpoint-switch tool. When GB.DR2Free is 1, only dr_plus runs and GB.tool is
    /// left unchanged. In both cases a live GB.Rage is closed with endObject and the add-object
    /// menu is hidden.
    /// </summary>
    public void trigger_switch_checkpoint()
    {
        if (GB.DR2Free == 1) { dr_plus(); }
        else
        {
            GB.tool = "switch checkpoint";
            set_color(b["Button_switch_checkpoint"]);
            // Clearing pointMarker drops markers left by an earlier tool. AddPoint = 1 is the same
            // flag that move_point resets to 0 when returning to selection.
            GB.pointMarker.Clear();
            AddPoint = 1;
            Image image = b["Button_switch"].GetComponent<Image>();
            // Button_switch shows the sprite of the last chosen switch kind. If the resource path
            // is missing, Resources.Load returns null and the as-cast passes that on as a null
            // sprite.
            image.sprite = Resources.Load("Sprites/editor/switch_checkpoint", typeof(Sprite)) as Sprite;
            // Invoke finds the method by its name string, so renaming MenuAddObj_false breaks this
            // delayed call without a compile error. The call at the end of the method hides the
            // menu at once, and this one repeats it 0.1 s later.
            Invoke("MenuAddObj_false", 0.1f);
            set_color(b["Button_switch"]);
            // Tints the switch label with the same RGBA value that move_point uses for the move
            // label.
            str_image_switch.color = new Color32(255, 198, 000, 255);
        }
        // A destroyed Unity object compares as false here, so endObject only runs on a live
        // GB.Rage.
        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }
        MenuAddObj_false();

    }
    /// <summary>
    /// Follows the same steps as trigger_switch_checkpoint. Only the tool name, the highlighted
    /// button and the sprite loaded onto Button_switch differ.
    /// </summary>
    public void trigger_switch_weather()
    {
        if (GB.DR2Free == 1) { dr_plus(); }else
        {
            GB.tool = "switch weather";
            set_color(b["Button_switch_weather"]);
            GB.pointMarker.Clear();
            AddPoint = 1;
            Image image = b["Button_switch"].GetComponent<Image>();
            image.sprite = Resources.Load("Sprites/editor/switch_weather", typeof(Sprite)) as Sprite;
            Invoke("MenuAddObj_false", 0.1f);
            set_color(b["Button_switch"]);
            str_image_switch.color = new Color32(255, 198, 000, 255);
        }
        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }
        MenuAddObj_false();
    }
    /// <summary>
    /// Follows the same steps as trigger_switch_checkpoint, with the fix tool name, its button and
    /// its sprite.
    /// </summary>
    public void trigger_switch_fix()
    {
        if (GB.DR2Free == 1) { dr_plus(); }else
        {
            GB.tool = "switch fix";
            set_color(b["Button_switch_fix"]);
            GB.pointMarker.Clear();
            AddPoint = 1;
            Image image = b["Button_switch"].GetComponent<Image>();
            image.sprite = Resources.Load("Sprites/editor/switch_fix", typeof(Sprite)) as Sprite;
            Invoke("MenuAddObj_false", 0.1f);
            set_color(b["Button_switch"]);
            str_image_switch.color = new Color32(255, 198, 000, 255);
        }
        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }
        MenuAddObj_false();
    }

    /// <summary>
    /// Restores the move button's look without changing the mode. The sprite follows GB.selmov: 0
    /// gives the plain sprite, 1 gives the _b variant, and any other value leaves the sprite as it
    /// is. The button and label are highlighted only when text_tool shows select or select box.
    /// </summary>
    public void move_point_load()
    {
        Image image = b["Button_move"].GetComponent<Image>();
        if (GB.selmov == 0)
            image.sprite = Resources.Load("Sprites/editor/Button_move", typeof(Sprite)) as Sprite;
        if (GB.selmov == 1)
            image.sprite = Resources.Load("Sprites/editor/Button_move_b", typeof(Sprite)) as Sprite;
        // The single | evaluates both comparisons; on bools the result is the same as with ||.
        if (text_tool.text == "select" |text_tool.text == "select box")
        {
            set_color(b["Button_move"]);
            str_image_mov.color = new Color32(255, 198, 000, 255);
        }
    }
    /// <summary>
    /// Picks the selection tool. GB.selmov 0 means select and 1 means select box; the stored mode
    /// is applied first and then flipped if open_draw is set. Example: selmov 0 with open_draw true
    /// becomes 1, so the method ends on select box with Button_move_b. Selmov 1 becomes 2, is shown
    /// as select and wraps back to 0.
    /// </summary>
    public void move_point () {
		GB.tool = "select";
        Image image = b["Button_move"].GetComponent<Image>();
		if (GB.selmov == 0) {
			GB.tool = "select";
			image.sprite = Resources.Load ("Sprites/editor/Button_move", typeof(Sprite)) as Sprite;
		}
		if (GB.selmov == 1) {
			GB.tool = "select box";
			image.sprite = Resources.Load ("Sprites/editor/Button_move_b", typeof(Sprite)) as Sprite;
		}
		// The toggle only happens while open_draw is true; otherwise the press just re-applies the
		// stored mode.
		if (open_draw) {
			GB.selmov += 1;
			Image move_image = b["Button_move"].GetComponent<Image>();
			if (GB.selmov == 1) {
				GB.tool = "select box";
				move_image.sprite = Resources.Load ("Sprites/editor/Button_move_b", typeof(Sprite)) as Sprite;
			}
			if (GB.selmov == 2) {
				GB.tool = "select";
				move_image.sprite = Resources.Load ("Sprites/editor/Button_move", typeof(Sprite)) as Sprite;
			}
			// Wrapping 2 back to 0 keeps selmov at 0 or 1, the only values the sprite checks here
			// and in move_point_load handle.
			if (GB.selmov == 2)
				GB.selmov = 0;
		}
		// Clearing AddPoint and CreateObj ends any add-point or create state set by the other
		// tools.
		AddPoint = 0;
        CreateObj = 0;
        set_color(b["Button_move"]);

        str_image_mov.color = new Color32(255, 198, 000, 255);

        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }
        MenuAddObj_false();
	}

	/// <summary>
	/// Picks the pipet tool and closes any live GB.Rage, like the other tool pickers, but without
	/// the DR2Free check or a sprite change.
	/// </summary>
	private void sel_pipet()
	{
		GB.tool = "pipet";
		set_color(b["Button_pipet"]);
        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }
        MenuAddObj_false();
	}
    protected virtual void OnEnable()
    {
        // Hook into the events we need
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerUp += OnFingerUp;
        LeanTouch.OnFingerTap += OnFingerTap;
        LeanTouch.OnFingerDrag += OnFingerDrag;
    }
    /// <summary>
    /// Removes exactly the four handlers added in OnEnable, so a disabled or destroyed component
    /// stops receiving LeanTouch events. The two lists must be kept in step.
    /// </summary>
    protected virtual void OnDisable()
    {
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerUp -= OnFingerUp;
        LeanTouch.OnFingerTap -= OnFingerTap;
        LeanTouch.OnFingerDrag -= OnFingerDrag;
    }
    /// <summary>
    /// Starts the selection rectangle on a single-finger touch while drawingLine is set. With count
    /// 0, the first block builds the hidden sel_box spline and raises count to 1. The second block
    /// then runs in the same call, adds the outline and physics parts and leaves count at 2. Later
    /// calls skip both blocks and reach only update_boxSel.
    /// </summary>
    public void beganBoxSel()
    {
        // start_mousePos is recorded even when the finger and drawingLine check below fails.
        start_mousePos = new Vector3(mousePos.x, mousePos.y, pos_z);
        if (LeanTouch.Fingers.Count == 1 & drawingLine)
        {
            if (count == 0)
            {
                addbeganBoxSel = true;
                boxColliderObj = new GameObject();
                boxColliderObj.name = "sel_box";
                boxColliderObj.transform.position = new Vector3(0, 0, pos_z);
                // From here GB.Rage points to the selection spline until another object replaces
                // it.
                GB.Rage = boxColliderObj.AddComponent<RageSpline>();
                GB.Rage.layer = (int)GB.Depth;
                GB.Rage.SetFillColor1(ColorButton.color);
                GB.Rage.SetFill(RageSpline.Fill.Solid);
                // Both starting points sit at the touch position, because start_mousePos was just
                // taken from mousePos, so the shape starts with no area.
                GB.Rage.SetPoint(0, start_mousePos);
                GB.Rage.SetPoint(1, new Vector3(mousePos.x, mousePos.y, pos_z));
                GB.Rage.VertexDensity = 1;
                GB.Rage.SetOutline(RageSpline.Outline.None);
                GB.Rage.SetOutlineWidth(0);
                GB.Rage.corners = RageSpline.Corner.Beak;
                GB.Rage.antiAliasingWidth = 0;
                GB.Rage.SetPhysics(RageSpline.Physics.Polygon);
                GB.Rage.LockPhysicsToAppearence = true;
                GB.Rage.RefreshMeshInEditor(true, true);
                GB.Rage.gameObject.AddComponent<coliss_box>();
                Renderer rend = GB.Rage.GetComponent<Renderer>();
                rend.sortingLayerName = "z " + GB.Rage.layer;
                // A sav_order of -2000 makes the renderer use GB.Order; any other sav_order is
                // used as the sorting order directly.
                if (sav_order == -2000)
                    rend.sortingOrder = GB.Order;
                else
                    rend.sortingOrder = sav_order;
                // Gives this renderer its own material named newMat. When GB.Depth is nonzero, a
                // further copy gets its _Reff int set to 0.
                rend.material = new Material(rend.material);
                rend.material.name = "newMat";
                if (GB.Depth != 0)
                {
                    rend.material = new Material(rend.material);
                    rend.material.SetInt("_Reff", 0);
                }
                // The fill stays hidden; the selection is drawn by the LineRenderer added below.
                GB.Rage.Visible = false;
                count += 1;
            }
            if (count == 1)
            {
                // Adds points at index 1 and then at index 2, both at the current touch position,
                // with their in-control handles at the same spot.
                GB.Rage.AddPoint(count, new Vector3(mousePos.x, mousePos.y, GB.Rage.gameObject.transform.position.z));
                GB.Rage.SetInControlPositionWorldSpace(count, new Vector3(mousePos.x, mousePos.y, GB.Rage.gameObject.transform.position.z));
                count += 1;
                GB.Rage.AddPoint(count, new Vector3(mousePos.x, mousePos.y, GB.Rage.gameObject.transform.position.z));
                GB.Rage.SetInControlPositionWorldSpace(count, new Vector3(mousePos.x, mousePos.y, GB.Rage.gameObject.transform.position.z));
                GB.Rage.RefreshMesh();
                GB.Rage.RefreshMeshInEditor(true, true);
                draw_line = true;

                PolygonCollider2D a = GB.Rage.GetComponent<PolygonCollider2D>();
                // A trigger collider on a kinematic Rigidbody2D lets Unity report overlaps with
                // other colliders while physics never moves the rectangle.
                GB.Rage.PhysicsIsTrigger = true;
                GB.Rage.gameObject.AddComponent<Rigidbody2D>();
                GB.Rage.gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                LineRenderer lr = GB.Rage.gameObject.AddComponent<LineRenderer>();
                lr.material = new Material(Shader.Find("Sprites/Default"));
                lr.useWorldSpace = false;
                lr.startColor = Color.white;
                lr.endColor = Color.white;
                lr.startWidth = 0.3f;
                lr.endWidth = 0.3f;
                lr.numCapVertices = 10;
                // The line gets one more position than the spline has vertices before update_line
                // fills them.
                lr.positionCount = GB.Rage.vertexCount + 1;
                update_line(lr);
                // Replaces the 0.3 widths set above with line_size times the camera's x scale, so
                // the outline follows that scale. For example, line_size 0.1 and scale 3 give 0.3.
                lr.widthMultiplier = line_size * MainCamera.transform.localScale.x;
                lr.startWidth = line_size * MainCamera.transform.localScale.x;
                lr.endWidth = line_size * MainCamera.transform.localScale.x;
                lr.sortingLayerName = "select";
                // Turns off the SFPolygon component on the selection spline.
                GB.Rage.GetComponent<SFPolygon>().enabled = false;

            }
            // Every accepted call reaches this line; once count is 2, it is the only step taken.
            update_boxSel();
        }


    }
    /// <summary>
    /// Starts a solid box named b_edit with the same count staging as beganBoxSel, but without the
    /// drawingLine check. It sets Draw to 1 and CreateObj to 0 and gives the spline physics values
    /// and an id. It then selects the box and puts a friction material on its polygon collider.
    /// update_box is called on every accepted call.
    /// </summary>
    public void beganBox()
    {
        start_mousePos = new Vector3(Draw_my.mousePos.x, Draw_my.mousePos.y, pos_z);
        if (LeanTouch.Fingers.Count == 1)
        {
            Draw = 1;
            CreateObj = 0;
            if (count == 0)
            {
                boxColliderObj = new GameObject();
                boxColliderObj.name = "b_edit";
                boxColliderObj.transform.position = new Vector3(0, 0, pos_z);
                GB.Rage = boxColliderObj.AddComponent<RageSpline>();
                GB.Rage.layer = (int)GB.Depth;
                GB.Rage.SetFillColor1(ColorButton.color);
                GB.Rage.SetFill(RageSpline.Fill.Solid);
                GB.Rage.SetPoint(0, start_mousePos);
                GB.Rage.SetPoint(1, new Vector3(Draw_my.mousePos.x, Draw_my.mousePos.y, pos_z));
                GB.Rage.VertexDensity = 1;
                GB.Rage.SetOutline(RageSpline.Outline.None);
                GB.Rage.SetOutlineWidth(0);
                GB.Rage.corners = RageSpline.Corner.Beak;
                GB.Rage.antiAliasingWidth = 0;
                GB.Rage.SetPhysics(RageSpline.Physics.Polygon);
                GB.Rage.LockPhysicsToAppearence = true;
                GB.Rage.RefreshMeshInEditor(true, true);
                Renderer rend = GB.Rage.GetComponent<Renderer>();
                rend.sortingLayerName = "z " + GB.Rage.layer;
                if (sav_order == -2000)
                    rend.sortingOrder = GB.Order;
                else
                    rend.sortingOrder = sav_order;
                // Logs GB.Order through print each time a new box is created.
                print("ADD Order" + GB.Order);
                // editorF.LightZ receives the layer and the renderer before the renderer's
                // material is copied.
                editorF.LightZ(GB.Rage.layer, rend);
                rend.material = new Material(rend.material);
                rend.material.name = "newMat";
                if (GB.Depth != 0)
                {
                    rend.material = new Material(rend.material);
                    rend.material.SetInt("_Reff", 0);
                }
                // Mass 0, friction 10 and bounce 0 are stored on the spline itself. The collider's
                // material set further down uses friction 1 and bounciness 0.
                GB.Rage.mass = 0;
                GB.Rage.friction = 10;
                GB.Rage.bounce = 0;
                // The id comes from GetId once the spline's settings are in place. The light, text
                // and switch methods likewise call GetId right after selecting.
                GB.Rage.id = GetId(GB.Rage);
                count += 1;
            }
            if (count == 1)
            {
                GB.Rage.AddPoint(count, new Vector3(mousePos.x, mousePos.y, GB.Rage.gameObject.transform.position.z));
                GB.Rage.SetInControlPositionWorldSpace(count, new Vector3(mousePos.x, mousePos.y, GB.Rage.gameObject.transform.position.z));
                count += 1;
                GB.Rage.AddPoint(count, new Vector3(mousePos.x, mousePos.y, GB.Rage.gameObject.transform.position.z));
                GB.Rage.SetInControlPositionWorldSpace(count, new Vector3(mousePos.x, mousePos.y, GB.Rage.gameObject.transform.position.z));
                GB.Rage.RefreshMesh();
                GB.Rage.RefreshMeshInEditor(true, true);
                draw_line = true;
                // This method never adds a LineRenderer, so the one read next must already be on
                // the object after select_object, or lr is null.
                select_object(boxColliderObj, false);
                LineRenderer lr = GB.Rage.gameObject.GetComponent<LineRenderer>();
                lr.widthMultiplier = line_size * MainCamera.transform.localScale.x;
                lr.startWidth = line_size * MainCamera.transform.localScale.x;
                lr.endWidth = line_size * MainCamera.transform.localScale.x;
                lr.sortingLayerName = "select";
                // A new PhysicsMaterial2D named m is made for each box and assigned as the
                // collider's sharedMaterial.
                PhysicsMaterial2D material = new PhysicsMaterial2D();
                material.name = "m";
                material.friction = 1;
                material.bounciness = 0;
                PolygonCollider2D polyCollider = GB.Rage.GetComponent<PolygonCollider2D>();
                polyCollider.sharedMaterial = material;
            }
            update_box();
        }

    }
    /// <summary>
    /// Creates a light at the touch point through editorF.CreateLight, using the button colour and
    /// parenting it under Special. The next two lines use GB.Rage, so CreateLight must leave the
    /// new light there.
    /// </summary>
    public void beganLight()
    {
        start_mousePos = new Vector3(Draw_my.mousePos.x, Draw_my.mousePos.y, pos_z);
        if (LeanTouch.Fingers.Count == 1)
        {
            Draw = 1;
            editorF.CreateLight(mousePos.x, mousePos.y, 0, ColorButton.color, 20, 20, 0, 1, 0, Special.transform, true);
            select_object(GB.Rage.gameObject, false);
            GB.Rage.id = GetId(GB.Rage);
        }
    }
    /// <summary>
    /// Creates a text object at mousePos with z at half of GB.Depth; for example, a depth of 4
    /// gives z 2. It uses the placeholder string Text, the depth as an int, and sav_order unless
    /// sav_order holds -2000, in which case GB.Order is used. The object is parented under Objects.
    /// </summary>
    public void beganText()
    {
        start_mousePos = new Vector3(Draw_my.mousePos.x, Draw_my.mousePos.y, pos_z);
        if (LeanTouch.Fingers.Count == 1)
        {
            Draw = 1;
            int order = 0;
            if (sav_order == -2000)
                order = GB.Order;
            else
                order = sav_order;
            CreateObj = 0;
            editorF.CreateText(new Vector3(mousePos.x, mousePos.y, GB.Depth / 2), 0, ColorButton.color, "Text", (int)GB.Depth, order, 0, Objects.transform, 0, 50);
            select_object(GB.Rage.gameObject, false);
            GB.Rage.id = GetId(GB.Rage);
        }


    }
    /// <summary>
    /// Each beganSwitch* method builds seven trigger lists and puts one default entry into the list
    /// matching its kind; here it is an objects_trigger with m set to 0. The lists always go to
    /// CreateSwitch in the order objects, cameras, missions, sounds, checkpoints, weathers, fixes,
    /// whatever order they were declared in.
    /// </summary>
    public void beganSwitchObj()
    {
        start_mousePos = new Vector3(Draw_my.mousePos.x, Draw_my.mousePos.y, pos_z);
        if (LeanTouch.Fingers.Count == 1)
        {
            Draw = 1;
            List<objects_trigger> objs = new List<objects_trigger>();
            objects_trigger entry = new objects_trigger();
            entry.m = 0;
            objs.Add(entry);
            List<fix_trigger> fixes = new List<fix_trigger>();
            List<camera_trigger> cams = new List<camera_trigger>();
            List<mission_trigger> missions = new List<mission_trigger>();
            List<sound_trigger> sounds = new List<sound_trigger>();
            List<checkpoint_trigger> checkpoints = new List<checkpoint_trigger>();
            List<weather_trigger> weathers = new List<weather_trigger>();
            // Concatenating a List writes its type name to the log, not its entries.
            print("sss " + objs);
            // The switch radius is 5 times the x scale of the first camera in Camera.allCameras; a
            // scale of 2 gives 10.
            float r = 5 * Camera.allCameras[0].transform.localScale.x;

            editorF.CreateSwitch(mousePos.x, mousePos.y, 0, r, ColorButton.color, 0, 0, 0, 0, 0, 0, 0, objs, cams, missions, sounds, checkpoints, weathers, fixes, Special.transform, true, 0);
            select_object(GB.Rage.gameObject, false);
            GB.Rage.id = GetId(GB.Rage);
        }
    }
    /// <summary>
    /// Same as beganSwitchObj, but the single default entry is a camera_trigger with v set to (0,
    /// 0, -1) and f set to 0.
    /// </summary>
    public void beganSwitchCam()
    {
        start_mousePos = new Vector3(Draw_my.mousePos.x, Draw_my.mousePos.y, pos_z);
        if (LeanTouch.Fingers.Count == 1)
        {
            Draw = 1;
            List<objects_trigger> objs = new List<objects_trigger>();
            List<camera_trigger> cams = new List<camera_trigger>();
            camera_trigger entry = new camera_trigger();
            entry.v = new Vector3(0f, 0f ,-1);
            entry.f = 0;
            cams.Add(entry);
            List<fix_trigger> fixes = new List<fix_trigger>();
            List<mission_trigger> missions = new List<mission_trigger>();
            List<sound_trigger> sounds = new List<sound_trigger>();
            List<checkpoint_trigger> checkpoints = new List<checkpoint_trigger>();
            List<weather_trigger> weathers = new List<weather_trigger>();
            print("sss " + cams[0].v);
            float r = 5 * Camera.allCameras[0].transform.localScale.x;

            editorF.CreateSwitch(mousePos.x, mousePos.y, 0, r, ColorButton.color, 0, 0, 0, 0, 0, 0, 0, objs, cams, missions, sounds, checkpoints, weathers, fixes, Special.transform, true, 0);
            select_object(GB.Rage.gameObject, false);
            GB.Rage.id = GetId(GB.Rage);
        }
    }
    /// <summary>
    /// Same as beganSwitchObj, but the single default entry is a mission_trigger with n set to 0.
    /// </summary>
    public void beganSwitchMission()
    {
        start_mousePos = new Vector3(Draw_my.mousePos.x, Draw_my.mousePos.y, pos_z);
        if (LeanTouch.Fingers.Count == 1)
        {
            Draw = 1;
            List<objects_trigger> objs = new List<objects_trigger>();
            List<camera_trigger> cams = new List<camera_trigger>();
            List<mission_trigger> missions = new List<mission_trigger>();
            mission_trigger entry = new mission_trigger();
            entry.n = 0;
            missions.Add(entry);
            List<sound_trigger> sounds = new List<sound_trigger>();
            List<fix_trigger> fixes = new List<fix_trigger>();
            List<checkpoint_trigger> checkpoints = new List<checkpoint_trigger>();
            List<weather_trigger> weathers = new List<weather_trigger>();
            print("sss " + missions[0].n);
            float r = 5 * Camera.allCameras[0].transform.localScale.x;

            editorF.CreateSwitch(mousePos.x, mousePos.y, 0, r, ColorButton.color, 0, 0, 0, 0, 0, 0, 0, objs, cams, missions, sounds, checkpoints, weathers, fixes, Special.transform, true, 0);
            select_object(GB.Rage.gameObject, false);
            GB.Rage.id = GetId(GB.Rage);
        }
    }
    /// <summary>
    /// Same as beganSwitchObj, but the single default entry is a sound_trigger with s set to 0 and
    /// c, d and v set to 1.
    /// </summary>
    public void beganSwitchSound()
    {
        start_mousePos = new Vector3(Draw_my.mousePos.x, Draw_my.mousePos.y, pos_z);
        if (LeanTouch.Fingers.Count == 1)
        {
            Draw = 1;
            List<objects_trigger> objs = new List<objects_trigger>();
            List<camera_trigger> cams = new List<camera_trigger>();
            List<mission_trigger> missions = new List<mission_trigger>();
            List<sound_trigger> sounds = new List<sound_trigger>();
            sound_trigger entry = new sound_trigger();
            entry.s = 0;
            entry.c = 1;
            entry.d = 1;
            entry.v = 1;
            sounds.Add(entry);
            List<fix_trigger> fixes = new List<fix_trigger>();
            List<checkpoint_trigger> checkpoints = new List<checkpoint_trigger>();
            List<weather_trigger> weathers = new List<weather_trigger>();
            float r = 5 * Camera.allCameras[0].transform.localScale.x;
            editorF.CreateSwitch(mousePos.x, mousePos.y, 0, r, ColorButton.color, 0, 0, 0, 0, 0, 0, 0, objs, cams, missions, sounds, checkpoints, weathers, fixes, Special.transform, true, 0);
            select_object(GB.Rage.gameObject, false);
            GB.Rage.id = GetId(GB.Rage);
        }
    }
    /// <summary>
    /// Same as beganSwitchObj, but the single default entry is a checkpoint_trigger with n set to
    /// 0.
    /// </summary>
    public void beganSwitchCheckpoint()
    {
        start_mousePos = new Vector3(Draw_my.mousePos.x, Draw_my.mousePos.y, pos_z);
        if (LeanTouch.Fingers.Count == 1 )
        {
            Draw = 1;
            List<objects_trigger> objs = new List<objects_trigger>();
            List<camera_trigger> cams = new List<camera_trigger>();
            List<mission_trigger> missions = new List<mission_trigger>();
            List<sound_trigger> sounds = new List<sound_trigger>();
            List<checkpoint_trigger> checkpoints = new List<checkpoint_trigger>();
            List<fix_trigger> fixes = new List<fix_trigger>();
            checkpoint_trigger entry = new checkpoint_trigger();
            entry.n = 0;
            checkpoints.Add(entry);
            List<weather_trigger> weathers = new List<weather_trigger>();
            float r = 5 * Camera.allCameras[0].transform.localScale.x;
            // This switch is parented under Objects.transform, unlike the other beganSwitch*
            // methods, which use Special.transform.
            editorF.CreateSwitch(mousePos.x, mousePos.y, 0, r, ColorButton.color, 0, 0, 0, 0, 0, 0, 0, objs, cams, missions, sounds, checkpoints, weathers, fixes, Objects.transform, true, 0);
            select_object(GB.Rage.gameObject, false);
            GB.Rage.id = GetId(GB.Rage);
        }
    }
    /// <summary>
    /// Same as beganSwitchObj, but the single default entry is a weather_trigger with t set to 0.
    /// </summary>
    public void beganSwitchWeather()
    {
        start_mousePos = new Vector3(Draw_my.mousePos.x, Draw_my.mousePos.y, pos_z);
        if (LeanTouch.Fingers.Count == 1)
        {
            Draw = 1;
            List<objects_trigger> objs = new List<objects_trigger>();
            List<camera_trigger> cams = new List<camera_trigger>();
            List<weather_trigger> weathers = new List<weather_trigger>();
            List<fix_trigger> fixes = new List<fix_trigger>();
            weather_trigger entry = new weather_trigger();
            entry.t = 0;
            weathers.Add(entry);
            List<mission_trigger> missions = new List<mission_trigger>();
            List<sound_trigger> sounds = new List<sound_trigger>();
            List<checkpoint_trigger> checkpoints = new List<checkpoint_trigger>();
            float r = 5 * Camera.allCameras[0].transform.localScale.x;
            editorF.CreateSwitch(mousePos.x, mousePos.y, 0, r, ColorButton.color, 0, 0, 0, 0, 0, 0, 0, objs, cams, missions, sounds, checkpoints, weathers, fixes, Special.transform, true, 0);
            select_object(GB.Rage.gameObject, false);
            GB.Rage.id = GetId(GB.Rage);
        }
    }
    /// <summary>
    /// Same as beganSwitchObj, but the single default entry is a fix_trigger with t set to 0 and c
    /// set to 1.
    /// </summary>
    public void beganSwitchFix()
    {
        start_mousePos = new Vector3(Draw_my.mousePos.x, Draw_my.mousePos.y, pos_z);
        if (LeanTouch.Fingers.Count == 1)
        {
            Draw = 1;
            List<objects_trigger> objs = new List<objects_trigger>();
            List<camera_trigger> cams = new List<camera_trigger>();
            List<weather_trigger> weathers = new List<weather_trigger>();
            List<fix_trigger> fixes = new List<fix_trigger>();
            fix_trigger entry = new fix_trigger();
            entry.t = 0;
            entry.c = 1;
            fixes.Add(entry);
            List<mission_trigger> missions = new List<mission_trigger>();
            List<sound_trigger> sounds = new List<sound_trigger>();
            List<checkpoint_trigger> checkpoints = new List<checkpoint_trigger>();
            float r = 5 * Camera.allCameras[0].transform.localScale.x;
            editorF.CreateSwitch(mousePos.x, mousePos.y, 0, r, ColorButton.color, 0, 0, 0, 0, 0, 0, 0, objs, cams, missions, sounds, checkpoints, weathers, fixes, Special.transform, true, 0);
            select_object(GB.Rage.gameObject, false);
            GB.Rage.id = GetId(GB.Rage);
        }
    }


}
