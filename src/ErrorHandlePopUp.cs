/*
 * Provides a console for debug builds. Unity error logs are added to an on-screen text with the
 * time and scene name. F1 shows or hides the popup. SetText runs typed commands that edit
 * PlayerPrefs or delete saved best-result files.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public class ErrorHandlePopUp : MonoBehaviour {


	public GameObject PopUp;

	public Text TextObj;

	private string error="";

	public InputField ifield;

	/// <summary>
	/// Toggle state for showConsole: 0 means the next call opens the popup, 1 means it closes it.
	/// The value is copied into GB.consol.
	/// </summary>
	int sh=0;

	void Start () {
     	
	}
	
	void Update () {
        if (Input.GetKeyDown(KeyCode.F1) && Debug.isDebugBuild) {showConsole();}
	}


	void OnEnable() {
		Application.logMessageReceived += HandleLog;
	}
	
	void OnDisable() {
		Application.logMessageReceived -= HandleLog;
	}

	 void HandleLog(string logString, string stackTrace, LogType type)
	{

	
		// Only LogType.Error is kept, so warnings, asserts and exceptions are ignored. The error
		// string keeps growing for as long as the component lives.
		if(type == LogType.Error){
			error=error+"\n"+DateTime.Now.ToShortTimeString()+"   "+SceneManager.GetActiveScene().name+"   "+logString;
			TextObj.text=error;
			print("sssss "+error);
		}


	}

public void SetText(InputField input)
{


	TextObj.text=TextObj.text+"\n"+input.text;

	print("Text "+input.text);


	if(input.text.Contains("coin"))
	{
	String[] words = Regex.Split (input.text, " ");
	if(words.Length>1)
	{
	if(words[0]=="coin")
	{
	// All digits in the whole input are kept, so "coin 250" gives 250 and "coin 1a2" gives 12.
	// With no digits, or a number too large for int, TryParse leaves num at 0.
	string onlyDigits = Regex.Replace(input.text, "[^0-9]", string.Empty);
	int num;
	int.TryParse(onlyDigits, out num);

	PlayerPrefs.SetInt("coin",num);
	print("Set coin "+num);
	TextObj.text=TextObj.text+"\n<color=#00ffffff>Command accepted! Set coin "+num+"</color>";
	}
	}
	}


	if(input.text.Contains("coinall"))
	{
	// "coinall 5" also passes the earlier Contains("coin") test, but its first word isn't "coin",
	// so only this block acts on it.
	String[] words = Regex.Split (input.text, " ");
	if(words.Length>1)
	{
	if(words[0]=="coinall")
	{
	string onlyDigits = Regex.Replace(input.text, "[^0-9]", string.Empty);
	int num;
	int.TryParse(onlyDigits, out num);

	PlayerPrefs.SetInt("coin_all",num);
	print("Set coin "+num);
	TextObj.text=TextObj.text+"\n<color=#00ffffff>Command accepted! Set coin all "+num+"</color>";
	}
	}
	}


	if(input.text=="clear mission")
	{

	String path = Application.persistentDataPath+"/best/"+GB.LevelName;

	System.IO.File.Delete(path);
	TextObj.text=TextObj.text+"\n<color=#00ffffff>Command accepted! Clear Mission "+GB.LevelName+"</color>";
	}


	if(input.text=="deleteall")
	{
	PlayerPrefs.DeleteAll();
	}





	// The bare command "clear mission" splits into two words and is skipped here. "clear mission
	// X" deletes the best file named X.
	if(input.text.Contains("clear mission"))
	{
	String[] words = Regex.Split (input.text, " ");
	print(words.Length);
	if(words.Length>2)
	{
	String path = Application.persistentDataPath+"/best/"+words[2];
	System.IO.File.Delete(path);
	TextObj.text=TextObj.text+"\n<color=#00ffffff>Command accepted! Clear Mission "+words[2]+"</color>";
	}
	}

	// Clearing and refocusing the field lets the next command be typed without clicking.
	input.text=string.Empty;

	ifield.Select();
	ifield.ActivateInputField();

}

public void showConsole()
{
if(Debug.isDebugBuild){

	 if(sh==0)
	{ 
	PopUp.SetActive(true);
	ifield.Select();
	ifield.ActivateInputField();
	} 
	if(sh==1)
	{
	PopUp.SetActive(false);
	ifield.DeactivateInputField();
	}       
     sh++;
	 if(sh==2){sh=0;}

	GB.consol=sh;
}
}



}
