/*
 * Counts drag-tagged objects inside this trigger and tells the main camera as each one enters or
 * leaves. The static isGrounded, shared by every instance, is cleared along with tr_on when an
 * exit leaves the count at zero or below. Activate sets it only while the count is positive.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.EventSystems;


public class coliss_box : MonoBehaviour 
{
	public static bool isGrounded;
 	public int Ncontacts;
 	public int tr_on;
	void OnTriggerStay2D(Collider2D col)
	{
		if(col.gameObject.tag == "drag")
		{
		}
	
	}
	void OnTriggerEnter2D(Collider2D col)
	{
			if(col.gameObject.tag == "drag")
			{
				Camera.main.SendMessage("select_object_box",col.gameObject);
			 	Ncontacts++;
			}
	}
	
	void OnTriggerExit2D(Collider2D col)
	{
		if(col.gameObject.tag == "drag")
		{
	
		 	Camera.main.SendMessage("cancel_object_box",col.gameObject);
			Ncontacts--;
		}
		if(Ncontacts <= 0)
		{
		 	tr_on=0;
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
