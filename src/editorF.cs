/*
 * Builds level objects (lights, texts and switches) from prefabs under Resources/Sprites and
 * configures each through its RageSpline. The last object created is left in GB.Rage for the
 * caller. In the editor, CreateSwitch shows a visible switch with lines to the objects it is
 * linked to. In play, it instead attaches a TriggerAct to a linked object that carries the trigger
 * settings. LightZ turns a depth value into two material blend values, and FadeCanvas is a
 * coroutine that animates a CanvasGroup's alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

public class editorF
{
	/// <summary>
	/// Scratch value holding the single linked-object index chosen in CreateSwitch. It is shared
	/// between calls and is only meaningful within one call.
	/// </summary>
	static int oo;
	static int st;
	static RageSpline rs;
	public static void testObject(GameObject newGameObject)
	{
		Debug.Log("TEST "+newGameObject.name);
	}
	
	/// <summary>
	/// Instantiates the light prefab rotated r degrees about Z, sizes its RectTransform to w by h,
	/// and copies the settings onto its RageSpline. Each call takes the next GB.OrderSpecial
	/// sorting order.
	/// </summary>
	public static void CreateLight(float xx,float yy,float r, Color col, int w, int h, int tip, float intensity,int zamok, Transform par, bool editor, int gr=0, int pr=0) {
		GameObject prefab = (GameObject)Resources.Load("Sprites/s", typeof(GameObject));
		GameObject newobj = GameObject.Instantiate(prefab,new Vector3(xx,yy,0),Quaternion.AngleAxis(r,Vector3.forward));

		SFLight lightc;
		lightc=newobj.GetComponent<SFLight>();
		lightc.color=col;
		lightc.intensity=intensity;

		newobj.GetComponent<RectTransform>().sizeDelta=new Vector2(w,h);

		newobj.transform.SetParent(par);
		newobj.name="s";
		GB.Rage=newobj.GetComponent<RageSpline>();
		// Setting the local position after parenting makes xx and yy count relative to par rather
		// than world coordinates.
		GB.Rage.transform.localPosition=new Vector3(xx,yy,0);
		GB.Rage.mass=0;
		GB.Rage.friction=0;
		GB.Rage.bounce=0;
		GB.Rage.intensity=intensity;
		GB.Rage.width=w;
		GB.Rage.height=h;
		GB.Rage.SetFillColor1(col);
		GB.Rage.locked=zamok;

		Renderer rend = GB.Rage.GetComponent<Renderer>();

		rend.sortingOrder=GB.OrderSpecial;

		// Outside the editor the shape is hidden and its collider disabled, so only the light
		// itself remains.
		if(editor==false)
		{
		GB.Rage.Visible=false;
		GB.Rage.gameObject.GetComponent<PolygonCollider2D>().enabled=false;
		}

		GB.Rage.tip=tip;
		GB.Rage.group=gr;
		GB.Rage.pr=pr;

		// tip 0 is a point light with a centred pivot. Any other value is a spot light whose pivot
		// sits at its left edge, so it extends to one side of its position.
		if(tip==0)
		{
			  GB.Rage.gameObject.GetComponent<SFLight>().cookieTexture=(Texture2D)Resources.Load("Sprites/Point");
			  GB.Rage.gameObject.GetComponent<RectTransform>().pivot=new Vector2(0.5f,0.5f);
			  Texture text = ((Texture)Resources.Load("Sprites/editor/Button_light", typeof(Texture))) as Texture;
			GB.Rage.gameObject.GetComponent<MeshRenderer>().material.mainTexture =text;
		}
		else
		{
			  GB.Rage.gameObject.GetComponent<SFLight>().cookieTexture=(Texture2D)Resources.Load("Sprites/Spot");
			  GB.Rage.gameObject.GetComponent<RectTransform>().pivot=new Vector2(0f,0.5f);
			  Texture text =((Texture)Resources.Load("Sprites/editor/Button_spot", typeof(Texture))) as Texture;
			GB.Rage.gameObject.GetComponent<MeshRenderer>().material.mainTexture =text;
		}

		GB.Rage.RefreshMeshInEditor(true,true,false);

		GB.OrderSpecial++;

	}

	/// <summary>
	/// An alignment a of 0, 1 or 2 gives top-left, top or top-right, and any other value keeps the
	/// prefab's alignment. Font size is s tenths, so s=50 gives 5.
	/// </summary>
	public static void CreateText(Vector3 pos,float r, Color col, string loadtext, int i, int l, int zamok, 
	Transform par,int a, int s, int b=0, bool editor=true, int gr=0, int pr=0) {
		
		GameObject prefab = (GameObject)Resources.Load("Sprites/t", typeof(GameObject));
		GameObject newobj = GameObject.Instantiate(prefab,pos,Quaternion.AngleAxis(r,Vector3.forward));

		TextMeshPro te=newobj.GetComponentInChildren<TextMeshPro>();

      te.color = col;

		te.text = loadtext;
		if (a == 0)
		{
			te.alignment = TextAlignmentOptions.TopLeft;
		}
		if (a == 1)
		{
			te.alignment = TextAlignmentOptions.Top;
		}
		if (a == 2)
		{
			te.alignment = TextAlignmentOptions.TopRight;
		}

		te.fontSize = s * 0.1f;

		newobj.transform.SetParent(par);
		newobj.name="t";		
		GB.Rage=newobj.GetComponent<RageSpline>();
		GB.Rage.text_alignment=a;
		GB.Rage.text_size=s;
		GB.Rage.text_sub=b;

		GB.Rage.transform.position = pos;
		GB.Rage.mass=0;
		GB.Rage.friction=0;
		GB.Rage.bounce=0;
		GB.Rage.SetFillColor1(col);
		GB.Rage.locked=zamok;
		GB.Rage.group=gr;

		Renderer rend = GB.Rage.GetComponent<Renderer>();

		// Layer index i picks the sorting layer "z i", so i=3 gives "z 3". The text renderer below
		// gets the same layer and order l so it draws together with its spline.
		rend.sortingLayerName="z "+i;
			rend.sortingOrder=l;

		GB.Rage.layer=i;
	
		GB.Rage.pr=pr;
		// The object was just named "t", so this block runs on every call.
		if(GB.Rage.name=="t")
		{
          GB.Rage.SetPhysics(RageSpline.Physics.Text);

			Renderer rend_txt = te.GetComponent<Renderer>();
			rend_txt.sortingLayerName="z "+i;
			rend_txt.sortingOrder=l;

			GB.Rage.transform.SetSiblingIndex(l);

			if(editor==false)
			{
			GB.Rage.Visible=false;
			if(GB.Rage.gameObject.GetComponent<PolygonCollider2D>()){
			GB.Rage.gameObject.GetComponent<PolygonCollider2D>().enabled=false;}
			}
		}

		GB.Rage.RefreshMeshInEditor(true,true,false);
		GB.Rage.RefreshPhysics();
			// Texts count on GB.Order, while lights and switches use GB.OrderSpecial.
			GB.Order++;

	}

	/// <summary>
	/// o1 and o2 are indices of linked objects, and 0 means no link. With editor true a visible
	/// switch is built; with editor false only a TriggerAct on a linked object is created. Only the
	/// first entry of each trigger list is read.
	/// </summary>
	public static void CreateSwitch(float xx,float yy,float r, float s, Color col, int zamok,
			 int o1, int o2, int i, int a, float d, int on,
			 List<objects_trigger> o, List<camera_trigger> m, List<mission_trigger> mi, 
			 List<sound_trigger> so, List<checkpoint_trigger> ch, List<weather_trigger> w, List<fix_trigger> f,
			Transform par, bool editor, int gr=0)
	{


			if(editor)
			{

			GameObject prefab = (GameObject)Resources.Load("Sprites/w", typeof(GameObject));
			GameObject newobj = GameObject.Instantiate(prefab,new Vector3(xx,yy,0),Quaternion.AngleAxis(0,Vector3.forward));
			newobj.name="w";
			newobj.transform.SetParent(par);

			// A scale of 0 would collapse the switch, so it is treated as 1.
			if(s==0){s=1;}
			newobj.transform.localScale=new Vector3(s,s,s);

			GB.Rage=newobj.GetComponent<RageSpline>();
			GB.Rage.SetFillColor1(col);

			GB.Rage.o1=o1;
			GB.Rage.o2=o2;
			GB.Rage.group=gr;

			if(o1!=0 && o2!=0)
			{
				LineRenderer lineRenderer = GB.Rage.GetComponentInChildren<LineRenderer>();
				lineRenderer.startColor=col;
				lineRenderer.endColor=col;
				// GB.loadObject makes Draw_my.add_object the source of linked objects instead of
				// all_object. Each linked object records this switch in its SwSpine list.
				if(GB.loadObject)
				{
				lineRenderer.SetPosition(0, Draw_my.add_object[o1].transform.position);
				lineRenderer.SetPosition(1, GB.Rage.transform.position);
				lineRenderer.SetPosition(2, Draw_my.add_object[o2].transform.position);
				Draw_my.add_object[o1].SwSpine.Add(GB.Rage);
				Draw_my.add_object[o2].SwSpine.Add(GB.Rage);
				}
				else
				{
				lineRenderer.SetPosition(0, Draw_my.all_object[o1].transform.position);
				lineRenderer.SetPosition(1, GB.Rage.transform.position);
				lineRenderer.SetPosition(2, Draw_my.all_object[o2].transform.position);
				Draw_my.all_object[o1].SwSpine.Add(GB.Rage);
				Draw_my.all_object[o2].SwSpine.Add(GB.Rage);
				}
			}

			// With a single link, the line's second and third points both sit on that object, so
			// the line draws one segment.
			if(((o1==0 && o2!=0) || (o2==0 && o1!=0)))
			{

				if(o1!=0){oo=o1;}
				if(o2!=0){oo=o2;}
				
				LineRenderer lineRenderer = GB.Rage.GetComponentInChildren<LineRenderer>();
				lineRenderer.SetPosition(0, GB.Rage.transform.position);
				lineRenderer.startColor=col;
				lineRenderer.endColor=col;
				if(GB.loadObject)
				{
				lineRenderer.SetPosition(1, Draw_my.add_object[oo].transform.position);
				lineRenderer.SetPosition(2, Draw_my.add_object[oo].transform.position);
				Draw_my.add_object[oo].SwSpine.Add(GB.Rage);
				}
				else
				{
				lineRenderer.SetPosition(1, Draw_my.all_object[oo].transform.position);
				lineRenderer.SetPosition(2, Draw_my.all_object[oo].transform.position);
				Draw_my.all_object[oo].SwSpine.Add(GB.Rage);
				}

			}
			GB.Rage.tr_invert=i;
			GB.Rage.tr_activate=a;
			GB.Rage.tr_delay=d;
			GB.Rage.tr_once=on;

			if(o.Count>0)
			{
			GB.Rage.tr_mass=o[0].m;
			GB.Rage.tr_rot=o[0].r;
			GB.Rage.tr_movex=o[0].x;
			GB.Rage.tr_movey=o[0].y;
			GB.Rage.tr_del=o[0].d;
			GB.Rage.tr_relative=o[0].o;
			}
		
			Renderer rend1 = GB.Rage.GetComponent<Renderer>();

			rend1.sortingOrder=GB.OrderSpecial;

			// Each branch copies the material so that changing its texture leaves other renderers
			// sharing the prefab material untouched. If several lists are non-empty, the texture
			// from the later branch is the one that stays.
			if(m.Count>0)
			{
			rend1.material = new Material(rend1.material);
			rend1.material.name="Mat cam";
			Texture text = (Texture)Resources.Load("Sprites/editor/switch_cam", typeof(Texture)) as Texture;
			rend1.material.mainTexture = text;
			GB.Rage.tr_cam_pos=m[0].v;
			GB.Rage.tr_follow=m[0].f;
			GB.Rage.tr_interface=m[0].i;
			GB.Rage.tr_finish=m[0].e;
			GB.Rage.tr_gaz=m[0].g;
			}

			if(mi.Count>0)
			{

			rend1.material = new Material(rend1.material);
			rend1.material.name="Mat cam";
			Texture text = (Texture)Resources.Load("Sprites/editor/switch_mission", typeof(Texture))as Texture;
			rend1.material.mainTexture = text;
			GB.Rage.mission_n=mi[0].n;
			}
		
			if(so.Count>0)
			{
			rend1.material = new Material(rend1.material);
			rend1.material.name="Mat cam";
			Texture text = (Texture)Resources.Load("Sprites/editor/switch_sound", typeof(Texture))as Texture;
			rend1.material.mainTexture = text;
			GB.Rage.sound=so[0].s;
			GB.Rage.sound_c=so[0].c;
			GB.Rage.sound_v=so[0].v;
			GB.Rage.sound_3D=so[0].d;
			GB.Rage.sound_l=so[0].l;
			}

			if(ch.Count>0)
			{
			rend1.material = new Material(rend1.material);
			rend1.material.name="Mat cam";
			Texture text = (Texture)Resources.Load("Sprites/editor/switch_checkpoint", typeof(Texture))as Texture;
			rend1.material.mainTexture = text;
			GB.Rage.checkpoint=ch[0].n;
			}

			if(w.Count>0)
			{
			rend1.material = new Material(rend1.material);
			rend1.material.name="Mat cam";
			Texture text = (Texture)Resources.Load("Sprites/editor/switch_weather", typeof(Texture))as Texture;
			rend1.material.mainTexture = text;
			GB.Rage.tr_time=w[0].t;
			GB.Rage.tr_speed_time=w[0].s;
			GB.Rage.tr_rain=w[0].r;
			GB.Rage.tr_lightning=w[0].l;
			}

			if(f.Count>0)
			{
			rend1.material = new Material(rend1.material);
			rend1.material.name="Mat cam";
			Texture text = (Texture)Resources.Load("Sprites/editor/switch_fix", typeof(Texture))as Texture;
			rend1.material.mainTexture = text;
			GB.Rage.tr_fix=f[0].t;
			GB.Rage.tr_fix_coll=f[0].c;
			}

			GB.Rage.mass=0;
			GB.Rage.friction=0;
			GB.Rage.bounce=0;

		
			GB.Rage.RefreshMeshInEditor(true,true,false);
			
			GB.OrderSpecial++;

			}
		
		if(!editor)
		{

			

			// st becomes 1 when a linked object already has tr_stay>0 and switch_add==1, and in
			// that case no TriggerAct is added.
			st=0;
			
			if(o1!=0 && o2!=0)
			{

			rs=Draw_my.all_object[o1];
			// A hidden linked object gets its collider re-enabled so that triggers on it can fire.
			// With two links this is skipped when a fix trigger is present; with one link it
			// always happens.
			if(Draw_my.all_object[o1].GetComponent<PolygonCollider2D>().enabled==false && Draw_my.all_object[o1].Visible==false && f.Count<=0)
			{Draw_my.all_object[o1].GetComponent<PolygonCollider2D>().enabled=true;}
			if(Draw_my.all_object[o1].tr_stay>0 && Draw_my.all_object[o1].switch_add==1){st=1;}
			
			}

			if(((o1==0 && o2!=0) || (o2==0 && o1!=0)))
			{
				
				if(o1!=0){oo=o1;}
				if(o2!=0){oo=o2;}

				rs=Draw_my.all_object[oo];
				if(Draw_my.all_object[oo].GetComponent<PolygonCollider2D>().enabled==false && Draw_my.all_object[oo].Visible==false)
				{Draw_my.all_object[oo].GetComponent<PolygonCollider2D>().enabled=true;}
				if(Draw_my.all_object[oo].tr_stay>0 && Draw_my.all_object[oo].switch_add==1){st=1;}

			}

			if((o1>0 || o2>0) && st==0)
			{

				// With two links the TriggerAct sits on the o1 object and targets o2. With one
				// link it sits on and targets the same object.
				TriggerAct ta = rs.gameObject.AddComponent<TriggerAct>();

				
				if(o.Count>0)
				{
				ta.obj_activate=true;
				ta.tr_mass=o[0].m;
				ta.tr_rot=o[0].r;
				ta.tr_movx=o[0].x;
				ta.tr_movy=o[0].y;
				ta.tr_del=o[0].d;
				ta.tr_relative=o[0].o;
				}

				if(m.Count>0)
				{
				ta.cam_activate=true;
				ta.tr_cam_pos=m[0].v;
				ta.tr_follow=m[0].f;
				ta.tr_interface=m[0].i;
				ta.tr_finish=m[0].e;
				ta.tr_gaz=m[0].g;
				}

				if(mi.Count>0)
				{		
				ta.mission_activate=true;
				ta.tr_mission=mi[0].n;
				}

				if(so.Count>0)
				{
				ta.sound_activate=true;
				ta.tr_sound_c=so[0].c;
				ta.tr_sound=so[0].s;
				ta.tr_sound_v=so[0].v;
				ta.tr_sound_3D=so[0].d;
				ta.tr_sound_l=so[0].l;
				}

				if(ch.Count>0)
				{
				ta.checkpoint_activate=true;
				ta.tr_checkpoint=ch[0].n;
				// When the saved checkpoint is the zero vector, the new trigger gets checkpoint_on
				// 0.
				if(GB.savCheckpoint==new Vector3(0,0,0)){ta.checkpoint_on=0;}
				}

				if(w.Count>0)
				{
				ta.weather_activate=true;
				ta.tr_weather=w[0].t;
				ta.tr_speed_time=w[0].s;
				ta.tr_rain=w[0].r;
				ta.tr_lightning=w[0].l;
				}

				if(f.Count>0)
				{
				ta.fix_activate=true;
				ta.tr_fix=f[0].t;
				ta.tr_fix_coll=f[0].c;
				ta.tr_xy=new Vector2(xx,yy);
				}

				ta.tr_act=a;
				ta.tr_delay=d;
				ta.tr_once=on;

				if(o1!=0 && o2!=0)
				{ta.target_obj=Draw_my.all_object[o2];}
			
				if(((o1==0 && o2!=0) || (o2==0 && o1!=0)))
				{ta.target_obj=Draw_my.all_object[oo];}

				// a==3 marks the trigger as always active and sends ActivateSt before the
				// ActivateStart message that every added trigger receives.
				if(a==3){
                ta.alway_activate=true;
                ta.SendMessage("ActivateSt");}
		        else
				{
				
				}
					
                ta.SendMessage("ActivateStart");
			}
		}
	}

			
	
	


	/// <summary>
	/// From 1 upward, z_val shifts weight from _SoftHardMix to _AmbientOnlyMix: 25 gives 0.75 and
	/// 0.25, and 100 gives 0 and 1. Zero gives full soft-hard mix, and negative values give full
	/// ambient.
	/// </summary>
	public static void LightZ(int z_val, Renderer renderCom)
	{
		if(z_val>=1){

			float b = 1 - z_val / 100f;
			renderCom.material.SetFloat("_SoftHardMix", b);

			float a = z_val / 100f;
			renderCom.material.SetFloat("_AmbientOnlyMix", a);

		}
		if(z_val==0){
			renderCom.material.SetFloat("_SoftHardMix", 1f);
			renderCom.material.SetFloat("_AmbientOnlyMix", 0f);
		}
		if(z_val<0){
			renderCom.material.SetFloat("_SoftHardMix", 0f);
			renderCom.material.SetFloat("_AmbientOnlyMix", 1f);
		}
	}

	

	public static IEnumerator FadeCanvas(CanvasGroup canvas, float startAlpha, float endAlpha, float duration)
    {
        float startTime = Time.time;
        float endTime = Time.time + duration;
        float elapsedTime = 0f;
        canvas.alpha = startAlpha;

        while (Time.time <= endTime)
        {
            elapsedTime = Time.time - startTime;
            // This equals elapsed/duration. On the first frame elapsed is 0, so duration/0 is
            // infinity and the result is 0. With duration 2 after 0.5 s, a fade starting at 1
            // gives alpha 0.75.
            float percentage = 1f / (duration / elapsedTime);

            if (startAlpha > endAlpha)
            {
                canvas.alpha = startAlpha - percentage;
            }
            else
            {
                canvas.alpha = startAlpha + percentage;
            }

            yield return new WaitForEndOfFrame();
        }

        // The loop ends on a time check, so its last frame may stop short of the target; this line
        // sets the exact end value.
        canvas.alpha = endAlpha;
    }

	

}
