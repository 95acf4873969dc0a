/*
 * Loads a level into the scene, restores the player, camera, weather and music, and tracks mission
 * progress and best times for that level. Awake resets game flags, picks the Resources path and
 * calls Load. Load decompresses LZMA-packed UTF-8 JSON into SaveJSON. On the first load it builds
 * every object. On later loads it resets the objects kept across scene reloads with
 * DontDestroyOnLoad, and GBgame.load_level tells the two cases apart. Objects are registered in
 * Draw_my.all_object by id in the order objects, lights, texts, switches, and the reset path finds
 * them again by those ids. missionLoad builds the mission rows from SaveJSON.m and a compressed
 * best file under persistentDataPath; MissionComplete, MissionCompleteTime and SaveMission then
 * update the rows, the static progress_mission map, the PlayerPrefs coin total and that file
 * during play.
 */
using UnityEngine;
using Cinemachine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Globalization;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Text;
using System.Text.RegularExpressions;


public class Game_start : MonoBehaviour {
	/// <summary>
	/// Filled in place from the level JSON by Load; SaveMission and MissionComplete index its
	/// mission list m by the same position used for the mission rows.
	/// </summary>
	public SaveClass SaveJSON = new SaveClass();
	public GameObject Objects;
	public GameObject Special;
	public GameObject MISSIONS;
	public GameObject Text_medal_finEnd;
	public GameObject Text_medal_fin;
	public GameObject boxColliderObj;
	public GameObject CinemachineObj;
	public PolygonCollider2D Collider2D;

	public string json;
	public GameObject Finish;
	public LevelName TestLev;
	public GameObject Pogoda;
	public bool MainMenu;
	public Text LevelNameText;
	public Text LevelNameStart;
	public Text BestText;
	public Text BestEnd;
	public GameObject Weather;
	public GameObject velik;
	public GameObject rukzak;
	public Transform parMission;
	public List <GameObject> mission_obj = new List <GameObject>();
	public Text MenuMissionCompleteText;
	public Text MenuMissionCompleteTextF;
	public Text MenuMissionCompleteCoin;
	public Text MenuMissionCompleteCoinF;
	public Text TextTotalCoin;
	public Text TextCoin;
	public Slider SliderCoin;

	/// <summary>
	/// Static, so progress made in a run survives a scene reload such as a checkpoint restart. Keys
	/// are mission positions in SaveJSON.m and values are the count reached, 1 for a met time
	/// mission. It is emptied only by missionClear and by missionLoad in the main menu.
	/// </summary>
	private static Dictionary <int,int> progress_mission = new Dictionary <int,int> ();
	/// <summary>
	/// Entries whose saved pr is above 0. After loading they are moved under the object registered
	/// in Draw_my.all_object with that id. The list is cleared at the start of each Load.
	/// </summary>
	private List <RageSpline> ObjectsParAdd = new List <RageSpline>();
	/// <summary>
	/// Resources path for built-in levels, set in Awake before Load reads it.
	/// </summary>
	private string level_patch;
	public AudioClip MusicLevel;
	public AudioClip MusicStartLevel;
	
	private string jsonload;
	/// <summary>
	/// Best time read by missionLoad. A value of 0 means no best exists yet, and
	/// MissionCompleteTime then treats any time as a new best.
	/// </summary>
	private float timbest;
	private JointMotor2D jm;
	/// <summary>
	/// Set once a checkpoint position exists and never cleared within this instance; while set,
	/// objects with tr_stay 2 stay removed on restart.
	/// </summary>
	private bool chec_n;
	/// <summary>
	/// Whether the object being reset stays removed after a restart. It is set per object from
	/// tr_stay while GB.Restart is on, and the reset steps that follow read it.
	/// </summary>
	private bool chec_del;
	/// <summary>
	/// Running id counter that starts at 0 for each instance. It advances for every created entry,
	/// whether or not the entry has a saved id, so the k-th entry in load order gets running number
	/// k.
	/// </summary>
	private int nn_load;

	/// <summary>
	/// Only outside the main menu; the menu scene's virtual camera is left as it is.
	/// </summary>
	public void Cinemachine_off(bool act){
		if(!MainMenu){
			CinemachineObj.SetActive(act);
		}
	}
	/// <summary>
	/// Changes only the z of the virtual camera's offset extension and keeps x and y.
	/// </summary>
	public void Cinemachine_setz(float z){
		CinemachineCameraOffset offSet = CinemachineObj.GetComponent<CinemachineCameraOffset>();
		offSet.m_Offset = new Vector3(offSet.m_Offset.x, offSet.m_Offset.y, z);
	}
	/// <summary>
	/// Values above 0 are sent as a fraction, so 40 becomes 0.4. A value of 0 sends int 0, and
	/// negative values send nothing.
	/// </summary>
	public void Rain(int act){
		if(act > 0){
			Weather.SendMessage("IntRain", (float)act*0.01f);
		}
		if(act == 0){
			Weather.SendMessage("IntRain", act);
		}
	}
	/// <summary>
	/// Lightning is switched on before its strength is set, and its strength is set to 0 before it
	/// is switched off; values below 0 do nothing.
	/// </summary>
	public void Lightning(int act){
		if(act > 0){
			Weather.SendMessage("LightningToggleChanged", true);
			Weather.SendMessage("IntLightning", (float)act*0.01f);

		}
		if(act == 0){
			Weather.SendMessage("IntLightning", act);
			Weather.SendMessage("LightningToggleChanged", false);
		}
	}
	/// <summary>
	/// Sent as a fraction, so 75 becomes 0.75.
	/// </summary>
	public void Intensity(int act){
		Weather.SendMessage("IntensitySliderChanged", (float)act*0.01f);
	}
	/// <summary>
	/// Runs on the first scene unload after DeleteStatic and then unsubscribes itself. Clearing
	/// load_level makes the next Awake build every object again instead of resetting the kept ones.
	/// </summary>
	public void DeleteObj(){
		GBgame.load_level = false;
		Destroy(GameObject.Find("Objects"));
		Destroy(GameObject.Find("Special"));
		if(GB.LevelMenu == "community"){
			Destroy(GameObject.Find("Objects"));
			Destroy(GameObject.Find("Special"));
		}
		SceneManager.sceneUnloaded -= SceneUnloaded;
	}
	/// <summary>
	/// Order matters here. Game flags are reset before Load, Load runs before the objects are
	/// marked DontDestroyOnLoad, and load_level turns true only afterwards. As a result only the
	/// first load of a level builds objects, and later reloads take the reset path.
	/// </summary>
	void Awake(){
		GB.CameraFollowOff = false;
		Cinemachine_off(true);
		GB.Control = false;
		GB.dead = false;
		GB.Gaz = 0;
		GB.POSE = 0;
		GB.PLAYER = 0;
		// A stored camera position comes from CheckpointComplete while the camera was not
		// following. It is restored here and Cinemachine following stays off.
		if(GB.savCam != new Vector3(0f, 0f, 0f)){
			Camera.main.transform.position = GB.savCam;
			GB.CameraFollowOff = true;
			Cinemachine_off(false);
		}
		if(GameObject.Find("Loading")){
		GameObject.Find("Loading").SendMessage("FadeOut");
		}
		// Two named levels come from a separate Resources folder; all other levels come from
		// Levels.
		level_patch = "Levels/" + GB.LevelName;

		if(GB.LevelName == "Tualrito" | GB.LevelName == "Loraga"){
			level_patch = "Levels_m/" + GB.LevelName;
		}
			// Blood tracking starts fresh on every scene load.
			GBgame.add_blood.Clear();
			GBgame.index_add = 1;
			GBgame.index_blood = 0;
		if(!MainMenu){
			Load();
		}
		// Keeps the built hierarchies alive across scene reloads, so a restart can reset them
		// without rebuilding.
		if(!GBgame.load_level && !MainMenu){
		DontDestroyOnLoad(Objects);
		DontDestroyOnLoad(Special);
		}
			// The menu loads the asset named "menu" into the existing ObjectsMenu object, which
			// serves as both the object parent and the special parent. The position offset set
			// here is the same one Load adds to the menu player and bike positions.
			if(MainMenu){
		GB.LevelName = "menu";
		Objects = GameObject.Find("ObjectsMenu");
		Special = Objects;
		Load();
		Objects.transform.localPosition = new Vector3(139.76f, 13.9f, 0);
		Objects.name = "ObjectsMainMenu";
			}
		GBgame.load_level = true;
		// Read after Load, which can change GB.start_on. Without the flag, time is frozen; with
		// it, only pause_start is set.
		if(!MainMenu & GB.start_on == false){
		Time.timeScale = 0;	
		}
		if(!MainMenu & GB.start_on == true){
			GB.pause_start = true;
		}
	}
	void StartTim (){
		Time.timeScale = 0;
	}
	
	void cnsB(){
	}
	void Start () {
	if(MainMenu){
		GBgame.load_level = false;
	}
	// Uses music sources at indexes 0, 1 and 2 of GB.music. Loraga and Wunomol switch source 1 to
	// their own clip when sav_timer is 0, and every other level stops source 1.
	if(!MainMenu){
		GB.pause_start = false;
		if(GB.music != null){
		GB.music[0].volume = 0.05f;
		GB.music[2].volume = 0;
		}
		if(GB.POSE > 0){
			Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].gameObject.SendMessage("Connect_false");
		}
		if(GB.Perehod == "PlayGame" | GB.Perehod == "PlayChallenge"){
			if(GB.LevelName == "Loraga" && GB.music.Length > 0){
			GB.music[0].volume = 0;
			if(GB.sav_timer == 0){
			GB.music[1].clip = MusicLevel;
			GB.music[1].volume = 0.05f;
			GB.music[1].Play();
			}
			}
			if(GB.LevelName == "Wunomol" & GB.sav_timer == 0 && GB.music.Length > 0){
				GB.music[0].volume = 0;
				GB.music[1].clip = MusicStartLevel;
				GB.music[1].volume = 0.05f;
				GB.music[1].Play();
			}
			
			if(GB.LevelName != "Loraga" & GB.LevelName != "Wunomol" && GB.music.Length > 0){
			GB.music[1].Stop();
			}
		}
		// Muting by the level flag or by the music_off setting comes last, so it overrides the
		// volumes set above.
		if(GB.no_music | GB.music_off == 1 && GB.music != null){
		GB.music[0].volume = 0;
		GB.music[1].Stop();
		GB.music[2].volume = 0;
		}
		// Points the virtual camera at the centre object of the player chosen by GB.PLAYER, which
		// Load set from the level.
		CinemachineObj.GetComponent<CinemachineVirtualCamera>().Follow = Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].GetComponent<join>().centr.transform;
		CinemachineObj.GetComponent<CinemachineVirtualCamera>().LookAt = Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].GetComponent<join>().centr.transform;
	}
	}

	/// <summary>
	/// Defers DeleteObj to the next scene unload instead of destroying now.
	/// </summary>
	public void DeleteStatic(){
		SceneManager.sceneUnloaded += SceneUnloaded;
	}
	void SceneUnloaded(Scene scene){
		DeleteObj();
	}
	/// <summary>
	/// One-shot: the handler destroys every object tagged blood, then removes itself.
	/// </summary>
	public void DeleteBlood(){
		SceneManager.sceneUnloaded += BloodUnloaded;
	}
	void BloodUnloaded(Scene scene){
		DestroyBlood();
		SceneManager.sceneUnloaded -= BloodUnloaded;
	}
	void go_editor(){
			GBgame.load_level = true;
			SceneManager.LoadScene("editor");
		
	}
	public void DestroyBlood(){
		GameObject[] arr = GameObject.FindGameObjectsWithTag("blood");
		for(int i = 0; i < arr.Length; i++) {
			Destroy(arr[i]);
		}
	}
	/// <summary>
	/// Runs the whole level setup. The gate lets through the main menu, the three listed menus, and
	/// any level with a file under persistentDataPath/levels; otherwise nothing happens.
	/// </summary>
	public void Load(){
		if(File.Exists(Application.persistentDataPath + "/levels/" + GB.LevelName)
		| GB.LevelMenu ==  "community" || GB.LevelMenu ==  "playgame" || GB.LevelMenu ==  "challenge" | MainMenu == true){
			// Each source holds LZMA-compressed UTF-8 JSON: the menu asset, GB.LoadLevel bytes for
			// community, the level_patch asset for playgame and challenge, and the saved file for
			// every other LevelMenu value.
			if(MainMenu){
			byte[] arr = Resources.Load<TextAsset>(GB.LevelName).bytes;
				byte[] arrr = LZMAtools.DecompressLZMAByteArrayToByteArray(arr);
			jsonload = Encoding.UTF8.GetString(arrr);
			}else{
				if(GB.LevelMenu ==  "community"){
					byte[] arr = LZMAtools.DecompressLZMAByteArrayToByteArray(GB.LoadLevel);
					jsonload = Encoding.UTF8.GetString(arr);
				}
				if(GB.LevelMenu ==  "playgame" | GB.LevelMenu ==  "challenge"){
					byte[] arr = Resources.Load<TextAsset>(level_patch).bytes;
					byte[] arrr = LZMAtools.DecompressLZMAByteArrayToByteArray(arr);
					jsonload = Encoding.UTF8.GetString(arrr);
				}
						if(GB.LevelMenu !=  "community" && GB.LevelMenu !=  "playgame" && GB.LevelMenu !=  "challenge" ){
				byte[] arr = File.ReadAllBytes(Application.persistentDataPath + "/levels/" + GB.LevelName);
					byte[] arrr = LZMAtools.DecompressLZMAByteArrayToByteArray(arr);
				jsonload = Encoding.UTF8.GetString(arrr);
				}
			}
				// Overwrites the fields of the existing SaveJSON rather than creating a new
				// object.
				JsonUtility.FromJsonOverwrite(jsonload, SaveJSON);
				// The light defaults to 0.54 when the level stores none. A comma decimal such as
				// "0,7" becomes "0.7", so the invariant-culture parse gives 0.7.
				GB.Light = 0.54f;
				if(String.IsNullOrEmpty(SaveJSON.light)){
				}else{
				GB.Light = float.Parse(SaveJSON.light.Replace(',', '.'), CultureInfo.InvariantCulture);
				}
				Camera.main.SendMessage("SetLight", GB.Light);
				ObjectsParAdd.Clear();
				// The first load builds objects in the order objects, lights, texts, switches,
				// because ids without a saved n are assigned in that order and the reset path
				// recomputes them the same way. Switches are created on both paths but registered
				// only here.
				if(!GBgame.load_level){
				Draw_my.all_object.Clear();
				load_obj(SaveJSON.obj);
				load_lights(SaveJSON.lig);
				load_text(SaveJSON.tex);
				load_switch(SaveJSON.sw);
				}else{
					// On the reset path texts and lights run first, so their parented entries are
					// already in ObjectsParAdd when load_obj_physic reparents the list. An empty
					// object list skips the whole reset.
					if(SaveJSON.obj.Count > 0){
				upd_text(SaveJSON.tex);
				upd_lights(SaveJSON.lig);
				load_obj_physic(SaveJSON.obj);
				load_switch(SaveJSON.sw);
					}
					
				}
			GB.start_on = SaveJSON.start_on;
			GB.no_music = SaveJSON.no_music;
			if(MainMenu == true){
			GB.Control = true;	
			}
			// When POSE is above 0, the code below detaches the player's CapsuleCollider2D child
			// and places it at the saved bike position.
			GB.PLAYER = SaveJSON.p_sel;
			GB.POSE = SaveJSON.p_pos;
			// With no checkpoint the saved start pose is used, and the menu adds its fixed offset.
			// With a checkpoint the player starts there, POSE is cleared and start_on turned off,
			// which Awake then reads.
			if(GB.savCheckpoint == new Vector3(0f, 0f, 0f)){
				if(MainMenu){
				Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].transform.position = new Vector3(SaveJSON.player.x + 139.76f, SaveJSON.player.y + 13.9f, 0f);
				}
				if(GB.POSE > 0){
					GameObject bike = Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].GetComponentInChildren<CapsuleCollider2D>().gameObject;
					bike.transform.parent = null;
					bike.transform.position = SaveJSON.bike;
					if(MainMenu){
						bike.transform.position = new Vector3(SaveJSON.bike.x + 139.76f, SaveJSON.bike.y + 13.9f, 0f);
					}
				}
				if(!MainMenu){
				Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].transform.position = SaveJSON.player;
				}
				Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].transform.eulerAngles = new Vector3(0f,0f,SaveJSON.p_rot);
				Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].SetActive(true);
			}else{
				Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].transform.position = GB.savCheckpoint;
				Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].SetActive(true);
				GB.POSE = 0;
				GB.start_on = false;
			}
			// In the menu a posed player gets Connect_false and player_static; in a level the
			// camera gets LoadPos instead.
			if(MainMenu){
				if(GB.POSE > 0){
				Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].gameObject.SendMessage("Connect_false");
				Camera.main.GetComponent<SelectPlayer>().Players[GB.PLAYER].gameObject.SendMessage("player_static");
				}
			}else{
			Camera.main.gameObject.SendMessage("LoadPos");	
			}
			GB.Restart = false;
			// Alpha is forced to 1. SelectPogoda then sets Pogoda from b_col_on.
			Camera.main.backgroundColor = new Color (SaveJSON.b_col.x,
			SaveJSON.b_col.y,
			SaveJSON.b_col.z, 1);
			GB.b_col_on = SaveJSON.b_col_on;
			SelectPogoda();
			if(Finish){
			Finish.transform.position = SaveJSON.fin;
			}
			if(!MainMenu){
			missionLoad(SaveJSON.m);
			}

		}
		}
		/// <summary>
		/// Clears the static progress, so the next missionLoad reads progress from the best file
		/// again.
		/// </summary>
		public void missionClear(){
					progress_mission.Clear();
		}
		/// <summary>
		/// Builds one UI row per mission. It first creates an empty best file for GB.LevelName if
		/// none exists, which SaveMission and MissionCompleteTime need when they read it later.
		/// </summary>
		public void missionLoad(List <mission> mL){
			TextCoin.text = PlayerPrefs.GetInt ("coin", 0).ToString();
			if(LevelNameText){
			// Underscores in the level name are shown as spaces, so "Dark_Hill" is shown as "Dark
			// Hill".
			string shown_name = Regex.Replace(GB.LevelName,"_"," ");
			LevelNameText.text = shown_name;
			LevelNameStart.text = shown_name;
			}
			if(!File.Exists(Application.persistentDataPath + "/best/" + GB.LevelName)){
					SaveBestClass best = new SaveBestClass();
					string json = JsonUtility.ToJson(best);
					byte[] arr = Encoding.UTF8.GetBytes(json);
					byte[] arrr = LZMAtools.CompressByteArrayToLZMAByteArray(arr);
					File.WriteAllBytes(Application.persistentDataPath + "/best/" + GB.LevelName, arrr);
			}
			if(File.Exists(Application.persistentDataPath + "/best/" + GB.LevelName)){
				byte[] arr = File.ReadAllBytes(Application.persistentDataPath + "/best/" + GB.LevelName);
					byte[] arrr = LZMAtools.DecompressLZMAByteArrayToByteArray(arr);
				jsonload = Encoding.UTF8.GetString(arrr);
				SaveBestClass BestSave = new SaveBestClass();
				JsonUtility.FromJsonOverwrite(jsonload, BestSave);
				// A best of 75.25 gives minutes 1 and seconds 15, shown as "01:15:250" together
				// with the milliseconds below.
				if(BestSave.b > 0){
				int minutes = Mathf.FloorToInt(BestSave.b / 60F);
				int seconds = Mathf.FloorToInt(BestSave.b % 60F);
				timbest = BestSave.b;
				GB.best_time = timbest;
				// Milliseconds as float; a time such as 75.2507 gives 250.7, floored to 250.
				float ms = BestSave.b * 1000;
				ms = ms % 1000;
				BestText.text = string.Format("{0:00}:{1:00}:{2:000}",minutes,seconds,Mathf.FloorToInt(ms));
					if(BestEnd){
							BestEnd.text = BestText.text;
					}
				}else{
					BestText.text = "00:00.000";
				}
				// The menu starts from an empty progress map; inside a level, progress made
				// earlier in the run is kept.
				if(MainMenu){
					progress_mission.Clear();
				}
				// Removes the previous rows by destroying every object under parMission that holds
				// an Image, inactive ones included.
				mission_obj.Clear();
				var images = parMission.GetComponentsInChildren<Image>(true);
				foreach(Image go in images){
					Destroy(go.gameObject);
				}
				int i = 0;
				// With no missions, the header text and its image are hidden and mission_no is
				// sent to this object's components.
				if(mL.Count == 0 && MISSIONS ){
					MISSIONS.GetComponent<Text>().enabled = false;
					MISSIONS.GetComponentInChildren<Image>().enabled = false;
					SendMessage("mission_no");
			}
				// Row index i equals the mission's position in mL, the key shared by
				// progress_mission, lev_progress and MissionComplete.
				foreach(mission m in mL){
				GameObject prefab = (GameObject)Resources.Load("Sprites/M", typeof(GameObject));
					GameObject newUIItem = Instantiate(prefab);
					newUIItem.transform.SetParent(parMission, false);
					newUIItem.name = "mission";
					mission_obj.Add(newUIItem);
					var textMy = newUIItem.GetComponentsInChildren<Text>(true);
					textMy[0].text = m.t;
					int pr_m = 0;
					int entry_i = 0;
					// Saved progress is copied from the best file only when no checkpoint is set.
					// Every entry matching i is read, so the last one wins. If the static map then
					// holds i, the row shows that value.
					foreach(lev_p l in BestSave.lev_progress){
						if(l.m == i){
							if(GB.savCheckpoint == new Vector3(0f, 0f, 0f)){
							pr_m = BestSave.lev_progress[entry_i].n;
							progress_mission[i] = pr_m;
							}
						}
						entry_i++;
					}
						if(progress_mission.ContainsKey(i))
						{
							pr_m = progress_mission[i];
						}
					// Type 0 is a time mission. v is the target in seconds, and progress 1 means
					// the target was met. The row's Image at index 2 is the completion mark, and
					// met rows get the highlight colour on both texts.
					if(m.m == 0){
					int minutes = Mathf.FloorToInt(m.v / 60F);
					int seconds = Mathf.FloorToInt(m.v % 60F);
					float ms = m.v * 1000;
					ms = ms % 1000;
					// A target of 90.5 shows as "01:30:500".
					string target_time = String.Format("{0:00}:{1:00}:{2:000}",minutes,seconds,Mathf.FloorToInt(ms));
					textMy[1].gameObject.SetActive(true);
					textMy[1].text = target_time;
						if(pr_m == 1){
							textMy[0].color = new Color (1f, 0.776f,0f);
							textMy[1].color = new Color (1f, 0.776f,0f);
							var im = mission_obj[i].GetComponentsInChildren<Image>();
							im[2].enabled = true;
								}else{
									textMy[0].color = new Color (1f, 1f,1f);
									textMy[1].color = new Color (1f, 1f,1f);
									var im = mission_obj[i].GetComponentsInChildren<Image>();
									im[2].enabled = false;
								}
					}
					// Type 1 counts events. With n of 1 no counter is shown; otherwise the counter
					// reads, for example, "2 / 5", and the row is complete only when progress
					// equals n.
					if(m.m == 1){
						if(m.n == 1){
							textMy[1].text = string.Empty;
						if(pr_m == 1){
							textMy[0].color = new Color (1f, 0.776f,0f);
							textMy[1].color = new Color (1f, 0.776f,0f);
							var im = mission_obj[i].GetComponentsInChildren<Image>();
							im[2].enabled = true;
								}else{
									textMy[0].color = new Color (1f, 1f,1f);
									textMy[1].color = new Color (1f, 1f,1f);
									var im = mission_obj[i].GetComponentsInChildren<Image>();
									im[2].enabled = false;
								}
						}else{
					textMy[1].text = (pr_m) + " / " + m.n;
						if(pr_m == m.n){
							textMy[0].color = new Color (1f, 0.776f,0f);
							textMy[1].color = new Color (1f, 0.776f,0f);
							var im = mission_obj[i].GetComponentsInChildren<Image>();
							im[2].enabled = true;
								}else{
									textMy[0].color = new Color (1f, 1f,1f);
									textMy[1].color = new Color (1f, 1f,1f);
									var im = mission_obj[i].GetComponentsInChildren<Image>();
									im[2].enabled = false;
								}
					}
					}
					// The reward label is shown only for rewards above 1.
					if(m.c > 1){
					textMy[2].gameObject.SetActive(true);
					textMy[2].text = m.c.ToString();
					textMy[2].GetComponentInChildren<Image>().enabled = true;
					}
					i++;
				}
				
			}
		}
		/// <summary>
		/// Stores progress Ln for mission position Lm in the best file and pays the reward. This
		/// happens only in PlayGame, PlayChallenge and community; other modes change nothing. The
		/// method reads the best file, so it must already exist, which missionLoad ensures.
		/// </summary>
		public void SaveMission(int Lm, int Ln){
			if(GB.Perehod == "PlayGame" | GB.Perehod == "PlayChallenge" | GB.Perehod == "community"){
			SaveBestClass BestSave = new SaveBestClass();
			byte[] arr = File.ReadAllBytes(Application.persistentDataPath + "/best/" + GB.LevelName);
				byte[] arrr = LZMAtools.DecompressLZMAByteArrayToByteArray(arr);
			jsonload = Encoding.UTF8.GetString(arrr);
			JsonUtility.FromJsonOverwrite(jsonload, BestSave);
			int coins = PlayerPrefs.GetInt ("coin", 0);
			// A reward of exactly 1 is not added to the coin total; every other value, 0 included,
			// is added to the PlayerPrefs coin count and shown.
			if(SaveJSON.m[Lm].c != 1){
			PlayerPrefs.SetInt("coin", coins + SaveJSON.m[Lm].c);
			TextCoin.text = (coins + SaveJSON.m[Lm].c).ToString();
			}
			BestSave.all_m = SaveJSON.m.Count;
			// Updates every lev_progress entry whose m is Lm, or appends one if none matches. For
			// example, saving mission 2 with 3 when the list holds {0,1} and {2,1} changes the
			// second entry to {2,3}.
			if(BestSave.lev_progress.Count == 0){
				BestSave.lev_progress.Add(new lev_p{m = Lm, n = Ln});
			}else{
				int entry_i = 0;
				bool found = false;
			foreach(lev_p l in BestSave.lev_progress){
				if(l.m == Lm){
				BestSave.lev_progress[entry_i].n = Ln;
				found = true;
				}
				entry_i++;
				}
			if(!found){
				BestSave.lev_progress.Add(new lev_p{m = Lm, n = Ln});
			}
		}
		// Written back LZMA-compressed, in the same format missionLoad reads.
		string json = JsonUtility.ToJson(BestSave);
					byte[] arrmis = Encoding.UTF8.GetBytes(json);
					byte[] arrrmis = LZMAtools.CompressByteArrayToLZMAByteArray(arrmis);
					File.WriteAllBytes(Application.persistentDataPath + "/best/" + GB.LevelName, arrrmis);
			
		}
		}
		/// <summary>
		/// Sends a GET request with the WWW class and only logs the result.
		/// </summary>
		private IEnumerator upl_rec(string url){
			WWW www = new WWW(url);
			yield return www;
			if(www.error == null){
	Debug.Log("sav time ");
		}else{
			Debug.Log ("ERROR: " + www.error);
		}
		}
		/// <summary>
		/// A time below timbest, or any time when timbest is 0, becomes the best in the three play
		/// modes. timbest itself is not updated here.
		/// </summary>
		public void MissionCompleteTime(float timeL){
			if(timeL < timbest | timbest == 0){
			SaveBestClass BestSave = new SaveBestClass();
			byte[] arr = File.ReadAllBytes(Application.persistentDataPath + "/best/" + GB.LevelName);
				byte[] arrr = LZMAtools.DecompressLZMAByteArrayToByteArray(arr);
			jsonload = Encoding.UTF8.GetString(arrr);
			JsonUtility.FromJsonOverwrite(jsonload, BestSave);
			BestSave.b = timeL;
			if(GB.Perehod == "PlayGame" | GB.Perehod == "PlayChallenge" | GB.Perehod == "community"){
			string json = JsonUtility.ToJson(BestSave);
					byte[] arrB = Encoding.UTF8.GetBytes(json);
					byte[] arrrB = LZMAtools.CompressByteArrayToLZMAByteArray(arrB);
					File.WriteAllBytes(Application.persistentDataPath + "/best/" + GB.LevelName, arrrB);
			}
			if(GB.Perehod == "community"){
				if(!String.IsNullOrEmpty(GB.Login)){
				// Spaces in the login become underscores before the time is submitted online for
				// community levels.
				string name_repl = Regex.Replace(GB.Login, " ", "_");
				StartCoroutine(upl_rec("http://scores.example/dr2/add_time.php?l="+GB.LevelName + "&n=" + name_repl + "&t=" + timeL + "&b=dr2_rec_online"));
				}
			}
		}
			// Every time mission whose target is at or above timeL is completed, so a run of 40
			// seconds meets both a 45-second and a 60-second target.
			int m_i = 0;
			int mc = 0;
			foreach(mission m in SaveJSON.m){
				if(m.m == 0 && timeL <= m.v){
					MissionComplete(m_i);
						mc++;
				}
				m_i++;
			}
			if(GB.Perehod == "PlayChallenge" && mc > 0){
				Text_medal_finEnd.SetActive(true);
				// In challenge mode the medal texture name is built from the number of met time
				// missions, so two met missions load Sprites/n2 for both finish texts.
				Texture2D texture = Resources.Load<Texture2D>("Sprites/n" + mc);
				Text_medal_finEnd.GetComponentInChildren<RawImage>().texture = texture;
				Text_medal_fin.SetActive(true);
				Text_medal_fin.GetComponentInChildren<RawImage>().texture = texture;
			}
		}
		/// <summary>
		/// Stores the checkpoint for the next Awake and Load. When the camera is not following, its
		/// position is kept too, so Awake can restore it.
		/// </summary>
		public void CheckpointComplete(Vector3 CheckpointPos){
		GB.savCheckpoint = CheckpointPos;
		if(GB.savCheckpoint != new Vector3(0f, 0f, 0f) & GB.CameraFollowOff == true){
			GB.savCam = Camera.main.transform.position;
		}
		}
		/// <summary>
		/// n_mission indexes both SaveJSON.m and mission_obj, which missionLoad built in the same
		/// order.
		/// </summary>
		public void MissionComplete(int n_mission){
			// Time mission: progress is set to 1 once, and it is saved only while the completion
			// mark is still off, so a repeated call does not save or pay twice.
			if(SaveJSON.m[n_mission].m == 0) {
				if(!progress_mission.ContainsKey(n_mission))
				{
					progress_mission.Add(n_mission, 1);
					print("tim s " + n_mission);
				}
				var text = mission_obj[n_mission].GetComponentsInChildren<Text>(true);
				text[0].color = new Color (1f, 0.776f,0f);
				text[1].color = new Color (1f, 0.776f,0f);
				var im = mission_obj[n_mission].GetComponentsInChildren<Image>();
				if(!im[2].enabled){
					print("tim s pr " + progress_mission[n_mission]);
					SaveMission(n_mission, progress_mission[n_mission]);
					im[2].enabled = true;
				}
			}
			// Count mission: once the mark is on, further calls do nothing.
			if(SaveJSON.m[n_mission].m == 1){
				var imc = mission_obj[n_mission].GetComponentsInChildren<Image>();
				if(!imc[2].enabled){
				if(!progress_mission.ContainsKey(n_mission))
				{
					progress_mission.Add(n_mission, 0);
				}
					var text = mission_obj[n_mission].GetComponentsInChildren<Text>(true);
					// Each call below n adds 1. For n above 1, a popup shows "k of n" with the
					// coin hidden. When progress reaches n, the popup shows the reward, the row is
					// marked and the progress is saved. With n 3, the third call completes the
					// mission.
					if(progress_mission[n_mission] < SaveJSON.m[n_mission].n){
						progress_mission[n_mission] = progress_mission[n_mission] + 1;
						if(SaveJSON.m[n_mission].n != 1){
						MenuMissionCompleteCoinF.gameObject.SetActive(false);
						MenuMissionCompleteCoin.GetComponentInChildren<Image>(true).gameObject.SetActive(false);
						text[1].text = progress_mission[n_mission] + " of " + SaveJSON.m[n_mission].n.ToString();
						MenuMissionCompleteText.text = SaveJSON.m[n_mission].t+ "  "+ text[1].text;
						MenuMissionCompleteTextF.text = MenuMissionCompleteText.text;
						MenuMissionCompleteCoin.text = string.Empty;
						MenuMissionCompleteCoinF.text = MenuMissionCompleteCoin.text;
							// A reward of 0 plays the _n animation; any other reward plays the
							// standard one.
							if(SaveJSON.m[n_mission].c == 0){
							SendMessage ("mission_complete_anim_n");
							}else{
							SendMessage ("mission_complete_anim");
							}
						}
						print("add in complete");
						if(progress_mission[n_mission] == SaveJSON.m[n_mission].n){
						MenuMissionCompleteCoin.GetComponentInChildren<Image>(true).gameObject.SetActive(true);
						MenuMissionCompleteCoinF.gameObject.SetActive(true);
						print("Mission complete " + SaveJSON.m[n_mission].n);
						
						if(SaveJSON.m[n_mission].n != 1){
						MenuMissionCompleteText.text = SaveJSON.m[n_mission].t + "  "+ text[1].text;
						}else{
							MenuMissionCompleteText.text = SaveJSON.m[n_mission].t;
						}
						MenuMissionCompleteTextF.text = MenuMissionCompleteText.text;
						MenuMissionCompleteCoin.text = SaveJSON.m[n_mission].c.ToString();
						MenuMissionCompleteCoinF.text = MenuMissionCompleteCoin.text;
						text[0].color = new Color (1f, 0.776f,0f);
						text[1].color = new Color (1f, 0.776f,0f);
						var im = mission_obj[n_mission].GetComponentsInChildren<Image>();
						im[2].enabled = true;
						SaveMission(n_mission, progress_mission[n_mission]);
						// On completion a reward of 1 plays the star animation, 0 plays the _n
						// one, and any other value plays the standard one.
						if(SaveJSON.m[n_mission].c == 1){
							SendMessage ("mission_complete_anim_star");
						}else
						if(SaveJSON.m[n_mission].c == 0){
							SendMessage ("mission_complete_anim_n");
						}else{
						SendMessage ("mission_complete_anim");
						}
						
						}
						}
				}
				
			}
		}
		
		/// <summary>
		/// Pogoda is active exactly when b_col_on is false.
		/// </summary>
		public void SelectPogoda(){
			if(GB.b_col_on){
			Pogoda.SetActive(false);
			 }else {
			Pogoda.SetActive(true);
			}
		}
	
		/// <summary>
		/// Resets objects kept from a previous load instead of building them again; each saved
		/// entry is matched to its live object by id n in all_object, or by the running id the
		/// first load gave it when n is 0.
		/// </summary>
		public void load_obj_physic(List <objects_prop> obj_loadL) {
			// chec_n is set here and never cleared in this instance.
			if(GB.savCheckpoint != new Vector3(0f, 0f, 0f)){
			chec_n = true;
			}
			var obj_RageSplineL = GameObject.Find("Objects").GetComponentsInChildren<RageSpline>(true);
			int nm_loadob = 0;
			int nn = 0;
			foreach(objects_prop obj_prop in obj_loadL){
				
				
				// Finds the live object by saved id n, or by position plus 1 when n is 0, so the
				// third entry without an id maps to key 3. A missing key makes the dictionary
				// lookup throw.
				RageSpline arg = Draw_my.all_object[obj_prop.n > 0 ? obj_prop.n : nm_loadob + 1];
				// On restart, tr_stay decides the object's state. 0 restores it. 1 keeps it
				// removed and sets switch_add 1. 2 keeps it removed only when a checkpoint was
				// reached, and otherwise restores it with switch_add 0.
				if(GB.Restart){
					if(arg.tr_stay == 0){
					chec_del = false;
					}else
					if(arg.tr_stay == 1){
					chec_del = true;
					arg.switch_add = 1;
					} else
					if(arg.tr_stay == 2 & chec_n){
					chec_del = true;
					arg.switch_add = 1;
					}
					if(!chec_n & arg.tr_stay == 2){
						arg.switch_add = 0;
						chec_del = false;
					}
				}


				// Only objects named p, b, l or c are reset. nm_loadob still advances for every
				// entry, so saved entries stay aligned by position.
				if(arg.gameObject.name == "p" | arg.gameObject.name == "b" | arg.gameObject.name == "l" | arg.gameObject.name == "c"){
				arg.tr_kill = obj_loadL[nm_loadob].k;
				boxColliderObj = arg.gameObject;
				boxColliderObj.GetComponent<PolygonCollider2D>().isTrigger = false;
				if(!chec_del){
				boxColliderObj.SetActive(true);
				arg.Visible = true;
				}
				if(obj_loadL[nm_loadob].pr > 0){
					ObjectsParAdd.Add(arg);
				}
				// TriggerAct components are stripped unless the object stays removed; AudioSources
				// are stripped in every case.
				if(arg.gameObject.GetComponent<TriggerAct>() & !chec_del){
					foreach(TriggerAct trig in arg.gameObject.GetComponents<TriggerAct>()){
					DestroyImmediate(trig);
					}
				}
				if(arg.GetComponent<AudioSource>()){
					foreach(AudioSource ias in arg.gameObject.GetComponents<AudioSource>()){
					DestroyImmediate(ias);
					}
				}
				
				// reload is set for tr_hide objects at the end of each load. Joints, force,
				// rotation helper and body are removed with DestroyImmediate, along with hinge
				// bodies named "empty". The object is then reactivated at its saved position with
				// zero rotation.
				if(arg.reload == true & !chec_del){
				boxColliderObj.SetActive(false);
				Rigidbody2D rg2d = boxColliderObj.GetComponent<Rigidbody2D>();
				arg.gameObject.GetComponent<PolygonCollider2D>().enabled = true;
				if(rg2d){
				if(rg2d.GetComponent<obj_trig_rot>()){
						DestroyImmediate(rg2d.GetComponent<obj_trig_rot>());
					}
					ConstantForce2D force = boxColliderObj.GetComponent<ConstantForce2D>();
					if(force){
						DestroyImmediate(force);
					}
					FixedJoint2D [] fxd = boxColliderObj.GetComponents<FixedJoint2D>();
					foreach(FixedJoint2D fx in fxd){
					DestroyImmediate(fx);	
					}
					HingeJoint2D [] hg = boxColliderObj.GetComponents<HingeJoint2D>();
					foreach(HingeJoint2D hn in hg){
						if(hn.connectedBody){
							if(hn.connectedBody.gameObject.name == "empty"){
							DestroyImmediate(hn.connectedBody.gameObject);
							}
						}
					DestroyImmediate(hn);
					}
					
					Rigidbody2D rb = boxColliderObj.GetComponent<Rigidbody2D>();
					rb.isKinematic = true;
					DestroyImmediate(rb);
					DestroyImmediate(rg2d);
				}
					boxColliderObj.transform.position = new Vector3(obj_loadL[nm_loadob].p.x, obj_loadL[nm_loadob].p.y, obj_loadL[nm_loadob].p.z);
					boxColliderObj.transform.eulerAngles = new Vector3(0,0, 0);
					boxColliderObj.SetActive(true);
					arg.reload = false;
				}
				// Objects on a layer other than 0 get their own material copy with _Reff 0. light
				// 1 first swaps the shader to SFSoftShadowNoLight.
				if(obj_loadL[nm_loadob].i != 0){
				var r = arg.GetComponent<Renderer>();
			if(arg.light == 1){
				arg.GetComponent<Renderer>().material = new Material(Shader.Find("Sprites/SFSoftShadowNoLight"));
			}
				r.material = new Material(r.material);
				r.material.SetInt("_Reff", 0); }
				// Static objects (mass 0) take their collision mode from o: 0 uses the Default
				// layer, 1 turns the collider off, 2 uses player only, and 3 uses objects only.
				if(obj_loadL[nm_loadob].m == 0) {
				//жесткость
				if(obj_loadL[nm_loadob].o == 0){
					boxColliderObj.layer = LayerMask.NameToLayer("Default");
				}
				//жесткость
				if(obj_loadL[nm_loadob].o == 1){
					boxColliderObj.layer = LayerMask.NameToLayer("Default");
					arg.gameObject.GetComponent<PolygonCollider2D>().isTrigger = true;
					if(arg.gameObject.GetComponent<PolygonCollider2D>()){
					arg.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
					}
				}
				if(obj_loadL[nm_loadob].o == 2){
					boxColliderObj.layer = LayerMask.NameToLayer("player only");
				}
				if(obj_loadL[nm_loadob].o == 3){
					boxColliderObj.layer = LayerMask.NameToLayer("objects only");
				}
				}
				// Movable objects (mass above 0) return to their saved position, rotation and
				// scale unless they stay removed. They then get a body again and lose any
				// velocity.
				if(obj_loadL[nm_loadob].m > 0) {
				boxColliderObj = arg.gameObject;
				if(!chec_del){
				boxColliderObj.transform.position = new Vector3(obj_loadL[nm_loadob].p.x, obj_loadL[nm_loadob].p.y, obj_loadL[nm_loadob].p.z);
				boxColliderObj.transform.rotation = Quaternion.AngleAxis(obj_loadL[nm_loadob].r, Vector3.forward);
				boxColliderObj.transform.localScale = new Vector3(obj_loadL[nm_loadob].s.x, obj_loadL[nm_loadob].s.y, 1);
				}
				GB.Rage = arg;
				var rend = GB.Rage.GetComponent<Renderer>();
				//жесткость
				if(obj_loadL[nm_loadob].o == 1){
					arg.gameObject.GetComponent<PolygonCollider2D>().isTrigger = true;
					if(arg.gameObject.GetComponent<PolygonCollider2D>()){
					arg.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
					}

				}
				if(obj_loadL[nm_loadob].o == 2){
					boxColliderObj.layer = LayerMask.NameToLayer("player only");
				}
				if(obj_loadL[nm_loadob].o == 3){
					boxColliderObj.layer = LayerMask.NameToLayer("objects only");
				}
				if(obj_loadL[nm_loadob].m > 0){
				rend.material.SetInt("_Reff", 0);
				GB.Rage.tag = "dynamic";
				if(!boxColliderObj.GetComponent<Rigidbody2D>()){
				var rig = boxColliderObj.AddComponent<Rigidbody2D>();
				rig.mass = obj_loadL[nm_loadob].m;
				rig.interpolation = RigidbodyInterpolation2D.Interpolate;
				rig.sleepMode = RigidbodySleepMode2D.StartAwake;
				}else{
						// An existing body is switched to Kinematic and then back to Dynamic.
						var rigg = boxColliderObj.GetComponent<Rigidbody2D>();
							rigg.bodyType = RigidbodyType2D.Kinematic;
						rigg.bodyType = RigidbodyType2D.Dynamic;
				}
				}
				Rigidbody2D rb = boxColliderObj.GetComponent<Rigidbody2D>();
				rb.velocity = Vector2.zero;
				rb.angularVelocity = 0;
				}
				// Hidden objects get a transparent fill and a trigger collider. reload is set so
				// the next reset takes the physics cleanup branch above.
				if(arg.tr_hide == 1){
				arg.SetFillColor1(new Color(0f, 0f,0f,0f));
					arg.RefreshMeshInEditor(true, true,false);
					arg.gameObject.GetComponent<PolygonCollider2D>().isTrigger = true;
					arg.reload = true;
				}
				nn++;
				}
				// Counts every saved entry, so it stays the index into obj_loadL.
				nm_loadob++;
			
			}
			// For special objects, every collider becomes solid, s objects are hidden with their
			// collider off, and w objects are deactivated.
			var obj_RageSplineLS = GameObject.Find("Special").GetComponentsInChildren<RageSpline>(true);
			int nn_loadob = 0;
			foreach(RageSpline obj_RageSplineS in obj_RageSplineLS){
			boxColliderObj = obj_RageSplineS.gameObject;
			boxColliderObj.GetComponent<PolygonCollider2D>().isTrigger = false;
			if(obj_RageSplineS.gameObject.name == "s"){
			obj_RageSplineS.Visible = false;
			if(obj_RageSplineS.gameObject.GetComponent<PolygonCollider2D>()){
			obj_RageSplineS.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
			}
				}
			if(obj_RageSplineS.gameObject.name == "w"){
			boxColliderObj = obj_RageSplineS.gameObject;
			boxColliderObj.SetActive(false);
			}
				nn_loadob++;
			}
			// Runs after upd_text and upd_lights added their entries, so parented texts and lights
			// are reparented here as well.
			foreach(RageSpline objPar in ObjectsParAdd){
				objPar.transform.parent = Draw_my.all_object[objPar.pr].transform;
			}
		}

		
		/// <summary>
		/// Does the same reset as load_obj_physic but walks the live objects in hierarchy order
		/// instead of by id. nm_load advances only for p, b, l and c objects, so their order under
		/// Objects must match the saved list. t objects are hidden, their colliders turned off and
		/// their physics removed.
		/// </summary>
		public void load_obj_physic0(List <objects_prop> obj_load) {
			if(GB.savCheckpoint != new Vector3(0f, 0f, 0f)){
			chec_n = true;
			}
			var obj_RageSplineL = GameObject.Find("Objects").GetComponentsInChildren<RageSpline>(true);
			List <RageSpline> objParAdd = new List<RageSpline>();
			int nm_load = 0;
			int countTr = 0; //счетчик объектов триггера
			foreach(RageSpline obj_RageSpline in obj_RageSplineL){
				
				
				if(GB.Restart){
					if(obj_RageSpline.tr_stay == 0){
					chec_del = false;
					}else
					if(obj_RageSpline.tr_stay == 1){
					chec_del = true;
					obj_RageSpline.switch_add = 1;
					} else
					if(obj_RageSpline.tr_stay == 2 & chec_n){
					chec_del = true;
					obj_RageSpline.switch_add = 1;
					}
					if(!chec_n & obj_RageSpline.tr_stay == 2){
						obj_RageSpline.switch_add = 0;
						chec_del = false;
					}
				}
				if(obj_RageSpline.gameObject.name == "t"){
				boxColliderObj = obj_RageSpline.gameObject;
				boxColliderObj.GetComponent<PolygonCollider2D>().isTrigger = false;
				boxColliderObj.SetActive(true);
				obj_RageSpline.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
				obj_RageSpline.Visible = false;
				
				boxColliderObj.SetActive(false);
				Rigidbody2D rg2d = boxColliderObj.GetComponent<Rigidbody2D>();
				if(obj_RageSpline.gameObject.GetComponent<TriggerAct>() & !chec_del){
					foreach(TriggerAct trig in obj_RageSpline.gameObject.GetComponents<TriggerAct>()){
					DestroyImmediate(trig);
					}
				}
				if(obj_RageSpline.GetComponent<AudioSource>()){
					foreach(AudioSource ias in obj_RageSpline.gameObject.GetComponents<AudioSource>()){
					DestroyImmediate(ias);
					}
				}
				if(rg2d){
				if(rg2d.GetComponent<obj_trig_rot>()){
						DestroyImmediate(rg2d.GetComponent<obj_trig_rot>());
					}
					DestroyImmediate(boxColliderObj.GetComponent<HingeJoint2D>());
					var fs = boxColliderObj.GetComponent<FixedJoint2D>();
					if(fs){
					DestroyImmediate(fs);
					}
					DestroyImmediate(rg2d);
				}
				boxColliderObj.SetActive(true);
				countTr++;
				}
				if(obj_RageSpline.gameObject.name == "p" | obj_RageSpline.gameObject.name == "b" | obj_RageSpline.gameObject.name == "l" | obj_RageSpline.gameObject.name == "c"){
				obj_RageSpline.tr_kill = obj_load[nm_load].k;
				boxColliderObj = obj_RageSpline.gameObject;
				boxColliderObj.GetComponent<PolygonCollider2D>().isTrigger = false;
				if(!chec_del){
				boxColliderObj.SetActive(true);
				obj_RageSpline.Visible = true;
				}
				if(obj_load[nm_load].pr > 0){
					objParAdd.Add(obj_RageSpline);
				}
				if(obj_RageSpline.gameObject.GetComponent<TriggerAct>() & !chec_del){
					foreach(TriggerAct trig in obj_RageSpline.gameObject.GetComponents<TriggerAct>()){
					DestroyImmediate(trig);
					}
				}
				if(obj_RageSpline.GetComponent<AudioSource>()){
					foreach(AudioSource ias in obj_RageSpline.gameObject.GetComponents<AudioSource>()){
					DestroyImmediate(ias);
					}
				}
				if(obj_RageSpline.reload == true & !chec_del){
				boxColliderObj.SetActive(false);
				Rigidbody2D rg2d = boxColliderObj.GetComponent<Rigidbody2D>();
				obj_RageSpline.gameObject.GetComponent<PolygonCollider2D>().enabled = true;
				if(rg2d){
				if(rg2d.GetComponent<obj_trig_rot>()){
						DestroyImmediate(rg2d.GetComponent<obj_trig_rot>());
					}
					// Removes the first descendant of the object, if there is one, before
					// stripping force, joints and body.
					Transform [] childs = boxColliderObj.GetComponentsInChildren<Transform>(true);
					if(childs.Length > 1){
						DestroyImmediate(childs[1].gameObject);
					}
					ConstantForce2D force = boxColliderObj.GetComponent<ConstantForce2D>();
					if(force){
						DestroyImmediate(force);
					}
					FixedJoint2D [] fxd = boxColliderObj.GetComponents<FixedJoint2D>();
					foreach(FixedJoint2D fx in fxd){
					DestroyImmediate(fx);	
					}
					HingeJoint2D [] hg = boxColliderObj.GetComponents<HingeJoint2D>();
					foreach(HingeJoint2D hn in hg){
					DestroyImmediate(hn);
					}
					
					Rigidbody2D rb = boxColliderObj.GetComponent<Rigidbody2D>();
					rb.isKinematic = true;
					DestroyImmediate(rb);
					DestroyImmediate(rg2d);
				}
					boxColliderObj.transform.position = new Vector3(obj_load[nm_load].p.x, obj_load[nm_load].p.y, obj_load[nm_load].p.z);
					boxColliderObj.transform.eulerAngles = new Vector3(0,0, 0);
					boxColliderObj.transform.localScale = new Vector3(obj_load[nm_load].s.x, obj_load[nm_load].s.y, 1);
					boxColliderObj.SetActive(true);
					obj_RageSpline.reload = false;
				}
				if(obj_load[nm_load].i != 0){
				var r = obj_RageSpline.GetComponent<Renderer>();
			if(obj_RageSpline.light == 1){
				obj_RageSpline.GetComponent<Renderer>().material = new Material(Shader.Find("Sprites/SFSoftShadowNoLight"));
			}
				r.material = new Material(r.material);
				r.material.SetInt("_Reff", 0); }
				if(obj_load[nm_load].m == 0) {
				//жесткость
				if(obj_load[nm_load].o == 0){
					boxColliderObj.layer = LayerMask.NameToLayer("Default");
				}
				//жесткость
				if(obj_load[nm_load].o == 1){
					boxColliderObj.layer = LayerMask.NameToLayer("Default");
					obj_RageSpline.gameObject.GetComponent<PolygonCollider2D>().isTrigger = true;
					if(obj_RageSpline.gameObject.GetComponent<PolygonCollider2D>()){
					obj_RageSpline.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
					}
				}
				if(obj_load[nm_load].o == 2){
					boxColliderObj.layer = LayerMask.NameToLayer("player only");
				}
				if(obj_load[nm_load].o == 3){
					boxColliderObj.layer = LayerMask.NameToLayer("objects only");
				}
				}
				if(obj_load[nm_load].m > 0) {
				boxColliderObj = obj_RageSpline.gameObject;
				if(!chec_del){
				boxColliderObj.transform.position = new Vector3(obj_load[nm_load].p.x, obj_load[nm_load].p.y, obj_load[nm_load].p.z);
				boxColliderObj.transform.rotation = Quaternion.AngleAxis(obj_load[nm_load].r, Vector3.forward);
				boxColliderObj.transform.localScale = new Vector3(obj_load[nm_load].s.x, obj_load[nm_load].s.y, 1);
				}
				GB.Rage = obj_RageSpline;
				var rend = GB.Rage.GetComponent<Renderer>();
				//жесткость
				if(obj_load[nm_load].o == 1){
					obj_RageSpline.gameObject.GetComponent<PolygonCollider2D>().isTrigger = true;
					if(obj_RageSpline.gameObject.GetComponent<PolygonCollider2D>()){
					obj_RageSpline.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
					}

				}
				if(obj_load[nm_load].o == 2){
					boxColliderObj.layer = LayerMask.NameToLayer("player only");
				}
				if(obj_load[nm_load].o == 3){
					boxColliderObj.layer = LayerMask.NameToLayer("objects only");
				}
				if(obj_load[nm_load].m > 0){
				rend.material.SetInt("_Reff", 0);
				GB.Rage.tag = "dynamic";
				if(!boxColliderObj.GetComponent<Rigidbody2D>()){
				var rig = boxColliderObj.AddComponent<Rigidbody2D>();
				rig.mass = obj_load[nm_load].m;
				rig.interpolation = RigidbodyInterpolation2D.Interpolate;
				rig.sleepMode = RigidbodySleepMode2D.StartAwake;
				}else{
						var rigg = boxColliderObj.GetComponent<Rigidbody2D>();
							rigg.bodyType = RigidbodyType2D.Kinematic;
						rigg.bodyType = RigidbodyType2D.Dynamic;
				}
				}
				Rigidbody2D rb = boxColliderObj.GetComponent<Rigidbody2D>();
				rb.velocity = Vector2.zero;
				rb.angularVelocity = 0;
				}
				if(obj_RageSpline.tr_hide == 1){
				obj_RageSpline.SetFillColor1(new Color(0f, 0f,0f,0f));
					obj_RageSpline.RefreshMeshInEditor(true, true,false);
					obj_RageSpline.gameObject.GetComponent<PolygonCollider2D>().isTrigger = true;
					obj_RageSpline.reload = true;
				}
				nm_load++;
				}
			
			}
			var obj_RageSplineLS = GameObject.Find("Special").GetComponentsInChildren<RageSpline>(true);
			int special_i = 0;
			foreach(RageSpline obj_RageSplineS in obj_RageSplineLS){
				boxColliderObj = obj_RageSplineS.gameObject;
				boxColliderObj.GetComponent<PolygonCollider2D>().isTrigger = false;
			if(obj_RageSplineS.gameObject.name == "s"){
			obj_RageSplineS.Visible = false;
			if(obj_RageSplineS.gameObject.GetComponent<PolygonCollider2D>()){
			obj_RageSplineS.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
			}
				}
			if(obj_RageSplineS.gameObject.name == "w"){
			boxColliderObj = obj_RageSplineS.gameObject;
			boxColliderObj.SetActive(false);
			}
				special_i++;
			}
			// Reparents only the entries collected in this call, through the local list.
			foreach(RageSpline objPar in objParAdd){
				print("obj par " + objPar.pr);
				objPar.transform.parent = Draw_my.all_object[objPar.pr].transform;
			}
		}
		/// <summary>
		/// Lights are created under Special by editorF.CreateLight. Ids are written to whatever
		/// GB.Rage holds after each call, and only when load_level is false.
		/// </summary>
		public void load_lights(List <lights_prop> obj_load) {
			for (int nn = 0; nn < obj_load.Count; nn++){
				editorF.CreateLight(obj_load[nn].p.x,obj_load[nn].p.y,obj_load[nn].r,new Color (obj_load[nn].c.x, obj_load[nn].c.y, obj_load[nn].c.z, obj_load[nn].c.w),
				obj_load[nn].w,obj_load[nn].h,obj_load[nn].t,obj_load[nn].i,obj_load[nn].z, Special.transform,false, obj_load[nn].gr, obj_load[nn].pr);
				if(!GBgame.load_level){
					// A saved n is used as the key while nn_load still advances, which keeps later
					// running ids equal to positions. A key already present in all_object makes
					// Dictionary.Add throw.
					if(obj_load[nn].n == 0){
				nn_load++;
				GB.Rage.id = nn_load;
				Draw_my.all_object.Add(GB.Rage.id, GB.Rage);
				
					}else{
					nn_load++;
					GB.Rage.id = obj_load[nn].n;
						Draw_my.all_object.Add(GB.Rage.id, GB.Rage);
					}
				}
			}
		}
		/// <summary>
		/// Only collects parented lights. The fallback id is the object count plus the position
		/// plus 1, so with 4 objects the first light without an id is key 5.
		/// </summary>
		public void upd_lights(List <lights_prop> obj_loadL) {
			foreach(lights_prop obj_light in obj_loadL){
			RageSpline arg = Draw_my.all_object[obj_light.n > 0 ? obj_light.n : SaveJSON.obj.Count + obj_loadL.IndexOf(obj_light) + 1];
			if(obj_light.pr > 0){
				ObjectsParAdd.Add(arg);
			}
			}
		}
		public void upd_text(List <text_prop> obj_loadL) {
			foreach(text_prop obj_text in obj_loadL){
			// The fallback id follows objects and lights, so with 4 objects and 2 lights the first
			// text without an id is key 7.
			RageSpline arg = Draw_my.all_object[obj_text.n > 0 ? obj_text.n : SaveJSON.obj.Count + SaveJSON.lig.Count + obj_loadL.IndexOf(obj_text) + 1];
			GameObject text_obj = arg.gameObject;
			text_obj.SetActive(true);
			arg.Visible = false;
			arg.gameObject.GetComponent<PolygonCollider2D>().isTrigger = false;
			text_obj.SetActive(false);
			text_obj.transform.position = new Vector3(obj_text.p.x, obj_text.p.y, obj_text.p.z);
			text_obj.transform.eulerAngles = new Vector3(0,0, obj_text.r);
			Rigidbody2D rg2d = text_obj.GetComponent<Rigidbody2D>();
			// On the reset path this runs before load_obj_physic, so chec_del still holds its
			// initial false and TriggerAct is always stripped.
			if(arg.gameObject.GetComponent<TriggerAct>() & !chec_del){
					foreach(TriggerAct trig in arg.gameObject.GetComponents<TriggerAct>()){
					DestroyImmediate(trig);
					}
				}
				if(arg.GetComponent<AudioSource>()){
					foreach(AudioSource ias in arg.gameObject.GetComponents<AudioSource>()){
					DestroyImmediate(ias);
					}
				}
			if(rg2d){
				if(rg2d.GetComponent<obj_trig_rot>()){
						DestroyImmediate(rg2d.GetComponent<obj_trig_rot>());
					}
					DestroyImmediate(text_obj.GetComponent<HingeJoint2D>());
					var fs = text_obj.GetComponent<FixedJoint2D>();
					if(fs){
					DestroyImmediate(fs);
					}
				DestroyImmediate(rg2d);
				}
				text_obj.SetActive(true);
			if(arg.gameObject.GetComponent<PolygonCollider2D>()){
			arg.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
			}
			// Collected here so that load_obj_physic, which runs next, reparents it.
			if(obj_text.pr > 0){
				ObjectsParAdd.Add(arg);
			}
			}
		}
		/// <summary>
		/// Texts are created under Objects and registered only on the first load, in the same way
		/// as lights.
		/// </summary>
		public void load_text(List <text_prop> obj_load) {
			for (int nn = 0; nn < obj_load.Count; nn++){
				editorF.CreateText(obj_load[nn].p,obj_load[nn].r,new Color (obj_load[nn].c.x, obj_load[nn].c.y, obj_load[nn].c.z, obj_load[nn].c.w),
				obj_load[nn].t,obj_load[nn].i,obj_load[nn].l,obj_load[nn].z, Objects.transform,obj_load[nn].a,obj_load[nn].s,obj_load[nn].b,false, obj_load[nn].gr, obj_load[nn].pr);
				if(!GBgame.load_level){
					if(obj_load[nn].n == 0){
				nn_load++;
				GB.Rage.id = nn_load;
				Draw_my.all_object.Add(GB.Rage.id, GB.Rage);
				
					}else{
					nn_load++;
					GB.Rage.id = obj_load[nn].n;
						Draw_my.all_object.Add(GB.Rage.id, GB.Rage);
					}
				}
			}
		}
		/// <summary>
		/// Switches are created under Special on both load paths but registered in all_object only
		/// on the first.
		/// </summary>
		public void load_switch(List <switch_prop> obj_load) {
			for (int nn = 0; nn < obj_load.Count; nn++){
				editorF.CreateSwitch(obj_load[nn].p.x,obj_load[nn].p.y,obj_load[nn].r,obj_load[nn].s,new Color (obj_load[nn].c.x, obj_load[nn].c.y, obj_load[nn].c.z, obj_load[nn].c.w),
			obj_load[nn].z,obj_load[nn].o1,obj_load[nn].o2,obj_load[nn].i,
			obj_load[nn].a,obj_load[nn].d,obj_load[nn].on,obj_load[nn].o,obj_load[nn].m,
			obj_load[nn].mi,obj_load[nn].so,obj_load[nn].ch,obj_load[nn].w, obj_load[nn].f,
			Special.transform,false,obj_load[nn].gr);
					if(!GBgame.load_level){
					if(obj_load[nn].n == 0){
				nn_load++;
				GB.Rage.id = nn_load;
				Draw_my.all_object.Add(GB.Rage.id, GB.Rage);
				
					}else{
					nn_load++;
					GB.Rage.id = obj_load[nn].n;
						Draw_my.all_object.Add(GB.Rage.id, GB.Rage);
					}
				}
			}
		}
		public void load_obj2(List <objects_prop> obj_load) {
		}
		
		
		/// <summary>
		/// Builds each object from scratch. It creates a GameObject named by its type t, shapes a
		/// RageSpline from the saved vertices v, then applies render, collision and physics
		/// settings and parents it under Objects.
		/// </summary>
		public void load_obj(List <objects_prop> obj_load) {
			for (int nn = 0; nn < obj_load.Count; nn++){
				boxColliderObj = new GameObject();
				boxColliderObj.name = obj_load[nn].t;
				boxColliderObj.tag = "drag";
				boxColliderObj.transform.position = new Vector3(obj_load[nn].p.x, obj_load[nn].p.y, obj_load[nn].p.z);
				boxColliderObj.transform.rotation = Quaternion.AngleAxis(obj_load[nn].r, Vector3.forward);
				boxColliderObj.transform.localScale = new Vector3(obj_load[nn].s.x, obj_load[nn].s.y, 1);
				
				GB.Rage = boxColliderObj.AddComponent<RageSpline>();
				if(obj_load[nn].pr > 0){
					ObjectsParAdd.Add(GB.Rage);
				}
				GB.Rage.SetFill(RageSpline.Fill.Solid);
				GB.Rage.SetFillColor1(new Color (obj_load[nn].c.x, obj_load[nn].c.y, obj_load[nn].c.z, obj_load[nn].c.w));
				// Points 0 and 1 are set in place and every later point is added from index 2, so
				// v needs at least two entries.
				GB.Rage.SetNatural(0, obj_load[nn].v[0].natural);
				GB.Rage.SetPoint(0, obj_load[nn].v[0].point);
				GB.Rage.SetInControlPositionPointSpace(0, obj_load[nn].v[0].inCtrl);
				GB.Rage.SetOutControlPositionPointSpace(0, obj_load[nn].v[0].outCtrl);
				GB.Rage.SetNatural(1, obj_load[nn].v[1].natural);
				GB.Rage.SetPoint(1, obj_load[nn].v[1].point);
				GB.Rage.SetInControlPositionPointSpace(1, obj_load[nn].v[1].inCtrl);
				GB.Rage.SetOutControlPositionPointSpace(1, obj_load[nn].v[1].outCtrl);
				for (int i = 2; i < obj_load[nn].v.Length; i++){
					GB.Rage.AddPoint(i, obj_load[nn].v[i].point);
				GB.Rage.SetNatural(i, obj_load[nn].v[i].natural);
				GB.Rage.SetInControlPositionPointSpace(i, obj_load[nn].v[i].inCtrl);
				GB.Rage.SetOutControlPositionPointSpace(i, obj_load[nn].v[i].outCtrl);
			}
			GB.Rage.VertexDensity = obj_load[nn].g;
			GB.Rage.antiAliasingWidth = 0f;
			GB.Rage.LockPhysicsToAppearence = true;
			// Type l is drawn as an outline of width w with line physics and no fill; every other
			// type gets polygon physics.
			if(GB.Rage.name == "l"){
				GB.Rage.SetOutline(RageSpline.Outline.Free);
			GB.Rage.fill = RageSpline.Fill.None;
			GB.Rage.SetPhysics(RageSpline.Physics.Line);
			GB.Rage.corners = RageSpline.Corner.Beak;
			GB.Rage.SetOutlineColor1(new Color (obj_load[nn].c.x, obj_load[nn].c.y, obj_load[nn].c.z, obj_load[nn].c.w));
			GB.Rage.OutlineWidth = obj_load[nn].w;
			}else{
			GB.Rage.SetPhysics(RageSpline.Physics.Polygon);
			}
			GB.Rage.group = obj_load[nn].gr;
			GB.Rage.pr = obj_load[nn].pr;
			GB.Rage.layer = obj_load[nn].i;
			GB.Rage.shadow = obj_load[nn].h;
			GB.Rage.light = obj_load[nn].li;
			GB.Rage.tr_hide = obj_load[nn].hi;
			GB.Rage.tr_stay = obj_load[nn].st;
			GB.Rage.tr_kill = obj_load[nn].k;
			GB.Rage.RefreshMeshInEditor(true, true,true);
			
			// The collider exists only after RefreshMeshInEditor above, which is why the refresh
			// must come first.
			GB.Rage.gameObject.GetComponent<PolygonCollider2D>().isTrigger = false;
			//жесткость
			if(obj_load[nn].o == 1){
				GB.Rage.gameObject.GetComponent<PolygonCollider2D>().isTrigger = true;
				if(GB.Rage.gameObject.GetComponent<PolygonCollider2D>()){
					GB.Rage.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
				}
			}
			
			// The sorting layer name is built from i, so i 2 gives "z 2", with sortingOrder taken
			// from l.
			Renderer render = GB.Rage.GetComponent<Renderer>();
			render.sortingLayerName = "z " + obj_load[nn].i;
			render.sortingOrder = obj_load[nn].l;
				// A saved n of 0 takes the running number; otherwise n is the key, and nn_load
				// still advances.
				if(obj_load[nn].n == 0){
				nn_load++;
				GB.Rage.id = nn_load;
				Draw_my.all_object.Add(GB.Rage.id, GB.Rage);
				
			}else{
				nn_load++;
				GB.Rage.id = obj_load[nn].n;
				Draw_my.all_object.Add(GB.Rage.id, GB.Rage);
			}
			if(obj_load[nn].li == 1){
				GB.Rage.GetComponent<Renderer>().material = new Material(Shader.Find("Sprites/SFSoftShadowNoLight"));
			}
			// A further material copy named newMat is made, and editorF.LightZ then adjusts it for
			// layer i.
			render.material = new Material(render.material);
			render.material.name = "newMat";
			editorF.LightZ(obj_load[nn].i, render);
			if(obj_load[nn].i != 0){
				render.material = new Material(render.material);
				render.material.SetInt("_Reff", 0); }
			if(obj_load[nn].o != 1){
				PhysicsMaterial2D material = new PhysicsMaterial2D();
				material.name = "m";
				// Friction grows with the square of f and bounciness grows linearly with b: f 10
				// gives 1.0 and b 25 gives 0.5. Objects with o 1 get no physics material.
				material.friction = obj_load[nn].f*obj_load[nn].f*0.01f;
				material.bounciness = obj_load[nn].b*0.02f ;
				PolygonCollider2D col = boxColliderObj.GetComponent<PolygonCollider2D>();
					col.sharedMaterial = material;
			}
			if(obj_load[nn].o == 2){
				boxColliderObj.layer = LayerMask.NameToLayer("player only");
			}
			if(obj_load[nn].o == 3){
				boxColliderObj.layer = LayerMask.NameToLayer("objects only");
			}
			boxColliderObj.transform.parent = Objects.transform;

			// Mass above 0 adds an interpolated Rigidbody2D with that mass and tags the object
			// dynamic.
			if(obj_load[nn].m > 0) {
				render.material.SetInt("_Reff", 0);
				
				var rig = boxColliderObj.AddComponent<Rigidbody2D>();
				rig.mass = obj_load[nn].m;
				rig.interpolation = RigidbodyInterpolation2D.Interpolate;
				GB.Rage.tag = "dynamic";
			}
			// As in load_obj_physic, hidden objects become transparent triggers with reload set
			// for the next reset.
			if(GB.Rage.tr_hide == 1){
				GB.Rage.SetFillColor1(new Color(0f, 0f,0f,0f));
				GB.Rage.RefreshMeshInEditor(true, true,false);
				GB.Rage.gameObject.GetComponent<PolygonCollider2D>().isTrigger = true;
				GB.Rage.reload = true;
				
			}
			
		}
		// Runs after every object in the list exists, so a parent later in the object list is
		// found. A pr that is not yet registered makes the lookup throw.
		foreach(RageSpline objPar in ObjectsParAdd){
				objPar.transform.parent = Draw_my.all_object[objPar.pr].transform;
			}
	}
}
