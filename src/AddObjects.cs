/*
 * Builds an object picker from two sources and records the user's choice in GB. StartLoad clears
 * both lists. It then fills obj_standart with a button per texture in the Resources folder
 * Objects, and obj_my with a button per extensionless file in the persistent objects folder,
 * loading a same-named .png as that button's preview. Each button's click calls SelObject, which
 * stores the name and source flag and moves the highlight from the previously chosen button,
 * tracked in img_sav. After 0.2 seconds, GoObject sends load_objectF, but only if a name is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class AddObjects : MonoBehaviour
{
	public GameObject MenuAddObjects;
	public GameObject obj_standart;
	public GameObject obj_my;
	public Text obj_text;
	Image img_sav;
	/// <summary>
	/// Waits for the download, then decodes the bytes into a texture; LoadImage resizes it from the
	/// initial 320 by 320 to the image's own size. The preview is enabled only once it has content.
	/// </summary>
	IEnumerator loadImage(RawImage obj, string url)
	{
		WWW www = new WWW(url);
        yield return www;
        Texture2D screenShot = new Texture2D(320, 320, TextureFormat.RGBA32, false);
        screenShot.LoadImage(www.bytes);
        screenShot.filterMode = FilterMode.Point;
        // Copies the material so the new texture does not change other images that share it.
        obj.material = new Material(obj.material);
        obj.texture = screenShot;
        obj.material.mainTexture = screenShot;
        obj.enabled = true;
	}
	void CloseMenuObjects()
	{
		SendMessage("load_objectF");
	}
	public void GoObject()
	{
		if(!string.IsNullOrEmpty(GB.objname))
		{
			Invoke("CloseMenuObjects",0.2f);	
		}
	}
	void Awake()
	{

	}
	public void SelObject(string  obj_name,Button btn,bool standart)
	{
		GB.objname_standart=standart;
		GB.objname=obj_name;
		// Resets the previous selection: turns its highlight off, returns its preview to 1.4 scale
		// and hides its label.
		if(img_sav)
		{
			img_sav.enabled=false;
			img_sav.GetComponentInChildren<RawImage>().transform.localScale=new Vector3(1.4f,1.4f,1.4f);
			img_sav.GetComponentInChildren<Text>(true).gameObject.SetActive(false);
		}
		img_sav=btn.GetComponent<Image>();
		img_sav.enabled=true;
		 btn.GetComponentInChildren<RawImage>().transform.localScale=new Vector3(1.8f,1.8f,1.8f);	
		btn.GetComponentInChildren<Text>(true).gameObject.SetActive(true);
	}
	void ShowMenuObjects(bool hide)
	{
		MenuAddObjects.SetActive(hide);
		if(hide)
		{
			StartLoad();
		}
	}

	/// <summary>
	/// Destroys the existing buttons first so that reopening the menu does not duplicate them.
	/// </summary>
	void StartLoad()
	{
		foreach(Button button in obj_standart.GetComponentsInChildren<Button>() )
		{
			Destroy(button.gameObject);
		}
		foreach(Button button in obj_my.GetComponentsInChildren<Button>() )
		{
			Destroy(button.gameObject);
		}
		UnityEngine.Object[] files =Resources.LoadAll("Objects", typeof(Texture2D));
		foreach(Texture2D f in files)
		{		
			GameObject go=Instantiate(Resources.Load("Sprites/AddObjects")) as GameObject;
			go.transform.parent=obj_standart.transform;
			go.transform.localScale=new Vector3(0.6f,0.6f,0.6f);
			string pth = System.IO.Path.GetFileName(f.name);
			// Underscores become spaces in the shown label, so red_box shows as red box, while the
			// click still passes the raw name.
			string label = System.Text.RegularExpressions.Regex.Replace(pth, "_", " ");
			go.GetComponentInChildren<Text>(true).text=label;
			RawImage  preview=go.GetComponentInChildren<RawImage>(true);  
			preview.texture=f;
  		    Button GoButton=go.GetComponent<Button>();
			GoButton.onClick.AddListener(delegate(){SelObject( pth,GoButton,true); });
		}
		Canvas.ForceUpdateCanvases();
		int my_count=0;
		foreach( string dir in Directory.GetFiles (Application.persistentDataPath + "/objects" ))
		{
			 string pth = System.IO.Path.GetFileName(dir);
			// Only names without a dot count as user objects, so the .png previews are skipped
			// here.
			if(!pth.Contains("."))
			{
				GameObject go=Instantiate(Resources.Load("Sprites/AddObjects")) as GameObject;
				go.transform.parent=obj_my.transform;
				go.transform.localScale=new Vector3(0.6f,0.6f,0.6f);
				string label = System.Text.RegularExpressions.Regex.Replace(pth, "_", " ");
				go.GetComponentInChildren<Text>(true).text=label;
				RawImage  preview=go.GetComponentInChildren<RawImage>(true);  
				preview.enabled=false;
				if(File.Exists(Application.persistentDataPath + "/objects/"+ pth +".png"))
				{
					StartCoroutine(loadImage(preview,"file://"+Application.persistentDataPath + "/objects/"+ pth +".png"));
				}
				Button GoButton=go.GetComponent<Button>();
				GoButton.onClick.AddListener(delegate(){SelObject(pth,GoButton,false); });

				my_count++;
			}
		}


	}
	void Update ()
	{
	}
}
