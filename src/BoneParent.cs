using UnityEngine;
using UnityEngine.SceneManagement;


public class BoneParent : MonoBehaviour 
{
	public GameObject target;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Copies local values, so the poses match only under equivalent parents.
		transform.localPosition=target.transform.localPosition;	
		transform.localRotation=target.transform.localRotation;	
		
	}
}
