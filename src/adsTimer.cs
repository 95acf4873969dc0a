using UnityEngine;


public class adsTimer : MonoBehaviour 
{
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Counts frames, not seconds. After 18000 frames it raises ads_timer and restarts the
		// count.
		if(GBgame.ads_timer==0)
		{
			GBgame.ads_add++;
			if(GBgame.ads_add==18000)
			{
				GBgame.ads_add=0;	
				GBgame.ads_timer=1;		
			}
		}							
	}

}
