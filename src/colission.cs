using UnityEngine;
using UnityEngine.SceneManagement;


public class colission : MonoBehaviour 
{
	public static int isColl=0;
	// Use this for initialization
	void Start()
	{
		isColl=0;
	}   
	
	/// <summary>
	/// The last reported contact wins, so touching ground and a drag object together can flip this
	/// every step.
	/// </summary>
	void OnCollisionStay2D(Collision2D col) 
	{
		if(col.gameObject.tag=="drag" | col.gameObject.tag=="dynamic")
		{
			isColl=1;
		}
		else
		{	
			isColl=0;			
		}
	}
	
	void OnCollisionExit2D(Collision2D col) 
	{
			// Any contact ending clears the flag, even when others remain.
			isColl=0;			
	}	
}
