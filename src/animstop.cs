using UnityEngine;
using UnityEngine.SceneManagement;


public class animstop : MonoBehaviour 
{

	 /// <summary>
	 /// Speed 0 freezes the Animator on its current pose until speed is set again.
	 /// </summary>
	 public void  AnimStop(){
		print("ssssstop called at: "+Time.deltaTime);
		GetComponent<Animator>().speed=0;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
