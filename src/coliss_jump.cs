/*
 * Ground sensor that counts overlapping non-trigger polygon colliders on the Default layer. It
 * keeps the static isGrounded, shared by every instance, true while that count is positive and
 * false once an exit leaves it at zero or below.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class coliss_jump : MonoBehaviour 
{
	public static bool isGrounded;
	public int Ncontacts;

	void Start()
	{
// Local z becomes 360 minus the selected player's world z, so a player at 30 degrees gives 330.
transform.localEulerAngles=new Vector3(0,0,360-		Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].transform.eulerAngles.z);	
	}
	void Awake()
	{
		Ncontacts = 0;
	}
	void OnTriggerStay2D(Collider2D col)
	{
		if(col.gameObject.layer == LayerMask.NameToLayer("Default"))
		{
		if(col.gameObject.GetComponent<PolygonCollider2D>() != null)
			{
		  if(col.gameObject.GetComponent<PolygonCollider2D>().isTrigger	== false)
		  	{
				Activate();
			}
		  }
		}
	}
	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.gameObject.layer == LayerMask.NameToLayer("Default"))
		{
		if(col.gameObject.GetComponent<PolygonCollider2D>() != null)
			{
			if(col.gameObject.GetComponent<PolygonCollider2D>().isTrigger	== false)
			{
			 	Ncontacts++;
				Activate();
			}
			}
		}
	}
	
	void OnTriggerExit2D(Collider2D col)
	{
		if(col.gameObject.layer == LayerMask.NameToLayer("Default"))
		if(col.gameObject.GetComponent<PolygonCollider2D>() != null)
			{
		  if(col.gameObject.GetComponent<PolygonCollider2D>().isTrigger == false)
			{
			 	Ncontacts--;
			}
		  }
		// This check runs on every exit, including colliders that were never counted.
		if(Ncontacts <= 0)
		{
			isGrounded = false;
		}
	}
	private void Activate()
	{
		if(Ncontacts > 0)
		{
			isGrounded = true;
		}
	}	
}
