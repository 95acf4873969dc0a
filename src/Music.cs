using UnityEngine;

/// <summary>
/// The scene's music sources, which GB.music hands to the editor and the game: the menu tune, the
/// level tune and the third track.
/// </summary>
public class Music : MonoBehaviour
{
	public AudioSource[] sources;

	void Awake()
	{
		GB.music = sources;
	}
}
