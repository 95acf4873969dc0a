using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's shared state across scenes: the editor's tool and selection, the level being edited or
/// played, and the player's settings.
/// </summary>
public static class GB
{
	public static RageSpline Rage;
	public static string tool = "select";
	public static string keyboard_tip;
	public static List<GameObject> pointMarker = new List<GameObject>();
	public static List<int> selectedControlPoints = new List<int>();
	public static List<Vector3> vert = new List<Vector3>();
	public static float Depth;
	public static int Order;
	public static int OrderSpecial;
	public static float Grid = 1;
	public static bool Grid_on;
	public static int selmov;
	public static float line_scale;
	public static bool loadObject;
	public static GameObject copy;
	public static string objname;
	public static bool objname_standart;
	public static int TriggerNumber;
	public static int index_m;

	// The level and how it was reached: Perehod names the scene change, LevelMenu the level list.
	public static string LevelName;
	public static string LevelMenu;
	public static string Perehod;
	public static byte[] LoadLevel;
	public static string Login;
	/// <summary>The free-edition flag: 1 unless a test's own call sets it.</summary>
	public static int DR2Free = 1;

	// The level's settings, as saved with it.
	public static float Light;
	public static bool b_col_on;
	public static bool start_on;
	public static bool no_music;
	public static float mission_time;

	// Play state.
	public static int PLAYER;
	public static int POSE;
	public static Vector3 savCheckpoint;
	public static Vector3 savCam;
	public static float sav_timer;
	public static float best_time;
	public static bool Restart;
	public static bool CameraFollowOff;
	public static bool pause_start;
	public static bool dead;
	public static bool Control;
	public static int Gaz;

	// Sound and the debug console.
	public static AudioSource[] music;
	public static int sound_off;
	public static int music_off;
	public static int consol;

	// The data folders the editor and the game read and write.
	static GB()
	{
		foreach (string dir in new[] { "levels", "objects", "best" })
			Directory.CreateDirectory(Application.persistentDataPath + "/" + dir);
	}
}
