using UnityEngine;
using UnityEngine.SceneManagement;


public class colission_zad : MonoBehaviour 
{
	public static int isColl=0;
	// Use this for initialization
	void Start()
	{
		isColl=0;
	}   
	
	/// <summary>
	/// Set while a drag or dynamic object stays in contact; other contacts leave it as it is.
	/// </summary>
	void OnCollisionStay2D(Collision2D col) 
	{
		if(col.gameObject.tag=="drag" | col.gameObject.tag=="dynamic")
		{
			isColl=1;
		}
	}
	
	void OnCollisionExit2D(Collision2D col) 
	{
			// Any contact ending clears the flag, even when others remain.
			isColl=0;			
	}	
}
