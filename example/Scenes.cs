/*
 * Builds in code the objects of the scene named "editor", "game" or "menu", inside
 * Host.BuildScene; any other name builds nothing. Small helpers make named objects under a parent,
 * add components, or make buttons and sliders with a Text child, and the scene methods join these
 * into the shapes the scripts expect. Editor and Game share Camera and Players. Camera makes the
 * music, touch input and main camera, and Players hands its two players to a SelectPlayer on that
 * camera, so Players must follow Camera. Editor wires a Draw_my and its menus, and Game wires a
 * Game_start and, for a played level, the rider rigs and the HUD.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects each scene holds that the scripts look up, with the scripts attached and their public
/// fields wired, as the scene files would hold them.
/// </summary>
public static class Scenes
{
	public static void Build(string scene)
	{
		Host.BuildScene(() =>
		{
			if (scene == "editor") Editor();
			if (scene == "game") Game(false);
			if (scene == "menu") Game(true);
		});
	}

	/// <summary>
	/// Parents before setting the active flag, with worldPositionStays false, so the object keeps a
	/// local position of zero under its parent; a null parent leaves it a root.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// The component is added after the active flag is set, so on an inactive object it isn't woken
	/// at once.
	/// </summary>
	static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Make(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// Loads from the Sprites/editor folder under Resources, by file name without extension.
	/// </summary>
	static Sprite Art(string name) { return Resources.Load<Sprite>("Sprites/editor/" + name); }

	/// <summary>
	/// Builds the error console: a root Console object holds the ErrorHandlePopUp, and its popup
	/// starts inactive under the given canvas, not under the Console object, with a Text and an
	/// InputField below it.
	/// </summary>
	static GameObject Console(Transform canvas)
	{
		GameObject console = Make("Console");
		ErrorHandlePopUp popUp = console.AddComponent<ErrorHandlePopUp>();
		popUp.PopUp = Make("ConsolePopUp", canvas, false);
		popUp.TextObj = Add<Text>("ConsoleText", popUp.PopUp.transform);
		popUp.ifield = Add<InputField>("ConsoleInput", popUp.PopUp.transform);
		return console;
	}

	/// <summary>
	/// Player0 starts active and Player1 inactive. Each root and its bike child carry the player
	/// tag, and each root gets a join whose centr is a child object. SelectPlayer receives the
	/// array in index order.
	/// </summary>
	static GameObject[] Players(GameObject camera)
	{
		GameObject[] players = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			players[i] = Make("Player" + i, null, i == 0);
			players[i].tag = "player";
			players[i].AddComponent<Rigidbody2D>();
			players[i].AddComponent<join>().centr = Make("centr", players[i].transform);
			GameObject bike = Make("bike", players[i].transform);
			bike.tag = "player";
			bike.AddComponent<CapsuleCollider2D>();
			bike.AddComponent<Rigidbody2D>();
		}
		camera.AddComponent<SelectPlayer>().Players = players;
		return players;
	}

	/// <summary>
	/// Also makes a Music object whose three AudioSources, all on that object, become its sources,
	/// and a LeanTouch object. The camera is a root at z = -10 with no AudioSource of its own.
	/// </summary>
	static GameObject Camera()
	{
		GameObject music = Make("Music");
		music.AddComponent<Music>().sources = new[] { music.AddComponent<AudioSource>(), music.AddComponent<AudioSource>(), music.AddComponent<AudioSource>() };
		Make("LeanTouch").AddComponent<Lean.LeanTouch>();
		GameObject camera = Make("MainCamera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		return camera;
	}

	/// <summary>
	/// Makes a player-tagged root at the given position with a RageSpline square of side 1 around
	/// it, corners at -0.5 and 0.5 on x and y, listed bottom-left, bottom-right, top-right,
	/// top-left. Physics is set to Polygon and refreshed only after all four points are in.
	/// </summary>
	static RageSpline Shape(string name, Vector3 position)
	{
		GameObject go = Make(name);
		go.tag = "player";
		go.transform.position = position;
		RageSpline spline = go.AddComponent<RageSpline>();
		spline.SetPoint(0, new Vector3(-0.5f, -0.5f, 0));
		spline.SetPoint(1, new Vector3(0.5f, -0.5f, 0));
		spline.AddPoint(2, new Vector3(0.5f, 0.5f, 0));
		spline.AddPoint(3, new Vector3(-0.5f, 0.5f, 0));
		spline.SetPhysics(RageSpline.Physics.Polygon);
		spline.RefreshPhysics();
		return spline;
	}

	static void Editor()
	{
		// The camera stands under a rig at the reset depth: the camera views set its local position.
		GameObject camera = Camera();
		camera.transform.SetParent(Make("CameraRig").transform, false);
		camera.transform.parent.position = new Vector3(0, 0, -10);
		// Needed because SetParent kept the local z of -10 that Camera gave: with the rig at -10,
		// the camera would stand at z = -20, while a local zero puts it at -10.
		camera.transform.localPosition = Vector3.zero;
		// Draw_my.source below takes this AudioSource, the only one on the camera.
		camera.AddComponent<AudioSource>();
		camera.AddComponent<RapidBlurEffect>().enabled = false;
		GameObject[] players = Players(camera);
		camera.AddComponent<AddObjects>();
		camera.AddComponent<PointMarker>();
		camera.AddComponent<SwitchJoint>();
		camera.AddComponent<ColorPanel>();
		// inputCamera and MainCamera are one and the same Camera here.
		Draw_my draw = camera.AddComponent<Draw_my>();
		draw.MainCamera = camera.GetComponent<Camera>();
		draw.inputCamera = draw.MainCamera;
		draw.source = camera.GetComponent<AudioSource>();
		draw.Objects = Make("Objects");
		draw.Special = Make("Special");
		draw.Centr = Make("Centr");
		draw.Centr.AddComponent<Drag>();
		draw.LoadObjectCop = Make("LoadObjectCop");
		draw.ObjectPhoto = Make("ObjectPhoto");
		draw.Finish = Make("Finish");
		// Both player shapes are unit squares at (0, 2, 0); only PlayerObj stays active.
		draw.PlayerObj = Shape("PlayerObj", new Vector3(0, 2, 0)).gameObject;
		draw.PlayerBike = Shape("PlayerBike", new Vector3(0, 2, 0)).gameObject;
		draw.PlayerBike.SetActive(false);

		Transform canvas = Make("Canvas").transform;
		// The drawing menus hang under CanvasMenu, which carries an Animator; MenuCopy, unlike
		// them, is a direct child of the canvas and starts inactive.
		draw.CanvasMenu = Make("CanvasMenu", canvas);
		draw.CanvasMenu.AddComponent<Animator>();
		Transform menu = draw.CanvasMenu.transform;
		draw.text_tool = Add<Text>("text_tool", menu);
		draw.MenuDraw = Make("MenuDraw", menu);
		draw.MenuObj = Make("MenuObj", menu);
		draw.MenuAddObj = Make("MenuAddObj", menu, false);
		draw.MenuAddSwitch = Make("MenuAddSwitch", menu, false);
		draw.Text_MISSION_button = Make("Text_MISSION_button", menu);
		draw.MenuCopy = Make("MenuCopy", canvas, false);
		draw.SelectLayer = Make("SelectLayer", menu, false);
		draw.str_image = Add<Image>("str_image", menu);
		draw.str_image_switch = Add<Image>("str_image_switch", menu);
		draw.str_image_mov = Add<Image>("str_image_mov", menu);
		draw.ColorButtonStroke = Add<Image>("ColorButtonStroke", menu);
		// Each slider gets a child Text named Value through the Slider helper below.
		draw.DEPTH = Slider("DEPTH", menu);
		draw.ORDER = Slider("ORDER", menu);

		// The buttons Draw_my.Start looks up by name, each an Image with a Text child; the copy
		// menu's buttons are a Text.
		List<Button> buttons = new List<Button>();
		foreach (string name in new[] { "Button_play", "Button_rotate", "Button_move", "Button_polygon", "Button_scale", "Button_color",
			"Button_layer_set", "Button_objects", "Button_erase", "Button_foto", "Button_box", "Button_line", "Button_circle",
			"Button_physic", "Button_layer", "Button_grid", "Button_lock", "Button_create", "Button_setting", "Button_rename",
			"Button_duplicate", "Button_delete", "Button_addpoint", "Button_help", "Button_upload", "Button_exit", "Button_light",
			"Button_pipet", "Button_draw", "Button_makephoto", "Button_switch", "Button_switch_object", "Button_switch_camera",
			"Button_switch_mission", "Button_switch_sound", "Button_switch_checkpoint", "Button_switch_weather", "Button_switch_fix",
			"Button_text", "Button_preset_c1", "Button_preset_c2", "Button_preset_c3", "Button_preset_c4", "Button_preset_c5",
			"Button_preset_c6" })
			buttons.Add(ImageButton(name, menu));
		// These four buttons carry a Text on the button object itself and no Image, so
		// GetComponent<Image> on them gives null and the Image lookups below must not name them.
		foreach (string name in new[] { "Button_copy", "Button_paste", "Button_join", "Button_group" })
		{
			GameObject go = Make(name, draw.MenuCopy.transform);
			go.AddComponent<Text>();
			buttons.Add(go.AddComponent<Button>());
		}
		// The copy menu's buttons call the editor, as the scene wires them.
		buttons.First(b => b.name == "Button_copy").onClick.AddListener(draw.CopyObject);
		buttons.First(b => b.name == "Button_paste").onClick.AddListener(draw.PasteObject);
		buttons.First(b => b.name == "Button_join").onClick.AddListener(draw.ParentObjects);
		buttons.First(b => b.name == "Button_group").onClick.AddListener(draw.GroupObjects);
		// First throws when no button has the name, so dropping a name from the lists above makes
		// these lookups fail.
		buttons.First(b => b.name == "Button_draw").GetComponent<Image>().sprite = Art("polygon");
		buttons.First(b => b.name == "Button_switch").GetComponent<Image>().sprite = Art("switch_obj");
		draw.ColorButton = buttons.First(b => b.name == "Button_color").GetComponent<Image>();
		// Button_preset_c1 to c6 take Presets[0] to Presets[5]; for i = 3, Button_preset_c3 gets
		// Presets[2].
		for (int i = 1; i <= 6; i++) buttons.First(b => b.name == "Button_preset_c" + i).GetComponent<Image>().color = Presets[i - 1];

		draw.PauseMenuFon = Make("PauseMenuFon", canvas, false);
		draw.PauseMenu = Make("PauseMenu", canvas, false);
		// The pause buttons are named Pause plus each word and kept in this order: PauseButtons[0]
		// is PauseResume and PauseButtons[5] is PauseExit.
		draw.PauseButtons = new[] { "Resume", "Upload", "Rename", "Duplicate", "Delete", "Exit" }
			.Select(n => ImageButton("Pause" + n, draw.PauseMenu.transform)).ToArray();
		draw.KeyboardGroup = Make("KeyboardGroup", canvas, false);
		draw.KeyboardGroup.AddComponent<Text>(); // its title, "Level Name" or "Object Name"
		Keyboard keyboard = draw.KeyboardGroup.AddComponent<Keyboard>();
		keyboard.input = Add<InputField>("KeyboardInput", draw.KeyboardGroup.transform);
		ImageButton("KeyboardEnter", draw.KeyboardGroup.transform).onClick.AddListener(keyboard.Enter);
		draw.KeyboardTextGroup = Make("KeyboardTextGroup", canvas, false);
		draw.KeyboardText = Add<InputField>("KeyboardText", draw.KeyboardTextGroup.transform);
		ImageButton("KeyboardTextEnter", draw.KeyboardTextGroup.transform).onClick.AddListener(draw.enter_edit_text);
		draw.SettingMenuFon = Make("SettingMenuFon", canvas, false);
		draw.SettingMenu = Make("SettingMenu", canvas, false);
		draw.MenuHelpMobile = Make("MenuHelpMobile", canvas, false);
		draw.MenuCamera = Make("MenuCamera", canvas, false);
		// Buttons made after the lists above still join the same list, so they come after the copy
		// buttons in MenuButtons.
		buttons.Add(ImageButton("ButtonCancelCamera", draw.MenuCamera.transform));
		buttons.Add(ImageButton("ButtonAcceptCamera", draw.MenuCamera.transform));
		draw.MenuPhoto = Make("MenuPhoto", canvas, false);
		draw.MenuPhoto.AddComponent<CanvasGroup>();
		draw.ImagePhoto = Add<Image>("ImagePhoto", draw.MenuPhoto.transform);
		draw.ImageText = Add<Text>("ImageText", draw.MenuPhoto.transform);
		buttons.Add(ImageButton("Button_BackPhoto", draw.MenuPhoto.transform));
		// The upload dialog: its third Image is the photo, its second and third Text the name and login.
		draw.LevelUpload = Make("LevelUpload", canvas, false);
		draw.LevelUpload.AddComponent<Image>();
		buttons.Add(ImageButton("CancelUpload", draw.LevelUpload.transform));
		// The children are made in this order so the counts in the comment above hold. Counting
		// the dialog's own Image first, then its children in order, gives the dialog, the cancel
		// button and then UploadPhoto. The Texts are the cancel button's, then UploadName and
		// UploadLogin. A new child placed earlier shifts them.
		Add<Image>("UploadPhoto", draw.LevelUpload.transform);
		Add<Text>("UploadName", draw.LevelUpload.transform);
		Add<Text>("UploadLogin", draw.LevelUpload.transform);
		buttons.Add(ImageButton("OkayUpload", draw.LevelUpload.transform));
		draw.LevelUploading = Make("LevelUploading", canvas, false);
		// Taken after every button is added, so it holds, in order, the listed image buttons, the
		// four copy buttons, then the camera, photo and upload buttons.
		draw.MenuButtons = buttons.ToArray();
		draw.parMission = Make("parMission", canvas).transform;
		draw.Pogoda = Make("Pogoda");
		// Star is a root object with only a ParticleSystemRenderer.
		draw.Star = Add<ParticleSystemRenderer>("Star", null);

		// The AddObjects added to the camera earlier is fetched back to wire its menu, which
		// starts inactive under the canvas.
		AddObjects add = camera.GetComponent<AddObjects>();
		add.MenuAddObjects = Make("MenuAddObjects", canvas, false);
		add.obj_standart = Make("obj_standart", add.MenuAddObjects.transform);
		add.obj_my = Make("obj_my", add.MenuAddObjects.transform);
		add.obj_text = Add<Text>("obj_text", add.MenuAddObjects.transform);
	}

	static readonly Color[] Presets = { new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.6f, 0.9f), new Color(0.3f, 0.8f, 0.3f),
		new Color(0.95f, 0.8f, 0.2f), new Color(0.6f, 0.4f, 0.2f), new Color(0.5f, 0.5f, 0.5f) };

	/// <summary>
	/// The Image comes first, then a child Text named Text, then the Button, which is returned so
	/// callers can add listeners.
	/// </summary>
	static Button ImageButton(string name, Transform parent)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<Image>();
		Add<Text>("Text", go.transform);
		return go.AddComponent<Button>();
	}

	static Slider Slider(string name, Transform parent)
	{
		Slider slider = Add<Slider>(name, parent);
		Add<Text>("Value", slider.transform);
		return slider;
	}

	// "game" plays a level; "menu" shows the menu level behind the main menu.
	static void Game(bool mainMenu)
	{
		GameObject camera = Camera();
		GameObject[] players = Players(camera);
		Game_start game = camera.AddComponent<Game_start>();
		game.MainMenu = mainMenu;
		game.Pogoda = Make("Pogoda");
		// The menu scene stops after the camera, players, Game_start and Pogoda, adding only an
		// empty ObjectsMenu root. The console, timers, rider rigs, finish and HUD are built for a
		// played level only.
		if (mainMenu)
		{
			Make("ObjectsMenu");
			return;
		}
		// The console gets its own root canvas, ConsoleCanvas, separate from the HUD canvas made
		// below.
		Console(Make("ConsoleCanvas").transform);
		camera.AddComponent<LevelTimer>();
		camera.AddComponent<adsTimer>();
		// The blood spray, and the player's sprites and wheel, hinged to the bike, with its hit sounds.
		GameObject blood = Make("Blood");
		blood.AddComponent<ParticleSystem>();
		blood.AddComponent<BloodCollision>();
		foreach (GameObject player in players)
		{
			// The true is needed because Player1 is inactive. The player root has no
			// CapsuleCollider2D, and the bike was made before any other child, so the search
			// reaches the bike first.
			GameObject bike = player.GetComponentInChildren<CapsuleCollider2D>(true).gameObject;
			bike.AddComponent<SpriteRenderer>();
			GameObject wheel = Make("wheel", player.transform);
			wheel.tag = "player";
			wheel.AddComponent<SpriteRenderer>();
			wheel.AddComponent<CapsuleCollider2D>();
			wheel.AddComponent<Rigidbody2D>();
			AddSoundHit hit = wheel.AddComponent<AddSoundHit>();
			hit.player = player;
			// The wheel hangs on the bike through this HingeJoint2D, whose connected body is the
			// bike's Rigidbody2D; AddSoundHit keeps both the joint and the player root.
			hit.hj = wheel.AddComponent<HingeJoint2D>();
			hit.hj.connectedBody = bike.GetComponent<Rigidbody2D>();
			// The ground sensors, the wheels' contact flags, and the rider: a joint that gives way, an
			// animated, shadowed body and a bone that follows it.
			foreach (Type type in new[] { typeof(coliss_jump), typeof(coliss_jump_zad) })
			{
				// Each sensor is named after its type, coliss_jump or coliss_jump_zad, and has a
				// trigger PolygonCollider2D.
				GameObject sensor = Make(type.Name, player.transform);
				sensor.AddComponent(type);
				sensor.AddComponent<PolygonCollider2D>().isTrigger = true;
			}
			wheel.AddComponent<colission>();
			bike.AddComponent<colission_zad>();
			GameObject body = Make("body", player.transform);
			body.AddComponent<SpriteRenderer>();
			body.AddComponent<CastAndReceiveShads>();
			body.AddComponent<Animator>();
			body.AddComponent<animstop>();
			body.AddComponent<FixedJoint2D>();
			body.AddComponent<br_force>().breakForce = 5000;
			// The bone is a child of the player, and its BoneParent targets the body, not the
			// bike.
			Make("bone", player.transform).AddComponent<BoneParent>().target = body;
		}
		game.Objects = Make("Objects");
		game.Special = Make("Special");
		game.Finish = Make("Finish");
		game.Finish.AddComponent<FinishCollision>();
		// The finish trigger is a square of side 2 around the Finish object, with corners at -1
		// and 1 on x and y.
		PolygonCollider2D finish = game.Finish.AddComponent<PolygonCollider2D>();
		finish.points = new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) };
		finish.isTrigger = true;
		game.CinemachineObj = Make("CinemachineObj");
		game.CinemachineObj.AddComponent<CinemachineVirtualCamera>();
		game.CinemachineObj.AddComponent<CinemachineCameraOffset>();
		game.Weather = Make("Weather");

		// The HUD canvas holds the mission, coin, best, level-name and medal texts that Game_start
		// receives.
		Transform canvas = Make("Canvas").transform;
		game.MISSIONS = Make("MISSIONS", canvas);
		game.MISSIONS.AddComponent<Text>();
		Add<Image>("MissionsIcon", game.MISSIONS.transform);
		game.parMission = Make("parMission", canvas).transform;
		game.MenuMissionCompleteText = Add<Text>("MenuMissionCompleteText", canvas);
		game.MenuMissionCompleteTextF = Add<Text>("MenuMissionCompleteTextF", canvas);
		game.MenuMissionCompleteCoin = Add<Text>("MenuMissionCompleteCoin", canvas);
		Add<Image>("CoinIcon", game.MenuMissionCompleteCoin.transform);
		game.MenuMissionCompleteCoinF = Add<Text>("MenuMissionCompleteCoinF", canvas);
		game.TextCoin = Add<Text>("TextCoin", canvas);
		game.TextTotalCoin = Add<Text>("TextTotalCoin", canvas);
		game.SliderCoin = Add<Slider>("SliderCoin", canvas);
		game.BestText = Add<Text>("BestText", canvas);
		game.BestEnd = Add<Text>("BestEnd", canvas);
		game.LevelNameText = Add<Text>("LevelNameText", canvas);
		game.LevelNameStart = Add<Text>("LevelNameStart", canvas);
		// Both medal groups start inactive, each with a RawImage child named Medal.
		game.Text_medal_finEnd = Make("Text_medal_finEnd", canvas, false);
		Add<RawImage>("Medal", game.Text_medal_finEnd.transform);
		game.Text_medal_fin = Make("Text_medal_fin", canvas, false);
		Add<RawImage>("Medal", game.Text_medal_fin.transform);
	}
}
