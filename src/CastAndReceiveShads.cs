/*
 * Turns on shadow casting and receiving for this object's renderer once at start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class CastAndReceiveShads : MonoBehaviour
{
	void Start()
	{
		GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
		GetComponent<Renderer>().receiveShadows = true;
	}
}
