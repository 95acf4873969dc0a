/*
 * Turns impacts on the tracked hinge joint into sound messages for player, judged by the larger
 * absolute reaction-force axis.
 */
using UnityEngine;

public class AddSoundHit : MonoBehaviour 
{
	public float Sensitivity;
	public GameObject player;
	public HingeJoint2D hj;
	void OnJointBreak2D(Joint2D brokenJoint)
	{
		// A broken joint is retagged pl_dead and always sends hit_bmx_sound at 1.
		brokenJoint.tag="pl_dead";
		player.SendMessage("hit_bmx_sound",1);
	}   
	void OnCollisionEnter2D(Collision2D coll)
	{
		if(hj)
		{
			float finalForce;
			Vector2 force=new Vector2(Mathf.Abs(hj.reactionForce.x),Mathf.Abs(hj.reactionForce.y));
			if(force.x>force.y)
			{
				finalForce=force.x;
			}
			else
			{
				finalForce=force.y;
			}
			// A force of 20000 sends hit_wheel_sound at about 0.67, and 45000 sends hit_bmx_sound
			// at 0.75.
			if(finalForce>10000 & finalForce<30000)
			{
				player.SendMessage("hit_wheel_sound",finalForce/30000);			
			}
			if(finalForce>30000)
			{
				player.SendMessage("hit_bmx_sound",finalForce/60000);			
			}		
		}  
    }  

}
