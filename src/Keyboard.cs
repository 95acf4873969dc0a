using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On KeyboardGroup: the name keyboard. Its Enter does what GB.keyboard_tip names with the typed
/// name, spaces stored as underscores: create, rename or duplicate the level, or save the selection
/// as an object group.
/// </summary>
public class Keyboard : MonoBehaviour
{
	public InputField input;

	void OnEnable()
	{
		input.text = string.Empty;
		input.Select();
		input.ActivateInputField();
	}

	public void Enter()
	{
		string name = Regex.Replace(input.text.Trim(), " ", "_");
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		Draw_my draw = Camera.main.GetComponent<Draw_my>();
		string levels = Application.persistentDataPath + "/levels/";
		if (GB.keyboard_tip == "create level")
		{
			GB.LevelName = name;
			draw.Save(false);
		}
		if (GB.keyboard_tip == "rename level" || GB.keyboard_tip == "duplicate level")
		{
			foreach (string ext in new[] { "", ".jpg" })
			{
				if (File.Exists(levels + GB.LevelName + ext))
				{
					if (GB.keyboard_tip == "rename level")
					{
						File.Move(levels + GB.LevelName + ext, levels + name + ext, true);
					}
					else
					{
						File.Copy(levels + GB.LevelName + ext, levels + name + ext, true);
					}
				}
			}
			GB.LevelName = name;
		}
		if (GB.keyboard_tip == "create object")
		{
			GB.objname = name;
			draw.SendMessage("sav_objectF");
		}
		input.DeactivateInputField();
		gameObject.SetActive(false);
		draw.Delete_blur();
	}
}
