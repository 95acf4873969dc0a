/*
 * Wires up the level editor's toolbar and tool state. Start indexes MenuButtons by GameObject name
 * into the dictionary b, attaches every click and slider handler, and replays the tool already
 * stored in GB.tool. Each tool method follows the same steps: set GB.tool, clear GB.pointMarker,
 * set AddPoint (and CreateObj for some tools), highlight its button, and finish any object held in
 * GB.Rage through endObject. Picking a shape or switch tool also swaps the sprite on Button_draw
 * or Button_switch, and sel_draw and trigger_switch later read that sprite's name to pick the tool
 * again. Leaving the level subscribes SceneUnloaded, which destroys the Objects and Special roots
 * kept alive by DontDestroyOnLoad in Start and then unsubscribes itself.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.SceneManagement;




public partial class Draw_my : MonoBehaviour {

    public void DeleteObject()
    {
      
        // The popup gets a four-slot array: the question in slot 0 and the button labels in slots
        // 1 and 3. Whatever handles show_popup, reached through SendMessage on this GameObject,
        // decides what each answer does.
        object[] message = new object[4];
        message[0] = "Are you sure want to remove this object?";
        message[1] = "no";
        message[2] = "";
        message[3] = "yes";
		// Blur is switched on behind the popup and is not switched off in this method.
		GetComponent<RapidBlurEffect>().enabled = true;
        SendMessage("show_popup", message);
    }


    /// <summary>
    /// Slider listener. It writes the value to the label, stores it in GB.Depth, and moves the
    /// camera's local z to that value while keeping x and y. The "#0" format rounds, so 12.6 shows
    /// as "13".
    /// </summary>
    public void ValueChangeDEPTH()
    {
        // The children are fetched again on each change. Index 0 is the first Text found, inactive
        // ones included, and it is taken as the value label.
        text_DEPTH = DEPTH.transform.GetComponentsInChildren<Text>(true);
        text_DEPTH[0].text = DEPTH.value.ToString("#0");

        GB.Depth = DEPTH.value;
        MainCamera.transform.localPosition = new Vector3(MainCamera.transform.localPosition.x, MainCamera.transform.localPosition.y, (DEPTH.value));


    }
    public void ValueChangeORDER()
    {
        text_ORDER = ORDER.transform.GetComponentsInChildren<Text>(true);
        text_ORDER[0].text = ORDER.value.ToString("#0");

        // The cast drops any fraction toward zero, so 3.7 is stored as 3.
        GB.Order = (int)ORDER.value;

        sav_order = -2000;
    }

    //end object
    void st_polygon_button()
    {
        // Runs through Invoke after the create button is pressed. Unity's null check on GB.Rage
        // also treats a destroyed object as absent.
        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }
    }

    public void end_polygon_button()
    {
        // Invoke finds the method by its string name, so renaming st_polygon_button would stop
        // this call without a compile error.
        Invoke("st_polygon_button", 0.1f);
    }
    //tools

    void add_point()
    {
        // The count goes up before both tests, and the first block raises it again, so both tests
        // see the updated value.
        showPoint += 1;
        if (showPoint == 1)
        {
            
            set_color(b["Button_addpoint"]);
            showPoint++;
            GB.tool = "add point";


        }
        if (showPoint == 2)
        {
            GB.tool = "select";
            text_tool.text = GB.tool;

            reset_color();
            CancelSelect();
            set_color(b["Button_move"]);

        }

        // Sent on every call whatever the branch. SendMessage reaches every component on this
        // GameObject that has a show_width method.
        SendMessage("show_width");

    }

    public void closed_help()
    {
		// Undoes the blur that help_menu enabled. If the settings menu is still open, its
		// background is shown again.
		GetComponent<RapidBlurEffect>().enabled = false;

        if (SettingMenu.activeSelf)
            SettingMenuFon.SetActive(true);

        MenuHelpMobile.SetActive(false);
    }
    public void help_menu()
    {
		GetComponent<RapidBlurEffect>().enabled = true;

        MenuHelpMobile.SetActive(true);
    }
	public void DeleteObj()
	{
		// Clears the load flag and destroys the roots found by name. Unsubscribing here makes one
		// exit trigger this cleanup only once.
		GBgame.load_level = false;
		Destroy(GameObject.Find("Objects"));
		Destroy(GameObject.Find("Special"));
		SceneManager.sceneUnloaded -= SceneUnloaded;
	}
	/// <summary>
	/// Clears point markers, selection and counters, drops the level name, and marks the move as
	/// BackGameEditor. It then spawns the loading canvas. No scene is loaded here; the cleanup
	/// waits for a scene to unload.
	/// </summary>
	public void exit_level()
	{
		GB.pointMarker.Clear();

        count = 0;
        AddPoint = 0;
        object_sel.Clear();

        GB.LevelName = null;
		GB.Perehod = "BackGameEditor";

		// Registered before the loading canvas appears, so that Objects and Special get destroyed
		// once the current scene unloads.
		SceneManager.sceneUnloaded += SceneUnloaded;

		// The path is relative to a Resources folder. The prefab's own position and rotation are
		// kept.
		GameObject Loading = (GameObject) Resources.Load("Sprites/CanvasLoading", typeof(GameObject));
		GameObject LoadingGO = Instantiate(Loading, Loading.transform.position, Loading.transform.rotation);
	}
	void SceneUnloaded(Scene scene)
	{
		// The scene argument is ignored, so any scene unload triggers the cleanup.
		DeleteObj();
	}

	void open_draw_sbros()
	{
		// open_draw decides whether the preset, sel_draw and trigger_switch methods play the
		// opening animation or store a color, rather than closing or applying.
		open_draw = true;
	}
    void Start() {


        if(GB.music != null)
        {
            // Music is muted through its volume, which needs GB.music to hold at least three
            // sources.
            GB.music[0].volume = 0;
            GB.music[2].volume = 0;
        }

		// The same DR2Free flag makes the camera, mission and sound switch tools show dr_plus
		// instead.
		if (GB.DR2Free == 1)
		{
			Text_MISSION_button.SetActive(false);
		}

		line_size = 0.1f;
		point_size = 1f;
		point_line_size = 0.2f;

		// Dictionary.Add throws on two buttons with the same name. Every lookup below throws if a
		// named button is missing from MenuButtons.
		foreach (Button button in MenuButtons)
        {
			b.Add(button.name, button);
        }

		// This image's color is the current drawing color. The preset swatches copy from it and
		// into it.
		ColorButton = b["Button_color"].GetComponent<Image>();

        b["Button_play"].onClick.AddListener(playGame);
        		b["Button_rotate"].onClick.AddListener(rotate_object);
		b["Button_move"].onClick.AddListener(move_point);
        b["Button_polygon"].onClick.AddListener(add_polygon);
        
		b["Button_scale"].onClick.AddListener(scale_object);
        		b["Button_color"].onClick.AddListener(color_object);
        		b["Button_layer_set"].onClick.AddListener(layer_show);
		b["Button_objects"].onClick.AddListener(objects_show);
		b["Button_erase"].onClick.AddListener(remove_obj);

		b["Button_foto"].onClick.AddListener(MakePhoto);
        b["Button_box"].onClick.AddListener(add_box);
        b["Button_line"].onClick.AddListener(add_line);
        b["Button_circle"].onClick.AddListener(add_circle);

        b["Button_physic"].onClick.AddListener(physic_object);
        b["Button_layer"].onClick.AddListener(layer_object);

        b["Button_grid"].onClick.AddListener(grid_scene);
        b["Button_lock"].onClick.AddListener(lock_object);
        b["Button_create"].onClick.AddListener(end_polygon_button);
        b["Button_setting"].onClick.AddListener(setting);
        b["Button_rename"].onClick.AddListener(rename_level);
        b["Button_duplicate"].onClick.AddListener(duplicate_level);
        b["Button_delete"].onClick.AddListener(delete_level);
        b["Button_addpoint"].onClick.AddListener(add_point);

        b["Button_help"].onClick.AddListener(help_menu);
        b["Button_upload"].onClick.AddListener(upload_level);

        b["Button_exit"].onClick.AddListener(exit_level);

		b["Button_light"].onClick.AddListener(add_light);
		b["Button_pipet"].onClick.AddListener(sel_pipet);
		b["Button_draw"].onClick.AddListener(sel_draw);

		b["Button_makephoto"].onClick.AddListener(MakePhoto);
		b["CancelUpload"].onClick.AddListener(cancel_upload);
		b["OkayUpload"].onClick.AddListener(upload_button);
		b["Button_switch"].onClick.AddListener(trigger_switch);
		b["Button_switch_object"].onClick.AddListener(trigger_switch_object);
		b["Button_switch_camera"].onClick.AddListener(trigger_switch_camera);
		b["Button_switch_mission"].onClick.AddListener(trigger_switch_mission);
		b["Button_switch_sound"].onClick.AddListener(trigger_switch_sound);
		b["Button_switch_checkpoint"].onClick.AddListener(trigger_switch_checkpoint);
		b["Button_switch_weather"].onClick.AddListener(trigger_switch_weather);
		b["Button_switch_fix"].onClick.AddListener(trigger_switch_fix);

		b["ButtonCancelCamera"].onClick.AddListener(CancelCamera);
		b["ButtonAcceptCamera"].onClick.AddListener(AcceptCamera);
		b["Button_BackPhoto"].onClick.AddListener(BackPhoto);

		b["Button_text"].onClick.AddListener(add_text);

		b["Button_preset_c1"].onClick.AddListener(sel_preset_c1);
		b["Button_preset_c2"].onClick.AddListener(sel_preset_c2);
		b["Button_preset_c3"].onClick.AddListener(sel_preset_c3);
		b["Button_preset_c4"].onClick.AddListener(sel_preset_c4);
		b["Button_preset_c5"].onClick.AddListener(sel_preset_c5);
		b["Button_preset_c6"].onClick.AddListener(sel_preset_c6);

        // The float argument is discarded because each handler reads the slider's value again.
        DEPTH.onValueChanged.AddListener((float a) => { ValueChangeDEPTH(); });
        ORDER.onValueChanged.AddListener((float a) => { ValueChangeORDER(); });

        // Playing layer 2 at normalized time 1 jumps to the end of the clip, so the menu starts in
        // its final pose without animating.
        CanvasMenu.GetComponent<Animator>().Play("down_menu_show_b", 2, 1);
		MenuDraw.SetActive(false);

        load_grid();

        // GB.tool is read before anything here sets it, so it holds the tool chosen before this
        // scene started. Only the seven names tested below get their tool method replayed; any
        // other tool only updates the label.
        text_tool.text = GB.tool;

        move_point_load();

        if (text_tool.text == "polygon")
        {
            add_polygon();
        }
        
        if (text_tool.text == "box")
        {
            add_box();
        }

        if (text_tool.text == "line")
        {
            add_line();
        }

        if (text_tool.text == "circle")
        {
            add_circle();
        }

		if (text_tool.text == "light")
		{
			add_light();
		}

		if (text_tool.text == "text")
		{
			add_text();
		}

		if (text_tool.text == "pipet")
		{
			sel_pipet();
		}

		// The labels show the stored GB values; the slider positions are not set here.
		text_DEPTH = DEPTH.transform.GetComponentsInChildren<Text>(true);
        text_DEPTH[0].text = GB.Depth.ToString("#0");
        text_ORDER = ORDER.transform.GetComponentsInChildren<Text>(true);
        text_ORDER[0].text = GB.Order.ToString("#0");

        // Both roots outlive scene loads until DeleteObj destroys them after an exit.
        DontDestroyOnLoad(Objects);
		DontDestroyOnLoad(Special);
		
    }

   

    public void add_layer()
    {
    }



    /// <summary>
    /// Also invoked with a delay from add_polygon. It snaps animator layer 2 to the end of the
    /// clip, as Start does.
    /// </summary>
    public void MenuDraw_false () {



        MenuDraw.SetActive(false);

		CanvasMenu.GetComponent<Animator>().Play("down_menu_show_b", 2, 1);
    }




    //change preset color


    public void sel_preset_c1()
    {
        // With open_draw set, the swatch takes the current color. Otherwise the swatch color
        // becomes current, and LoadChangeColor then ValueChangeColor are sent in that order.
        if (open_draw)
        {
        b["Button_preset_c1"].GetComponent<Image>().color = ColorButton.color;
        }
        else
        {
        ColorButton.color = b["Button_preset_c1"].GetComponent<Image>().color;
        SendMessage("LoadChangeColor");
        SendMessage("ValueChangeColor");
        }
    }

    /// <summary>
    /// Same as the first preset, for the second swatch.
    /// </summary>
    public void sel_preset_c2()
    {
        if (open_draw)
        {
            b["Button_preset_c2"].GetComponent<Image>().color = ColorButton.color;
        }
        else
        {
        ColorButton.color = b["Button_preset_c2"].GetComponent<Image>().color;
        SendMessage("LoadChangeColor");
        SendMessage("ValueChangeColor");
        }
    }
    /// <summary>
    /// Same as the first preset, for the third swatch.
    /// </summary>
    public void sel_preset_c3()
    {
        if (open_draw)
        {
            b["Button_preset_c3"].GetComponent<Image>().color = ColorButton.color;
        }
        else
        {
        ColorButton.color = b["Button_preset_c3"].GetComponent<Image>().color;
        SendMessage("LoadChangeColor");
        SendMessage("ValueChangeColor");
        }
    }
    
    /// <summary>
    /// Same as the first preset, for the fourth swatch.
    /// </summary>
    public void sel_preset_c4()
    {
        if (open_draw)
        {
            b["Button_preset_c4"].GetComponent<Image>().color = ColorButton.color;
        }
        else
        {
        ColorButton.color = b["Button_preset_c4"].GetComponent<Image>().color;
        SendMessage("LoadChangeColor");
        SendMessage("ValueChangeColor");
        }
    }
    
    /// <summary>
    /// Same as the first preset, for the fifth swatch.
    /// </summary>
    public void sel_preset_c5()
    {
        if (open_draw)
        {
            b["Button_preset_c5"].GetComponent<Image>().color = ColorButton.color;
        }
        else
        {
        ColorButton.color = b["Button_preset_c5"].GetComponent<Image>().color;
        SendMessage("LoadChangeColor");
        SendMessage("ValueChangeColor");
        }
    }
    
    /// <summary>
    /// Same as the first preset, for the sixth swatch.
    /// </summary>
    public void sel_preset_c6()
    {
        if (open_draw)
        {
            b["Button_preset_c6"].GetComponent<Image>().color = ColorButton.color;
        }
        else
        {
        ColorButton.color = b["Button_preset_c6"].GetComponent<Image>().color;
        SendMessage("LoadChangeColor");
        SendMessage("ValueChangeColor");
        }
    }
    public void sel_draw()
    {
	    // With open_draw set, the object menu opens. Otherwise it closes, but only if it is
	    // showing.
	    if (open_draw)
	    {
	    CanvasMenu.GetComponent<Animator>().Play("menu_obj");
	    } else
	    if (MenuAddObj.activeSelf)
	    {
	    CanvasMenu.GetComponent<Animator>().Play("menu_obj_b");
	    }

		// The sprite that add_polygon, add_box, add_line, add_circle or add_text last put on this
		// button picks the tool. A sprite with any other name leaves GB.tool as it was, though the
		// button is still highlighted.
		Image image = b["Button_draw"].GetComponent<Image>();

		if (image.sprite.name == "polygon")
		{
			GB.tool = "polygon";
			GB.pointMarker.Clear();
			AddPoint = 1;
			// Only the polygon and line tools set CreateObj; box, circle and text leave it
			// unchanged.
			CreateObj = 1;
		}

		if (image.sprite.name == "rect_b")
		{
			GB.tool = "box";
			GB.pointMarker.Clear();
			AddPoint = 1;
		}

		if (image.sprite.name == "line_b")
		{
			GB.tool = "line";
			GB.pointMarker.Clear();
        	AddPoint = 1;
			CreateObj = 1;
		}

		if (image.sprite.name == "CircleButton")
		{
			GB.tool = "circle";
			GB.pointMarker.Clear();
			AddPoint = 1;
		}

		if (image.sprite.name == "Text_b")
		{
			GB.tool = "text";
			GB.pointMarker.Clear();
			AddPoint = 1;
		}
       
        set_color(b["Button_draw"]);
        // Opaque orange-yellow tint, shared by every tool that highlights the draw group.
        str_image.color = new Color32((byte)255, (byte)198, (byte)0, (byte)255);
        
        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }

    }

    public void MenuAddObj_false()
    {
    // Each submenu that is showing plays its closing clip; if both are showing, both clips are
    // played.
    if (MenuAddObj.activeSelf)
    {
		CanvasMenu.GetComponent<Animator>().Play("menu_obj_b");
		    }
		if (MenuAddSwitch.activeSelf)
		{
			CanvasMenu.GetComponent<Animator>().Play("menu_switch_b");
		}
    }

    public void add_polygon()
    {
        // The two menu-closing calls are deferred through Invoke, so they run after this method
        // has set the tool and the sprite.
        Invoke("MenuDraw_false", 0.01f);

        GB.tool = "polygon";
        set_color(b["Button_polygon"]);
        GB.pointMarker.Clear();
        AddPoint = 1;
        CreateObj = 1;

        Image image = b["Button_draw"].GetComponent<Image>();
        // The loaded sprite's name, "polygon", is what sel_draw compares later. If the asset were
        // missing, the sprite would be null and sel_draw would throw on its name.
        image.sprite = Resources.Load("Sprites/editor/polygon", typeof(Sprite)) as Sprite;

        Invoke("MenuAddObj_false", 0.1f);

        set_color(b["Button_draw"]);
        str_image.color = new Color32((byte)255, (byte)198, (byte)0, (byte)255);

        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }
    }

    /// <summary>
    /// Same steps as add_polygon without CreateObj. The sprite name "rect_b" maps back to "box" in
    /// sel_draw.
    /// </summary>
    public void add_box()
    {
        GB.tool = "box";
        set_color(b["Button_box"]);
        GB.pointMarker.Clear();
        AddPoint = 1;

        Image image = b["Button_draw"].GetComponent<Image>();
        image.sprite = Resources.Load("Sprites/editor/rect_b", typeof(Sprite)) as Sprite;
        Invoke("MenuAddObj_false", 0.1f);

        set_color(b["Button_draw"]);
        str_image.color = new Color32((byte)255, (byte)198, (byte)0, (byte)255);

        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }
    }

    /// <summary>
    /// Like add_polygon, this also sets CreateObj.
    /// </summary>
    public void add_line()
    {
        GB.tool = "line";
        set_color(b["Button_line"]);
        GB.pointMarker.Clear();
        AddPoint = 1;
        CreateObj = 1;

        Image image = b["Button_draw"].GetComponent<Image>();

        image.sprite = Resources.Load("Sprites/editor/line_b", typeof(Sprite)) as Sprite;
        Invoke("MenuAddObj_false", 0.1f);

        set_color(b["Button_draw"]);
        str_image.color = new Color32((byte)255, (byte)198, (byte)0, (byte)255);

        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }
    }

    /// <summary>
    /// Maps back from the "CircleButton" sprite in sel_draw.
    /// </summary>
    public void add_circle()
    {
        GB.tool = "circle";
        set_color(b["Button_circle"]);
        GB.pointMarker.Clear();
        AddPoint = 1;

        Image image = b["Button_draw"].GetComponent<Image>();
        image.sprite = Resources.Load("Sprites/editor/CircleButton", typeof(Sprite)) as Sprite;
        Invoke("MenuAddObj_false", 0.1f);

        set_color(b["Button_draw"]);
        str_image.color = new Color32((byte)255, (byte)198, (byte)0, (byte)255);

        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }
    }

    /// <summary>
    /// Maps back from the "Text_b" sprite in sel_draw.
    /// </summary>
    public void add_text()
    {
        GB.tool = "text";
        set_color(b["Button_text"]);
        GB.pointMarker.Clear();
        AddPoint = 1;

        Image image = b["Button_draw"].GetComponent<Image>();
        image.sprite = Resources.Load("Sprites/editor/Text_b", typeof(Sprite)) as Sprite;
        Invoke("MenuAddObj_false", 0.1f);

        set_color(b["Button_draw"]);
        str_image.color = new Color32((byte)255, (byte)198, (byte)0, (byte)255);

        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }
    }

	/// <summary>
	/// No sprite is swapped here, so sel_draw cannot pick light again; the menus close at once
	/// instead of after a delay.
	/// </summary>
	public void add_light()
	{
		GB.tool = "light";
		set_color(b["Button_light"]);
		GB.pointMarker.Clear();
		AddPoint = 1;

		if (GB.Rage)
		{
			endObject(GB.Rage.gameObject);
		}

        MenuAddObj_false(); 
	}

    public void trigger_switch()
    {
		// Mirrors sel_draw for the switch group, reading Button_switch's sprite name. Only the
		// switch_obj sprite also sets CreateObj.
		if (open_draw)
		{
		CanvasMenu.GetComponent<Animator>().Play("menu_switch");
		} else
		if (MenuAddSwitch.activeSelf)
		{
		CanvasMenu.GetComponent<Animator>().Play("menu_switch_b");
		}

		Image image = b["Button_switch"].GetComponent<Image>();

		if (image.sprite.name == "switch_obj")
		{
			GB.tool = "switch object";
			GB.pointMarker.Clear();
			AddPoint = 1;
			CreateObj = 1;
		}

		if (image.sprite.name == "switch_cam")
		{
			GB.tool = "switch camera";
			GB.pointMarker.Clear();
			AddPoint = 1;
		}

		if (image.sprite.name == "switch_mission")
		{
			GB.tool = "switch mission";
			GB.pointMarker.Clear();
			AddPoint = 1;
		}

		if (image.sprite.name == "switch_sound")
		{
			GB.tool = "switch sound";
			GB.pointMarker.Clear();
			AddPoint = 1;
		}

		if (image.sprite.name == "switch_checkpoint")
		{
			GB.tool = "switch checkpoint";
			GB.pointMarker.Clear();
			AddPoint = 1;
		}

		if (image.sprite.name == "switch_weather")
		{
			GB.tool = "switch weather";
			GB.pointMarker.Clear();
			AddPoint = 1;
		}

		if (image.sprite.name == "switch_fix")
		{
			GB.tool = "switch fix";
			GB.pointMarker.Clear();
			AddPoint = 1;
		}

		set_color(b["Button_switch"]);
		str_image_switch.color = new Color32((byte)255, (byte)198, (byte)0, (byte)255);

		
        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }

    }

	/// <summary>
	/// The menus are closed at once and again 0.1 s later. The delayed call only acts if a submenu
	/// is showing by then.
	/// </summary>
	public void trigger_switch_object()
	{
		GB.tool = "switch object";
		set_color(b["Button_switch_object"]);
		GB.pointMarker.Clear();
		AddPoint = 1;

		Image image = b["Button_switch"].GetComponent<Image>();
		image.sprite = Resources.Load("Sprites/editor/switch_obj", typeof(Sprite)) as Sprite;
		Invoke("MenuAddObj_false", 0.1f);

		set_color(b["Button_switch"]);
		str_image_switch.color = new Color32((byte)255, (byte)198, (byte)0, (byte)255);

        if (GB.Rage)
        {
            endObject(GB.Rage.gameObject);
        }
        MenuAddObj_false();
    }

    public void dr_plus()
    {
        // Uses the same popup layout as DeleteObject.
        object[] message = new object[4];
        message[0] = "This tool is only available in Draw Rider 2 Plus, go to the store?";
        message[1] = "no";
        message[2] = "";
        message[3] = "yes";
		GetComponent<RapidBlurEffect>().enabled = true;
        SendMessage("show_popup", message);
    }

	public void trigger_switch_camera()
	{
		// When DR2Free is 1 the tool is left unchanged and only the popup is shown. Finishing
		// GB.Rage and closing the menus still happen in both branches.
		if (GB.DR2Free == 1)
		{
			dr_plus();
		} else
		{
		GB.tool = "switch camera";
		set_color(b["Button_switch_camera"]);
		GB.pointMarker.Clear();
		AddPoint = 1;

		Image image = b["Button_switch"].GetComponent<Image>();
		image.sprite = Resources.Load("Sprites/editor/switch_cam", typeof(Sprite)) as Sprite;
		Invoke("MenuAddObj_false", 0.1f);

		set_color(b["Button_switch"]);
		str_image_switch.color = new Color32((byte)255, (byte)198, (byte)0, (byte)255);
		}

	if (GB.Rage)
	{
		endObject(GB.Rage.gameObject);
	}
	MenuAddObj_false();
    
}

	public void trigger_switch_mission()
	{
		// Same gating as the camera switch.
		if (GB.DR2Free == 1)
		{
			dr_plus();
		} else
		{
		GB.tool = "switch mission";
		set_color(b["Button_switch_mission"]);
		GB.pointMarker.Clear();
		AddPoint = 1;

		Image image = b["Button_switch"].GetComponent<Image>();
		image.sprite = Resources.Load("Sprites/editor/switch_mission", typeof(Sprite)) as Sprite;
		Invoke("MenuAddObj_false", 0.1f);

		set_color(b["Button_switch"]);
		str_image_switch.color = new Color32((byte)255, (byte)198, (byte)0, (byte)255);
		}

	if (GB.Rage)
	{
		endObject(GB.Rage.gameObject);
	}
        MenuAddObj_false();
    
}

	public void trigger_switch_sound()
	{

		// Same gating as the camera switch; the sprite loaded is switch_sound.
		if (GB.DR2Free == 1)
		{
			dr_plus();
		} else
		{
		GB.tool = "switch sound";
		set_color(b["Button_switch_sound"]);
		GB.pointMarker.Clear();
		AddPoint = 1;

		Image image = b["Button_switch"].GetComponent<Image>();
		image.sprite = Resources.Load("Sprites/editor/switch_sound", typeof(Sprite)) as Sprite;
		Invoke("MenuAddObj_false", 0.1f);

		set_color(b["Button_switch"]);
		str_image_switch.color = new Color32((byte)255, (byte)198, (byte)0, (byte)255);

		}
		if (GB.Rage)
		{
			endObject(GB.Rage.gameObject);
		}
		MenuAddObj_false();

	}
}
