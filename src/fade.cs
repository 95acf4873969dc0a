/*
 * Runs a loading screen whose canvas survives scene loads. It fades in and then loads the scene
 * chosen by GB.Perehod, while the wh object spins 5 degrees each frame. FadeOut and FadeOutF hide
 * it again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using CI.QuickSave;
using UnityEngine.UI;

public class fade : MonoBehaviour {

	private CanvasGroup canvasGroup;
	public float time=1;
	public GameObject Can;

 public Text load_text;

	string scene_name;

	public GameObject wh;

	void FadeOutF()
	{
			canvasGroup.alpha = 0;
			SceneManager.UnloadSceneAsync("load");
	}
   
	public IEnumerator FadeOut()
	{
		// Ten steps of 0.1 alpha, each after a realtime wait of 0.001·i seconds, so at least 0.055
		// s in all. The waits ignore Time.timeScale, and each one lasts at least until the next
		// frame.
		for (int i = 1; i < 11; i++)
			{
			yield return new WaitForSecondsRealtime(0.001f * i);
			canvasGroup.alpha -= 0.1f;
			}
			Destroy(Can);
	}

	IEnumerator FadeIn()
	{
		for (int i = 1; i < 11; i++)
			{
			yield return new WaitForSecondsRealtime(0.001f * i);
			canvasGroup.alpha += 0.1f;
			}

			yield return null;
			Ok();
			
	}

	void Ok()
	{

		// Editor transitions load "editor", play and community ones load "game", and the Back ones
		// load "menu". LoadSceneMode.Single replaces all open scenes, while Can survives through
		// DontDestroyOnLoad.
		if(GB.Perehod=="GameEditor"){scene_name="editor";}
		if(GB.Perehod=="community"){scene_name="game";}
		if(GB.Perehod=="PlayGame" || GB.Perehod=="PlayChallenge"){scene_name="game";}

		if(GB.Perehod=="BackPlayGame" || GB.Perehod=="BackGameEditor"  || GB.Perehod=="Backcommunity" ||  GB.Perehod=="BackPlayChallenge"){scene_name="menu";}

		SceneManager.LoadSceneAsync(scene_name, LoadSceneMode.Single);
	}

	void Awake () 
	{
		
		DontDestroyOnLoad(Can);
		canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0;
	}

	

	  void Start()
	  {
        StartCoroutine("FadeIn");
	  }

	  void Update()
	  {
        wh.transform.eulerAngles = new Vector3(wh.transform.eulerAngles.x, wh.transform.eulerAngles.y, wh.transform.eulerAngles.z + 5);
	  }
	  
}
