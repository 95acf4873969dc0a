using UnityEngine;

/// <summary>
/// On the game camera: the level's running time, from the level's start to the finish, which
/// FinishCollision reports with Finish_level. GB.sav_timer carries it across a restart from a
/// checkpoint.
/// </summary>
public class LevelTimer : MonoBehaviour
{
	float start;

	// The level starts: its clock, and a finish of its own.
	void Start()
	{
		start = Time.time - GB.sav_timer;
		FinishCollision.fin = false;
	}

	void Finish_level()
	{
		SendMessage("MissionCompleteTime", Time.time - start);
	}

	void OnDestroy()
	{
		GB.sav_timer = GB.Restart && GB.savCheckpoint != Vector3.zero ? Time.time - start : 0;
	}
}
