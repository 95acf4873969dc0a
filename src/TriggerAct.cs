using UnityEngine;

/// <summary>
/// Added in play to the object a switch is linked to (editorF.CreateSwitch): the switch's trigger
/// kinds, fired by the player's contact or at once when always active.
/// </summary>
public class TriggerAct : MonoBehaviour
{
	public RageSpline target_obj;
	public int tr_act;
	public float tr_delay;
	public int tr_once;
	public bool alway_activate;

	public bool obj_activate;
	public float tr_mass;
	public float tr_rot;
	public float tr_movx;
	public float tr_movy;
	public float tr_del;
	public float tr_relative;

	public bool cam_activate;
	public Vector3 tr_cam_pos;
	public int tr_follow;
	public int tr_interface;
	public int tr_finish;
	public float tr_gaz;

	public bool mission_activate;
	public int tr_mission;

	public bool sound_activate;
	public int tr_sound;
	public int tr_sound_c;
	public float tr_sound_v;
	public int tr_sound_3D;
	public float tr_sound_l;

	public bool checkpoint_activate;
	public int tr_checkpoint;
	public int checkpoint_on;

	public bool weather_activate;
	public float tr_weather;
	public float tr_speed_time;
	public float tr_rain;
	public float tr_lightning;

	public bool fix_activate;
	public float tr_fix;
	public float tr_fix_coll;
	public Vector2 tr_xy;
}
