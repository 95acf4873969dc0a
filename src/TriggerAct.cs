/*
 * Runs a switch's effects in play. ActivateStart arms the trigger and records where the target
 * stands, and ActivateSt fires it at once. Once armed, contact with the player schedules Fire
 * after tr_delay. Fire then applies each effect group whose flag is on: moving the object,
 * mission, checkpoint, weather, camera, sound and fixing in place.
 */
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

	/// <summary>
	/// False until ActivateStart runs; until then contact does nothing, though ActivateSt still
	/// fires.
	/// </summary>
	bool armed;
	Vector3 start_pos;
	Vector3 start_rot;

	// Arms the trigger: the player's first contact fires it.
	void ActivateStart()
	{
		armed = true;
		if (target_obj)
		{
			// This pose is the origin for non-relative moves; with no target it stays at zero.
			start_pos = target_obj.transform.position;
			start_rot = target_obj.transform.eulerAngles;
		}
	}

	// Always active: fires at once.
	void ActivateSt()
	{
		Fire();
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		Touch(col.gameObject);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		Touch(col.gameObject);
	}

	void Touch(GameObject other)
	{
		// Contains matches any tag that includes "player", not only that exact tag.
		if (!armed || !other.tag.Contains("player"))
		{
			return;
		}
		// With tr_once at zero the trigger stays armed, so every contact schedules another Fire
		// and several can be pending at once.
		if (tr_once != 0)
		{
			armed = false;
		}
		// Invoke finds the method by name, so renaming Fire breaks every delayed firing.
		Invoke("Fire", tr_delay);
	}

	// Applies each kind of the switch that is on.
	void Fire()
	{
		if (obj_activate && target_obj)
		{
			if (tr_mass > 0)
			{
				// Reuses the target's Rigidbody2D or adds one, then makes it dynamic; a tr_mass of
				// zero leaves the body untouched.
				Rigidbody2D body = target_obj.GetComponent<Rigidbody2D>() ? target_obj.GetComponent<Rigidbody2D>() : target_obj.gameObject.AddComponent<Rigidbody2D>();
				body.bodyType = RigidbodyType2D.Dynamic;
				body.mass = tr_mass;
			}
			// Relative moves and turns from where the target is; otherwise from where it was armed.
			Transform t = target_obj.transform;
			// If the target was armed at (2,3) with tr_movx 1, an absolute move lands at (3,3)
			// every time, while a relative move adds 1 to x on each firing.
			Vector3 pos = tr_relative != 0 ? t.position : start_pos;
			Vector3 rot = tr_relative != 0 ? t.eulerAngles : start_rot;
			t.position = pos + new Vector3(tr_movx, tr_movy, 0);
			t.eulerAngles = rot + new Vector3(0, 0, tr_rot);
			target_obj.reload = true;
		}
		if (mission_activate)
		{
			Camera.main.SendMessage("MissionComplete", tr_mission);
		}
		if (checkpoint_activate)
		{
			Camera.main.SendMessage("CheckpointComplete", transform.position);
		}
		if (weather_activate)
		{
			// The casts truncate, so 0.7 becomes 0.
			Camera.main.SendMessage("Rain", (int)tr_rain);
			Camera.main.SendMessage("Lightning", (int)tr_lightning);
			Camera.main.SendMessage("Intensity", (int)tr_weather);
		}
		if (cam_activate)
		{
			// When follow is off, the camera is parked at tr_cam_pos and GB.CameraFollowOff
			// records it.
			Camera.main.SendMessage("Cinemachine_off", tr_follow != 0);
			if (tr_follow == 0)
			{
				GB.CameraFollowOff = true;
				Camera.main.transform.position = tr_cam_pos;
			}
		}
		if (sound_activate)
		{
			AudioSource source = GetComponent<AudioSource>() ? GetComponent<AudioSource>() : gameObject.AddComponent<AudioSource>();
			source.volume = tr_sound_v;
			source.Play();
		}
		if (fix_activate && target_obj)
		{
			Rigidbody2D body = target_obj.GetComponent<Rigidbody2D>();
			if (body)
			{
				// The body is made static first, then moved to tr_xy; its z is kept.
				body.bodyType = RigidbodyType2D.Static;
			}
			target_obj.transform.position = new Vector3(tr_xy.x, tr_xy.y, target_obj.transform.position.z);
			target_obj.reload = true;
		}
	}
}
