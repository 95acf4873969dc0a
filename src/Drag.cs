using UnityEngine;

/// <summary>
/// On Centr: moves the selection, which sel_all_objects parents to Centr, with the finger.
/// </summary>
public class Drag : MonoBehaviour
{
	public static bool dragging;
	public static bool reset;
}
