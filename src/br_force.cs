/*
 * On each physics step, disables the fixed joint once its reaction force magnitude exceeds
 * breakForce.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class br_force : MonoBehaviour 
{
	private FixedJoint2D joint;
	public float breakForce;
	void Start()
	{
		joint = gameObject.GetComponent<FixedJoint2D>();
		
	}   

	void FixedUpdate()
	{
		if(joint.GetReactionForce(Time.deltaTime).magnitude>breakForce)
		{
			joint.enabled=false;
		}
	}
}
