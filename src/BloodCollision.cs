/*
 * Paints blood splatters where this particle system's particles hit tagged objects. Each splatter
 * is parented to the hit object and gets a random sprite, rotation and scale. It draws above
 * earlier splatters through the shared counter GBgame.index_blood. The shader integer _Reff links
 * splatter and object: the first hit on a player gives both a fresh GBgame.index_add value and
 * retags the object to its bloody variant, so later hits reuse that value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections.Generic;

public class BloodCollision : MonoBehaviour 
{
	private ParticleSystem part;
public  List<ParticleCollisionEvent> collisionEvents;

	void OnParticleCollision(GameObject other) 
	{
	 int numCollisionEvents = part.GetCollisionEvents(other, collisionEvents);

	 if(other.tag=="player" || other.tag=="dynamic" || other.tag=="drag" || other.tag=="player_bloody" || other.tag=="pl_dead" ||
	 	other.tag=="bloody_dead" || other.tag=="special")
	 {
		GameObject prefab=(GameObject)Resources.Load("Sprites/Splatter", typeof(GameObject));
		// Uses only the first collision event, placed at 0.1 less than the hit object's z.
		Vector3 pos=new Vector3(collisionEvents[0].intersection.x,collisionEvents[0].intersection.y,other.transform.position.z-0.1f);
		 GameObject splatter =  Instantiate<GameObject>(prefab,pos, other.transform.localRotation);
		GBgame.add_blood.Add(splatter);

		 splatter.transform.parent=other.transform;  
		 SpriteRenderer sr=splatter.GetComponentInChildren<SpriteRenderer>();

		 // Random.Range with integers excludes its maximum, so this picks bl_1 to bl_4.
		 sr.sprite = Resources.Load("Sprites/bl_"+Random.Range(1,5), typeof(Sprite)) as Sprite;
		 sr.transform.rotation=Quaternion.Euler(0,0,Random.Range(0,360));

		 float sx=Random.Range(0.3f,1.5f);
		 float sy=Random.Range(0.3f,1.5f);
		 sr.transform.localScale=new Vector3(sx,sy,1);

		 Renderer rend=other.GetComponent<Renderer>();	

		 sr.sortingOrder=GBgame.index_blood;

		GBgame.index_blood++;
	
		 if(other.tag=="player_bloody" || other.tag=="bloody_dead")
		 {
		 	sr.material.SetInt("_Reff",rend.sharedMaterial.GetInt("_Reff"));	
		 }
		else if(other.tag=="player"  || other.tag=="pl_dead")
		{
			 GBgame.index_add++;
 			
		 	sr.material.SetInt("_Reff",GBgame.index_add);	
		 	rend.sharedMaterial.SetInt("_Reff",GBgame.index_add);
		
			if(other.tag=="pl_dead")
			{
				other.tag="bloody_dead";
			}
			else
			{
				other.tag="player_bloody";
			}	
        
		}
		else if(other.tag=="dynamic" | other.tag=="special" | other.tag=="drag")
		{
 			
			// For these objects, a value below 2 is read as not yet assigned.
			if(rend.material.GetInt("_Reff")<2 )
			{
				GBgame.index_add++;
				sr.material.SetInt("_Reff",GBgame.index_add);		
				rend.material.SetInt("_Reff",GBgame.index_add);		
			}
			else
			{
				sr.material.SetInt("_Reff",rend.sharedMaterial.GetInt("_Reff"));	
			}
		}			
	 }
	}
	void Start () 
	{
	 part = GetComponent<ParticleSystem>();
	 collisionEvents = new List<ParticleCollisionEvent>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
