using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The two players the camera switches between; GB.PLAYER indexes them.
/// </summary>
public class SelectPlayer : MonoBehaviour
{
	public GameObject[] Players;
}

/// <summary>
/// On a player: the point the game camera follows.
/// </summary>
public class join : MonoBehaviour
{
	public GameObject centr;
}

/// <summary>
/// The type of the scenes' TestLev field.
/// </summary>
public class LevelName : MonoBehaviour
{
}

/// <summary>
/// The editor's settings file.
/// </summary>
[Serializable]
public class SettingsClass
{
}

/// <summary>
/// One object group: the ids of its members.
/// </summary>
[Serializable]
public class groupClass
{
	public List<int> g = new List<int>();
}

/// <summary>
/// Added in play by an object trigger that rotates its target; the reload code removes it.
/// </summary>
public class obj_trig_rot : MonoBehaviour
{
}
