/*
 * Defines the records a level editor stores (shapes, lights, texts, switches with their trigger
 * lists, and missions) and the editor code that saves, loads and numbers them. Save gathers
 * RageSpline objects from under Objects and Special, or only the current selection, and sorts them
 * into lists by GameObject name. It adds level settings, converts the result to JSON with
 * JsonUtility, compresses it with LZMA and writes it under persistentDataPath, in "levels" or
 * "objects". Load reverses this: whole levels overwrite the shared SaveJSON, and object groups are
 * parsed into a separate record and brought in through copy and paste. Mission entries and the
 * set_mission_* handlers share the index GB.index_m, which must be set before each handler runs.
 */
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using System.Text;
using Cinemachine;
/// <summary>
/// Root record of a save file. Save fills the first four lists from scene objects and clears them
/// first, but keeps m, which the mission handlers edit live. Fields after m are written only for
/// whole levels. JsonUtility writes fields in declaration order, so m always comes directly before
/// "player"; Save relies on this to cut missions out of group files.
/// </summary>
[Serializable]
public class SaveClass
{
	public List<objects_prop> obj;
	public List<lights_prop> lig;
	public List<text_prop> tex;
	public List<switch_prop> sw;
	/// <summary>
	/// Mission records in the same order as the mission UI entries; GB.index_m selects one of them.
	/// </summary>
	public List<mission> m;
	public Vector2 player;
	public Vector2 bike;
	/// <summary>
	/// Copied from GB.PLAYER; p_pos is copied from GB.POSE, and Load reconnects the bike when it is
	/// above zero.
	/// </summary>
	public int p_sel;
	public float p_rot;
	public int p_pos;
	public Vector2 fin;
	public float grid;
	/// <summary>
	/// Holds GB.Light as text formatted with the invariant culture, so the decimal separator is a
	/// dot.
	/// </summary>
	public string light;
	/// <summary>
	/// Colour of ColorButton; b_col holds the RGB of the main camera background.
	/// </summary>
	public Vector4 col;
	public Vector3 b_col;
	public bool b_col_on;
	public bool no_music;
	public bool start_on;
	/// <summary>
	/// For levels this is the input camera's position. For group files it is Centr's position,
	/// which Load uses as the paste centre.
	/// </summary>
	public Vector3 cam_pos;
	/// <summary>
	/// Uniform scale of the input camera, rounded to 3 decimals and applied to all three axes on
	/// load.
	/// </summary>
	public float cam_scal;
};
/// <summary>
/// One shape, saved from a RageSpline named p, b, l or c, which is also stored in t. Position y and
/// z are rounded to 3 decimals and r is the z rotation in degrees. c is the outline colour for "l"
/// and the fill colour otherwise. m, f, b and o are cast to int from mass, friction, bounce and
/// coll, so any fraction is dropped. n is the spline's id and gr its group.
/// </summary>
[Serializable]
public class objects_prop
{
	public Vector3 p;
	/// <summary>
	/// Control points of the spline, stored as they are.
	/// </summary>
	public RageSplinePoint[] v;
	public float r;
	public Vector2 s;
	public Vector4 c;
	public string t;
	public int m;
	public int f;
	public int b;
	public int o;
	public int l;
	public int i;
	public float g;
	public int z;
	public float w;
	public int h;
	public int li;
	public int hi;
	public bool k;
	public int st;
	public int n;
	public int gr;
	public int pr;
};
/// <summary>
/// One light, saved from a RageSpline named "s" under Special. w, h, t and i come from its width,
/// height, tip and intensity.
/// </summary>
[Serializable]
public class lights_prop
{
	public Vector3 p;
	public float r;
	public Vector4 c;
	public int w;
	public int h;
	public int t;
	public float i;
	public int z;
	public int n;
	public int gr;
	public int pr;
};
/// <summary>
/// One text object, saved from a RageSpline named "t". t is the string of its TextMeshPro child,
/// and a, s and b hold its alignment, size and text_sub values.
/// </summary>
[Serializable]
public class text_prop
{
	public Vector3 p;
	public float r;
	public Vector4 c;
	public string t;
	public int l;
	public int i;
	public int z;
	public int n;
	public int a;
	public int s;
	public int b;
	public int gr;
	public int pr;
};
/// <summary>
/// One switch, saved from a RageSpline named "w" under Special. s keeps only the x scale. Each
/// trigger list holds one entry, or is left empty when the spline's marker field holds the value
/// that Save tests.
/// </summary>
[Serializable]
public class switch_prop
{
	public Vector3 p;
	public float r;
	public float s;
	public Vector4 c;
	public int o1;
	public int o2;
	public int z;
	public int i;
	public int a;
	public float d;
	public int on;
	public int n;
	public int gr;
	/// <summary>
	/// Lists start non-null so Save can add to them straight away, and they stay empty when no
	/// trigger of that kind is set.
	/// </summary>
	public List<objects_trigger> o = new List<objects_trigger>();
	public List<camera_trigger> m = new List<camera_trigger>();
	public List<mission_trigger> mi = new List<mission_trigger>();
	public List<sound_trigger> so = new List<sound_trigger>();
	public List<checkpoint_trigger> ch = new List<checkpoint_trigger>();
	public List<weather_trigger> w = new List<weather_trigger>();
	public List<fix_trigger> f = new List<fix_trigger>();
};
/// <summary>
/// One mission. v is a time and t is a text. Load copies the first mission's v into GB.mission_time
/// when it is above zero.
/// </summary>
[Serializable]
public class mission
{
	public float v;
	public int n;
	public string t;
	public int m;
	public int c;
};

/// <summary>
/// Object trigger values taken from tr_mass, tr_rot, tr_movex, tr_movey, tr_del and tr_relative.
/// </summary>
[Serializable]
public class objects_trigger
{
	public float m;
	public float r;
	public float x;
	public float y;
	public float d;
	public float o;
};
/// <summary>
/// Camera trigger values. v is the target camera position, and a zero vector means the entry is not
/// saved.
/// </summary>
[Serializable]
public class camera_trigger
{
	public Vector3 v;
	public int f;
	public int i;
	public int e;
	public float g;
};
[Serializable]
public class mission_trigger
{
	public int n;
};
[Serializable]
public class sound_trigger
{
	public int s;
	public int c;
	public float v;
	public int d;
	public float l;
};
[Serializable]
public class checkpoint_trigger
{
	public int n;
};
[Serializable]
public class weather_trigger
{
	public float t;
	public float s;
	public float r;
	public float l;
};
[Serializable]
public class fix_trigger
{
	public float t;
	public float c;
};
public partial class Draw_my : MonoBehaviour
{
	public Text text_tool;
	public GameObject Pogoda;
	public ParticleSystemRenderer Star;
	public GameObject line_add;
	public GameObject Objects;
	public GameObject CopyObj;
	public GameObject Special;
	public Camera MainCamera;
	public GameObject MenuObject;
	public GameObject MenuDraw;
	public GameObject MenuObj;
	public GameObject Missions;
	public GameObject MenuAddObj;
	public GameObject MenuAddSwitch;
	public GameObject Text_MISSION_button;
	public Light PointLight;
	public Button[] PauseButtons;
	public GameObject PauseMenu;
	public GameObject PauseMenuFon;
	private int select_pause_menu = 0;
	public AudioSource source;
	public AudioClip swype_audio;
	public GameObject MenuCopy;
	public Button[] MenuButtons;
	private Dictionary<string, Button> b = new Dictionary<string, Button>();
	public Image str_image;
	public Image str_image_switch;
	public Image str_image_mov;
	public Image ColorButton;
	public Image ColorButtonStroke;
	public GameObject LoadObjectCop;
	Vector3 posCentrLoadObj;
	public GameObject SelectLayer;
	public Slider DEPTH;
	Text[] text_DEPTH;
	public Slider ORDER;
	Text[] text_ORDER;
	bool isSelecting = false;
	int sav_order = -2000;
	public List<Vector3> pointsList;
	public LineRenderer line;
	public LineRenderer lineDraw;
	public CanvasGroup CanvasGroupMission;
	Ray ray;
	RaycastHit hit;
	float distance_st;
	float hypotenuse;
	float hypotenuse2;
	Vector3 sav_scale;
	float baseAngle;
	int fingersCount;
	public static Vector3 mousePos;
	public static Vector3 mousePos_no_grid;
	bool draw_line;
	public Camera inputCamera;
	public int Draw = 0;
	public int CreateObj = 0;
	public int EditPoint = 0;
	public int count = 0;
	int drag = 0;
	public GameObject boxColliderObj;
	public PolygonCollider2D Collider2D;
	public MeshFilter mfil;
	private float posX;
	private float posY;
	public Vector3 pos_move;
	public Material grid;
	public GameObject ObjectPhoto;
	public GameObject Centr;
	public GameObject KeyboardGroup;
	public GameObject KeyboardTextGroup;
	public InputField KeyboardText;
	public GameObject CanvasMenu;
	public GameObject SettingMenu;
	public GameObject SettingMenuFon;
	public GameObject MenuHelp;
	public GameObject MenuHelpMobile;
	public GameObject MenuCamera;
	public GameObject MenuPhoto;
	public Image ImagePhoto;
	public Text ImageText;
	public GameObject SpacePhoto;
	public GameObject LevelUpload;
	public GameObject LevelUploading;
	int showRotate = 0;
	int showScale = 0;
	int showC = 0;
	int showLayer = 0;
	int showobjects = 0;
	int showP = 0;
	bool tr_on = false;
	int tr_n = 0;
	int showL = 0;
	int showG = 0;
	int lockObj = 0;

	int showSetting = 0;

	public string json;
	public SaveClass SaveJSON = new SaveClass();
	bool drawingLine;
	bool dragm;
	public GameObject PlayerObj;
	public GameObject PlayerBike;
	public GameObject Finish;
	public LevelName TestLev;
	float pos_z;
	/// <summary>
	/// Result of GetId. As a field it keeps its last value between calls, which matters when
	/// all_object is empty.
	/// </summary>
	int sav_id;
	public Transform parMission;
	int n_upload = 0;
	int showPoint = 0;
	bool open_draw = true;
	Vector3 groupVectors;
	bool addbeganBoxSel;

	int tap_obj = 0;
	bool find_light = false;
	bool find_switch = false;
	bool find_object = false;
	bool find_mass = false;
	bool find_pr = false;
	bool find_gr = false;
	bool find_add_pr = false;
	bool find_text = false;
	bool find_player = false;
	bool end_find = false;
	int obj_id;

	GameObject textEditSel;
	bool hit_Hangle;
	Vector3 start_mousePos;
	bool upMenu;

	int sav_id_gr;
	JointMotor2D jm;

	/// <summary>
	/// Dictionary from int to RageSpline, declared here but not read by the methods in this part of
	/// the class.
	/// </summary>
	Dictionary<int, RageSpline> gr_add = new Dictionary<int, RageSpline>();
	int nn_load;
	/// <summary>
	/// Finds the smallest positive trigger number not yet used by a switch and stores it in
	/// GB.TriggerNumber. Only splines with a non-zero tg and tr_activate above 1 are counted. With
	/// no such splines the loop never runs and GB.TriggerNumber keeps its old value.
	/// </summary>
	public void GetTrigger()
	{
		// Centr is put under Objects for the scan so RageSplines under it are counted too, and it
		// is then detached to the scene root.
		Centr.transform.parent = Objects.transform;
		RageSpline[] allObj = Objects.GetComponentsInChildren<RageSpline>(true);
		Centr.transform.parent = Camera.main.transform;
		Centr.transform.parent = null;
		//выбор в switch из объектов tr_id
		List<int> nums = new List<int>();
		for (int i = 0; i < allObj.Length; i++)
		{
			if (allObj[i].tg != 0 && allObj[i].tr_activate > 1)
			{
				nums.Add(allObj[i].tg);
			}
		}
		//сортивка массива tr_id
		nums.Sort();
		// Prints each number for debugging only; the result does not depend on it.
		foreach (int i in nums)
		{
			print("NNN " + i);
		}
		// Walks the sorted numbers and stops at the first gap. For example, [1,2,4] gives 2, then
		// 3, then stops at j=3 with 3. [1,2] runs to the end and gives 3. A duplicate stops the
		// walk: [1,1,2] gives 2.
		for (int j = 1; j < nums.Count + 1; j++)
		{
			//j - нумерация с 1
			print(j + "  iii  " + nums[j - 1]);
			if (j == nums[j - 1])
			{
				print("равно " + j);
				GB.TriggerNumber = j + 1;
			}
			if (j != nums[j - 1])
			{
				print("пропущенное число в данном массиве " + j);
				GB.TriggerNumber = j;
				break;
			}
		}
	}

	/// <summary>
	/// Gives the new spline the smallest positive id missing from all_object's splines, registers
	/// it under that id and returns the id. Ids [1,2,3] give 4, and [2,3] give 1 at once. If the
	/// dictionary is empty the loop is skipped, so the previous sav_id is reused, and 0 becomes 1.
	/// Dictionary.Add throws if the id is already a key.
	/// </summary>
	public int GetId(RageSpline rs)
	{
		List<int> ids = new List<int>();
		foreach (var spline in all_object.Values)
		{
			ids.Add(spline.id);
		}
		ids.Sort();
		for (int i = 1; i < all_object.Count + 1; i++)
		{
			if (i == ids[i - 1])
			{
				sav_id = i + 1;
			}
			if (i != ids[i - 1])
			{
				sav_id = i;
				break;
			}
		}
		if (sav_id == 0)
		{
			sav_id = 1;
		}
		all_object.Add(sav_id, rs);
		return sav_id;
	}

	/// <summary>
	/// Cleans JSON text in three regex passes. The first removes a quoted key whose value is an
	/// empty string followed by a comma or line break. It needs one whitespace after the colon, so
	/// compact output such as "k":"" is not matched. The second removes lines that hold only
	/// whitespace. The third removes commas that stand before a closing brace with only non-word
	/// characters between them.
	/// </summary>
	public string RemoveEmptyString(string jsonString)
	{
		var formatted = Regex.Replace(jsonString, @"((\"".*\"")+(?=\:))[:]\s(\""\""[,\r\n])", string.Empty);
		formatted = Regex.Replace(formatted, @"^\s+$[\r\n]*", string.Empty, RegexOptions.Multiline);
		formatted = Regex.Replace(formatted, @"[,]+(?=\W*\})", string.Empty, RegexOptions.Multiline);
		return formatted;
	}
	/// <summary>
	/// With sav_object false, saves the whole level to levels/GB.LevelName. With true, saves only
	/// object_sel to objects/GB.objname. Both selection paths run over object_sel, but each object
	/// matches the name tests of only one loop, so it lands in a single list.
	/// </summary>
	public void Save(bool sav_object)
	{
		st_polygon_button();
		isSelecting = false;
		// For a whole level the selection is cancelled first; for a group it is kept, because
		// object_sel is the source.
		if (!sav_object) { cancel_select_object(true); }
		GB.pointMarker.Clear();
		count = 0;
		AddPoint = 0;
		// Missions are not cleared here; they are already up to date in SaveJSON.m.
		SaveJSON.obj.Clear();
		SaveJSON.lig.Clear();
		SaveJSON.tex.Clear();
		SaveJSON.sw.Clear();
		RageSpline[] allObj = Objects.GetComponentsInChildren<RageSpline>(true);
		if (sav_object)
		{
			allObj = object_sel.ToArray();
		}
		foreach (RageSpline allObj1 in allObj)
		{
			Renderer rend_obj = allObj1.GetComponent<Renderer>();

			// Every saved object is put back under Objects, or Special in the second loop, or
			// moved under ObjectPhoto for a group save.
			if (!sav_object)
			{
				allObj1.gameObject.transform.parent = Objects.transform;
			}
			else
			{
				allObj1.gameObject.transform.parent = ObjectPhoto.transform;
			}
			// A shape still in point-edit mode is saved under its plain name "p", so it is stored
			// in the obj list.
			if (allObj1.name == "p_edit") { allObj1.name = "p"; }

			Vector4 col;
			// Lines keep their colour in the outline, so "l" and "l_edit" save outline colour 1;
			// everything else saves fill colour 1.
			if (allObj1.name == "l_edit" || allObj1.name == "l") { col = new Vector4(allObj1.outlineColor1.r, allObj1.outlineColor1.g, allObj1.outlineColor1.b, allObj1.outlineColor1.a); }
			else { col = new Vector4(allObj1.GetFillColor1().r, allObj1.GetFillColor1().g, allObj1.GetFillColor1().b, allObj1.GetFillColor1().a); }

			//начало сохранения текста
			if (allObj1.name == "t")
			{
				TextMeshPro tmproText = allObj1.GetComponentInChildren<TextMeshPro>(); string text = tmproText.text;
				SaveJSON.tex.Add(new text_prop
				{
					p = new Vector3(allObj1.transform.position.x, (float)System.Math.Round(allObj1.transform.position.y, 3), (float)System.Math.Round(allObj1.transform.position.z, 3)),
					r = allObj1.transform.rotation.eulerAngles.z,
					c = new Vector4(allObj1.GetFillColor1().r, allObj1.GetFillColor1().g, allObj1.GetFillColor1().b, allObj1.GetFillColor1().a),
					t = text,
					l = rend_obj.sortingOrder,
					i = allObj1.layer,
					z=allObj1.locked,
					n=allObj1.id,
					a=allObj1.text_alignment,
					s=allObj1.text_size,
					b=allObj1.text_sub,
					gr=allObj1.group,
					pr=allObj1.pr
	});
			}
			//конец сохранения текста
			if (allObj1.name == "p" || allObj1.name == "b" || allObj1.name == "l" || allObj1.name == "c")
			{
				objects_prop cs = new objects_prop();
				cs.p = new Vector3(allObj1.transform.position.x, (float)System.Math.Round(allObj1.transform.position.y, 3), (float)System.Math.Round(allObj1.transform.position.z, 3));
				cs.v = allObj1.spline.points;
				cs.r = allObj1.transform.rotation.eulerAngles.z;
				cs.s = new Vector2(allObj1.transform.localScale.x, allObj1.transform.localScale.y);
				cs.c = col;
				cs.t = allObj1.name;
				cs.m = (int)allObj1.mass;
				cs.f = (int)allObj1.friction;
				cs.b = (int)allObj1.bounce;
				cs.o = (int)allObj1.coll;
				cs.l = rend_obj.sortingOrder;
				cs.i = allObj1.layer;
				cs.g = allObj1.VertexDensity;
				cs.z = allObj1.locked;
				cs.w = allObj1.OutlineWidth;
				cs.h = allObj1.shadow;
				cs.li = allObj1.light;
				cs.hi = allObj1.tr_hide;
				cs.k = allObj1.tr_kill;
				cs.st = allObj1.tr_stay;
				cs.n = allObj1.id;
				cs.gr = allObj1.group;
				cs.pr = allObj1.pr;
				SaveJSON.obj.Add(cs);
				// The sibling index is read after reparenting, so it is the object's place under
				// its new parent.
				allObj1.sib_id = allObj1.transform.GetSiblingIndex();
			}
		}
		RageSpline[] all_light = Special.GetComponentsInChildren<RageSpline>(true);
		if (sav_object)
		{
			all_light = object_sel.ToArray();
		}
		foreach (RageSpline allObj1 in all_light)
		{
			Renderer rend_obj = allObj1.GetComponent<Renderer>();
			if (!sav_object)
			{
				allObj1.gameObject.transform.parent = Special.transform;
			}
			else
			{
				allObj1.gameObject.transform.parent = ObjectPhoto.transform;
			}
			if (allObj1.name == "w")
			{
				switch_prop cw = new switch_prop();
				cw.p = new Vector3(allObj1.transform.position.x, (float)System.Math.Round(allObj1.transform.position.y, 3), (float)System.Math.Round(allObj1.transform.position.z, 3));
				cw.r = allObj1.transform.rotation.eulerAngles.z;
				cw.s = allObj1.transform.localScale.x;
				cw.c = new Vector4(allObj1.GetFillColor1().r, allObj1.GetFillColor1().g, allObj1.GetFillColor1().b, allObj1.GetFillColor1().a);
				cw.o1 = allObj1.o1;
				cw.o2 = allObj1.o2;
				cw.z = allObj1.locked;
				cw.i = allObj1.tr_invert;
				cw.a = allObj1.tr_activate;
				cw.d = allObj1.tr_delay;
				cw.on = allObj1.tr_once;
				cw.n = allObj1.id;
				cw.gr = allObj1.group;
				objects_trigger dt = new objects_trigger();
				dt.m = allObj1.tr_mass;
				dt.r = allObj1.tr_rot;
				dt.x = allObj1.tr_movex;
				dt.y = allObj1.tr_movey;
				dt.d = allObj1.tr_del;
				dt.o = allObj1.tr_relative;
				// Each trigger kind below follows the same rule: the entry is added only when its
				// field differs from the tested value (-52 for tr_rot, a zero camera position, -1
				// for the rest).
				if (allObj1.tr_rot != -52)
				{
					cw.o.Add(dt);
				}

				camera_trigger ct = new camera_trigger();
				ct.v = allObj1.tr_cam_pos;
				ct.f = allObj1.tr_follow;
				ct.i = allObj1.tr_interface;
				ct.e = allObj1.tr_finish;
				ct.g = allObj1.tr_gaz;
				if (allObj1.tr_cam_pos != new Vector3(0, 0, 0))
				{
					cw.m.Add(ct);
				}
				mission_trigger mt = new mission_trigger();
				mt.n = allObj1.mission_n;
				if (allObj1.mission_n != -1)
				{
					cw.mi.Add(mt);
				}
				sound_trigger st = new sound_trigger();
				st.s = allObj1.sound;
				st.c = allObj1.sound_c;
				st.v = allObj1.sound_v;
				st.d = allObj1.sound_3D;
				st.l = allObj1.sound_l;
				if (allObj1.sound != -1)
				{
					cw.so.Add(st);
				}
				checkpoint_trigger cp = new checkpoint_trigger();
				cp.n = allObj1.checkpoint;
				if (allObj1.checkpoint != -1)
				{
					cw.ch.Add(cp);
				}
				weather_trigger wt = new weather_trigger();
				wt.t = allObj1.tr_time;
				wt.s = allObj1.tr_speed_time;
				wt.r = allObj1.tr_rain;
				wt.l = allObj1.tr_lightning;
				if (allObj1.tr_time != -1)
				{
					cw.w.Add(wt);
				}
				fix_trigger ft = new fix_trigger();
				ft.t = allObj1.tr_fix;
				ft.c = allObj1.tr_fix_coll;
				if (allObj1.tr_fix != -1)
				{
					cw.f.Add(ft);
				}
				SaveJSON.sw.Add(cw);
			}
			if (allObj1.name == "s")
			{
				SaveJSON.lig.Add(new lights_prop { p = new Vector3(allObj1.transform.position.x, (float)System.Math.Round(allObj1.transform.position.y, 3), (float)System.Math.Round(allObj1.transform.position.z, 3)), r = allObj1.transform.rotation.eulerAngles.z, c = new Vector4(allObj1.GetFillColor1().r, allObj1.GetFillColor1().g, allObj1.GetFillColor1().b, allObj1.GetFillColor1().a), w = allObj1.width, h = allObj1.height, t = allObj1.tip, i = allObj1.intensity, z = allObj1.locked, n = allObj1.id, gr=allObj1.group, pr=allObj1.pr });
			}
		}
		// Player, bike, finish, grid, light, colours, flags and camera are written only for whole
		// levels; a group file keeps them at whatever SaveJSON already holds.
		if (!sav_object)
		{
			SaveJSON.player = new Vector2(PlayerObj.transform.position.x, PlayerObj.transform.position.y);
			SaveJSON.bike = new Vector2(PlayerBike.transform.position.x, PlayerBike.transform.position.y);
			SaveJSON.p_sel = GB.PLAYER;
			SaveJSON.p_pos = GB.POSE;
			SaveJSON.p_rot = PlayerObj.transform.rotation.eulerAngles.z;
			SaveJSON.fin = new Vector2(Finish.transform.position.x, Finish.transform.position.y);
			SaveJSON.grid = GB.Grid;
			SaveJSON.light = GB.Light.ToString(CultureInfo.InvariantCulture);
			SaveJSON.col = ColorButton.color;
			SaveJSON.b_col = new Vector3(Camera.main.backgroundColor.r, Camera.main.backgroundColor.g, Camera.main.backgroundColor.b);
			SaveJSON.b_col_on = GB.b_col_on;
			SaveJSON.start_on = GB.start_on;
			SaveJSON.no_music = GB.no_music;
			SaveJSON.cam_pos = inputCamera.transform.position;
			SaveJSON.cam_scal = (float)System.Math.Round(inputCamera.transform.localScale.x, 3);
		}
		else
		{
			// The selection centre is stored so Load(true) can place the pasted group relative to
			// it.
			SaveJSON.cam_pos = Centr.transform.position;
		}
		string level_json = JsonUtility.ToJson(SaveJSON);
		string group_json = level_json;
		string test = Regex.Replace(group_json, @"[+-]?\d[\d\.]*", m => Math.Round(double.Parse(m.Groups[0].Value), 3).ToString());
		if (sav_object)
		{
			int cut_start = 0;
			// Cuts the mission list (the root's last "m" list) from group files: the -1 includes its
			// leading comma, and +1 stops at the comma before "player".
			cut_start = group_json.LastIndexOf("\"m\":[")-1;
			int cut_end = 0;
			cut_end = group_json.IndexOf("],\"player\"")+1;
			// If the file has no root mission list, LastIndexOf returns -1 and cut_start becomes
			// -2, so nothing is removed.
			if (cut_start > 0)
			{
				group_json = group_json.Remove(cut_start, cut_end - cut_start);
			}
		}

		if (sav_object)
		{
			byte[] json_bytes = System.Text.Encoding.UTF8.GetBytes(group_json);
			// The file is LZMA-compressed UTF-8 JSON with no extension, and Load reverses both
			// steps with the same helper. WriteAllBytes replaces any existing file.
			byte[] resCompressedBytes = LZMAtools.CompressByteArrayToLZMAByteArray(json_bytes);
			File.WriteAllBytes(Application.persistentDataPath + "/objects/" + GB.objname, resCompressedBytes);
		}
		else
		{
			byte[] json_bytes = System.Text.Encoding.UTF8.GetBytes(level_json);
			byte[] resCompressedBytes = LZMAtools.CompressByteArrayToLZMAByteArray(json_bytes);
			File.WriteAllBytes(Application.persistentDataPath + "/levels/" + GB.LevelName, resCompressedBytes);
		}
	}
	/// <summary>
	/// With load_object true, adds a saved group to the scene through copy and paste. With false,
	/// restores the whole level into SaveJSON and the scene. Bundled groups come from Resources
	/// when GB.objname_standart is set. ReadAllBytes throws if the file is missing.
	/// </summary>
	public void Load(bool load_object)
	{
		byte[] readCompressedBytes;
		if (load_object)
		{
			if (GB.objname_standart)
			{
				readCompressedBytes = Resources.Load<TextAsset>("Objects/" + GB.objname).bytes;
			}
			else
			{
				readCompressedBytes = File.ReadAllBytes(Application.persistentDataPath + "/objects/" + GB.objname);
			}

		}
		else
		{
			readCompressedBytes = File.ReadAllBytes(Application.persistentDataPath + "/levels/" + GB.LevelName);
		}
		byte[] resDecompressedBytes = LZMAtools.DecompressLZMAByteArrayToByteArray(readCompressedBytes);
		string str = Encoding.UTF8.GetString(resDecompressedBytes);
		if (!load_object)
		{
			// FromJsonOverwrite leaves fields absent from the file unchanged, so older files keep
			// the current values for newer fields.
			JsonUtility.FromJsonOverwrite(str, SaveJSON);
		}

		if (!load_object)
		{
			inputCamera.transform.position = SaveJSON.cam_pos;
			inputCamera.transform.localScale = new Vector3(SaveJSON.cam_scal, SaveJSON.cam_scal, SaveJSON.cam_scal);
			ColorButton.color = SaveJSON.col;
			SendMessage("LoadChangeColor");
			Camera.main.backgroundColor = new Color(SaveJSON.b_col.x, SaveJSON.b_col.y, SaveJSON.b_col.z, 1);
			PlayerStatic();
			// GBgame.load_level is set by sav before the game scene opens. When it is set, the
			// existing objects are kept and refreshed instead of being rebuilt from the lists.
			if (!GBgame.load_level)
			{
				all_object.Clear();
				load_obj(SaveJSON.obj);
				load_lights(SaveJSON.lig);
				load_text(SaveJSON.tex);
				load_switch(SaveJSON.sw);
				// GB.copy keeps one copy-buffer object across scene loads through
				// DontDestroyOnLoad, so it is created only on the first load.
				if (GB.copy == null)
				{
					GameObject copy = (GameObject)Resources.Load("Sprites/Copy", typeof(GameObject));
					CopyObj = Instantiate(copy);
					DontDestroyOnLoad(CopyObj);
					GB.copy = CopyObj;
				}
				else
				{
					CopyObj = GB.copy;
				}
			}
			else
			{
				// DestroyImmediate removes this scene's Objects at once. Destroy would be
				// deferred, and Find could then return the object being destroyed rather than the
				// other one.
				DestroyImmediate(Objects);
				Objects = GameObject.Find("Objects");
				DestroyImmediate(Special);
				Special = GameObject.Find("Special");
				CopyObj = GB.copy;
				if(SaveJSON.obj.Count>0)
				{
					load_obj_physic(SaveJSON.obj);
					upd_text(SaveJSON.tex);
					upd_lights(SaveJSON.lig);
				}
			}
		}
		else
		{
			// Groups are parsed into their own record so the level's SaveJSON, including its
			// missions, is not touched.
			SaveClass save_l = new SaveClass();
			save_l = JsonUtility.FromJson<SaveClass>(str);
			posCentrLoadObj = save_l.cam_pos;
			LoadObjectCop.transform.position = save_l.cam_pos;
			add_object.Clear();
			GB.loadObject = true;
			load_obj(save_l.obj);
			load_lights(save_l.lig);
			load_text(save_l.tex);
			load_switch(save_l.sw);
			GameObject sav_copy = CopyObj;
			// CopyObj is pointed at LoadObjectCop for this copy and paste, then restored
			// afterwards, so it again names the object it named before the load.
			CopyObj = LoadObjectCop;

			// Centr is placed at the centre saved with the group before copying, which keeps the
			// group's positions relative to it.
			Centr.transform.position = posCentrLoadObj;
			CopyObject();
			PasteObject();
			GB.loadObject = false;
			foreach (RageSpline rg in LoadObjectCop.GetComponentsInChildren<RageSpline>(true))
			{
				Destroy(rg.gameObject);
			}
			CopyObj = sav_copy;
			sel_all_objects(false);
		}

		print("load mmmm " + load_object);

		if (!load_object)
		{
			// GB.POSE and GB.PLAYER are set before LoadPos and the bike connection, which read
			// them.
			GB.POSE = SaveJSON.p_pos;
			GB.PLAYER = SaveJSON.p_sel;
			Camera.main.gameObject.SendMessage("LoadPos");
			PlayerObj.GetComponent<RageSpline>().RefreshPhysics();
			if (GB.POSE > 0)
			{
				bike_connect(0);
				PlayerBike.GetComponent<RageSpline>().RefreshPhysics();
			}
			// Saved positions and rotation are applied after RefreshPhysics and bike_connect, so
			// those calls do not leave the restored pose in place of the saved one.
			PlayerObj.transform.position = SaveJSON.player;
			PlayerBike.transform.position = SaveJSON.bike;
			PlayerObj.transform.rotation = Quaternion.AngleAxis(SaveJSON.p_rot, Vector3.forward);
			Finish.transform.position = SaveJSON.fin;
			GB.Grid = SaveJSON.grid;
			GB.b_col_on = SaveJSON.b_col_on;
			SelectPogoda();
			GB.start_on = SaveJSON.start_on;
			GB.no_music = SaveJSON.no_music;
			GB.Light = 0.54f;
			// Light is stored as a string, with a dot or, in older files, a comma. Files without it
			// get the default 0.54.
			if (string.IsNullOrEmpty(SaveJSON.light))
			{
				GB.Light = 0.54f;
			}
			else
			{
				// A comma is turned into a dot before parsing with the invariant culture, so "0,6"
				// and "0.6" both give 0.6.
				GB.Light = float.Parse(SaveJSON.light.Replace(',', '.'), CultureInfo.InvariantCulture);
			}

			SendMessage("SetLight", GB.Light);
			// The Count check keeps an empty mission list from throwing; only the first mission
			// can set GB.mission_time.
			if (SaveJSON.m.Count>0 && SaveJSON.m[0].v > 0){GB.mission_time = SaveJSON.m[0].v;}
	
			int index = 0;
			foreach (mission item in SaveJSON.m)
			{
				GameObject prefab = (GameObject)Resources.Load("Sprites/NewMission", typeof(GameObject));
				GameObject entry = Instantiate(prefab);
				entry.transform.SetParent(parMission, false);
				entry.name = "mission";
				// index_m is set before the Load* messages so the set_mission_* handlers they
				// trigger write to SaveJSON.m[index].
				GB.index_m=index;
					entry.SendMessage("LoadMissionTime", item.v);
					entry.SendMessage("LoadMissionText", item.t);
				entry.SendMessage("LoadMissionN", item.n);
				entry.SendMessage("LoadMissionC", item.c);
				entry.SendMessage("LoadMissionTip", item.m);
				index++;
				}
		}
	}
	/// <summary>
	/// Appends a UI mission entry and a matching default record. The two are linked only by
	/// position, so later set_mission_* calls reach this record through GB.index_m.
	/// </summary>
	public void AddMission()
	{
		GameObject prefab = (GameObject)Resources.Load("Sprites/NewMission", typeof(GameObject));
		GameObject entry = Instantiate(prefab);
		entry.transform.SetParent(parMission, false);
		entry.name = "mission";
		mission m = new mission();
		m.m = 0;
		m.n = 0;
		m.t = string.Empty;
		m.v = 0f;
		m.c = 0;
		SaveJSON.m.Add(m);
	}
	/// <summary>
	/// Each setter writes one field of the mission at GB.index_m, and an index outside the list
	/// throws ArgumentOutOfRangeException. Load calls them through the LoadMission* messages.
	/// </summary>
	public void set_mission_time(float tim)
	{
		SaveJSON.m[GB.index_m].v = tim;
	}
	public void set_mission_text(string txt)
	{
		SaveJSON.m[GB.index_m].t = txt;
	}
	public void set_mission_tip(int tip)
	{
		SaveJSON.m[GB.index_m].m = tip;
	}
	public void set_mission_N(int n)
	{ 
		SaveJSON.m[GB.index_m].n = n;
	}
	public void set_mission_C(int c)
	{
		SaveJSON.m[GB.index_m].c = c;
	}
	/// <summary>
	/// The element at GB.index_m is removed, and every later mission moves down one index.
	/// </summary>
	public void delete_mission()
	{
		SaveJSON.m.Remove(SaveJSON.m[GB.index_m]);
	}
	/// <summary>
	/// Shows or hides the Pogoda object and the Star renderer depending on GB.b_col_on; Load calls
	/// it after restoring that flag.
	/// </summary>
	public void SelectPogoda()
	{
		if (GB.b_col_on) { Pogoda.SetActive (false);Star.enabled=false;}
		else { Pogoda.SetActive (true);Star.enabled = true;}
	}
	/// <summary>
	/// Selects exactly one control point: earlier selections are cleared, and the point number is
	/// taken from the digits in the object's name. For example, "point12" gives 12. A name with no
	/// digits makes int.Parse throw. The chosen point is drawn with a yellow fill and a white
	/// outline.
	/// </summary>
	public void SelectPoint(GameObject obj)
	{
		GB.selectedControlPoints.Clear();
		SendMessage("clear_point");
		int n = int.Parse(Regex.Replace(obj.name, "[^0-9]", string.Empty));
		if (GB.selectedControlPoints.Contains(n))
		{	return;}
		GB.selectedControlPoints.Add(n);
		obj.GetComponent<RageSpline>().SetFillColor1(new Color(1, 1, 0, 1));
		obj.GetComponent<RageSpline>().SetOutlineColor1(new Color(1, 1, 1, 1));
		obj.GetComponent<RageSpline>().RefreshMeshInEditor(true, true, false);
	}
	/// <summary>
	/// Mission records are cleared first so a loaded level does not keep missions from before. With
	/// no GB.LevelName, a new level is set up with default colour, light 0.54, grid 1, player and
	/// pose 0, and a fresh copy buffer. The name keyboard opens behind a blur. Otherwise the named
	/// level is loaded.
	/// </summary>
	void Awake()
	{
		SaveJSON.m.Clear();
		GB.mission_time = 0;
		if (GameObject.Find ("Loading")) {GameObject.Find ("Loading").SendMessage("FadeOut");
		}
		// The drawing line renderer is built in code: white, 0.1 wide, in world space, and
		// starting with no points.
		lineDraw = gameObject.AddComponent<LineRenderer>();
		lineDraw.material = new Material(Shader.Find("Sprites/Default"));
		lineDraw.positionCount = 0;
		lineDraw.startWidth = 0.1f;
		lineDraw.endWidth = 0.1f;
		lineDraw.startColor = Color.white;
		lineDraw.endColor = Color.white;
		lineDraw.useWorldSpace = true;
		pointsList = new List<Vector3>();
		if (GB.LevelName == null)
		{	all_object.Clear();
			PlayerStatic();
			GB.PLAYER = 0;
			GB.POSE = 0;
			Camera.main.gameObject.SendMessage("LoadPos");
			GB.keyboard_tip = "create level";
			GetComponent<RapidBlurEffect>().enabled = true;
			KeyboardGroup.SetActive(true);
			ColorButton.color = new Color(0.7f,0.7f, 0.7f, 1);
			GB.Light = 0.54f;
			SendMessage("SetLight", GB.Light);
			GB.Grid = 1;
			PlayerObj.GetComponent<RageSpline>().RefreshPhysics();
			GameObject copy = (GameObject)Resources.Load("Sprites/Copy", typeof(GameObject));
			CopyObj = Instantiate(copy);
			DontDestroyOnLoad(CopyObj);
			GB.copy = CopyObj;
		}
		else
		{
			Load(false);
		}
	}
	/// <summary>
	/// Hides every edit panel and resets the show* counter that goes with each one, so panel state
	/// and counters agree again.
	/// </summary>
	void CancelSelect()
	{
		SendMessage("hide_color");
		showC = 0;
		showP = 0;
		SendMessage("hide_trigger");
		showL = 0;
		SendMessage("hide_setting");
		showSetting = 0;
		SendMessage("hide_width");
		SelectLayer.SetActive(false);
		showLayer = 0;
		showScale = 0;
		showRotate = 0;
		showPoint = 0;
		SendMessage("ShowMenuObjects", false);
		showobjects = 0;
	}
	/// <summary>
	/// Turns off the blur from Awake; if the settings menu is open, its background is shown in
	/// place of the blur.
	/// </summary>
	public void Delete_blur()
	{
		GetComponent<RapidBlurEffect>().enabled = false;
		if (SettingMenu.activeSelf)
		{	SettingMenuFon.SetActive(true);}
	}
	/// <summary>
	/// Saves the whole level and opens the "game" scene. GBgame.load_level = true makes a later
	/// Load(false) take the branch that keeps existing objects.
	/// </summary>
	void sav()
	{
		Save(false);
		GBgame.load_level = true;
		GB.Perehod = "GameEditor";
		SceneManager.LoadScene("game");
	}
	/// <summary>
	/// Saves the selection as a group file, then calls MakePhotoObj while the objects are still
	/// under ObjectPhoto.
	/// </summary>
	void sav_objectF()
	{
		Save(true);
		MakePhotoObj();
	}
	public void load_objectF()
	{
		cancel_select_object(true);
		add_object.Clear();
		Load(true);
	}
	/// <summary>
	/// When levels/&lt;name&gt;.jpg already exists, sav runs after 0.5 s. Otherwise MakePhoto runs
	/// first and sav waits 3.3 s, so the photo step runs before the scene changes.
	/// </summary>
	void playGame() //save level and play
	{
		if (System.IO.File.Exists(Application.persistentDataPath + "/levels/" + GB.LevelName + ".jpg"))
		{	st_polygon_button();
			isSelecting = false;
			cancel_select_object(true);
			Invoke("sav", 0.5f);
		}
		else { MakePhoto(); st_polygon_button();isSelecting = false;cancel_select_object(true);Invoke("sav", 3.3f); }
	}
}
