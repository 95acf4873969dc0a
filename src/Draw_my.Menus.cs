/*
 * Runs the level editor's toolbar and menus. Tool buttons switch modes through per-menu counters,
 * tint the active button, and open panels by sending messages to other components on the same
 * GameObject. It also renders the main camera into a level thumbnail (JPG) and an object icon
 * (PNG) under the persistent data path. It sets the camera view stored on a selected trigger, and
 * uploads a level and its image to a server in three steps (name check, upload, existence check)
 * with retries. Many steps are delayed with Invoke so that UI changes apply before the next step,
 * and Invoke and SendMessage name their targets by string, so a renamed method fails only at run
 * time. Shared state sits in GB fields and in counters such as showP, showG and n_upload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.IO;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public partial class Draw_my : MonoBehaviour
{
    /// <summary>
    /// Clears point markers, the point count, the add-point mode and the selection, and forgets the
    /// level name. It then records the scene transition in GB.Perehod, registers SceneUnloaded and
    /// instantiates the loading canvas from Resources at the prefab's own position and rotation.
    /// </summary>
    public void del_level(){
        GB.pointMarker.Clear();
        count =0;
        AddPoint = 0;
        object_sel.Clear();
        GB.LevelName = null;

        GB.Perehod = "BackGameEditor"; 
        SceneManager.sceneUnloaded += SceneUnloaded;
        GameObject Loader = (GameObject)Resources.Load("Sprites/CanvasLoading", typeof(GameObject));
        GameObject myLoad = Instantiate(Loader, Loader.transform.position, Loader.transform.rotation);
        
    }

    /// <summary>
    /// Marks one toolbar button as active. All buttons are reset first, then the pressed one is
    /// tinted orange, and the tool label is updated from GB.tool.
    /// </summary>
    void set_color(Button button)
    {

        reset_color();

        // Each tool icon except the pressed button's own is set back to white, so only the pressed
        // tool's icon keeps its current tint.
        if (button.name != "Button_draw")
        {
            str_image.color = new Color32(255, 255, 255, 255);
        }
        if (button.name != "Button_switch")
        {
            str_image_switch.color = new Color32(255, 255, 255, 255);
        }
        if (button.name != "Button_move")
        {
            str_image_mov.color = new Color32(255, 255, 255, 255);
        }

        
                
        // Normal, highlighted and pressed states all get the same orange, so the active button
        // stays orange while hovered or clicked.
        ColorBlock colors = button.colors;
        colors.normalColor = new Color32(255, 198, 0, 255);
        colors.highlightedColor = new Color32(255, 198, 0, 255);
        colors.pressedColor = new Color32(255, 198, 0, 255);
        button.colors = colors;
        // text_tool still shows the previous tool here, because it is only rewritten below.
        // Leaving scale for another button drops the frame points, and leaving rotate deselects
        // every object.
        if (text_tool.text == "scale" && button.name != "Button_scale")
        {
            AddPoint = 0;
            SendMessage("Remove_ramka_point");
        }
        
        if (text_tool.text == "rotate")
        {
            sel_all_objects(false);
        }
        // Callers must set GB.tool before calling, as rotate_object and scale_object do, or the
        // label shows the old tool.
        text_tool.text = GB.tool;


    }

    /// <summary>
    /// Sets every menu button back to white and then cancels the current selection.
    /// </summary>
    void reset_color()
    {

        foreach (var button in MenuButtons)
        {
            ColorBlock colors = button.colors;
            colors.normalColor = new Color32(255, 255, 255, 255);
            // The action buttons listed here keep their own highlighted and pressed colors, so
            // they still react visually to hover and press. Only tool buttons lose them.
            if (button.name != "Button_upload" && button.name != "Button_rename" && button.name != "Button_duplicate" && button.name != "Button_delete" && button.name != "Button_exit" &&
                button.name != "Button_join" && button.name != "Button_group" && button.name != "Button_copy" && button.name != "Button_paste")
            {
                colors.highlightedColor = new Color32(255, 255, 255, 255);
                colors.pressedColor = new Color32(255, 255, 255, 255);
            }
                
            button.colors = colors;
        }

        CancelSelect();
    }

    /// <summary>
    /// Toggles rotate mode with the showRotate counter. After the increment, a value of 1 enters
    /// rotate mode, and a value of 2 goes back to the select tool with the move button highlighted.
    /// </summary>
    void rotate_object()
    {
        showRotate+=1;
        if (showRotate == 1)
        {
            GB.tool = "rotate";
            set_color(b["Button_rotate"]);

            // Both branches are tested on the same call, so this second increment feeds straight
            // into the check for 2 below.
            showRotate+=1;
            AddPoint = 1;
        } 
        if (showRotate == 2)
        {
            GB.tool = "select";
            text_tool.text = GB.tool;
            reset_color();
            AddPoint = 0;
            CancelSelect();
            set_color(b["Button_move"]);

        }
    }
    /// <summary>
    /// Same two-step counter pattern as rotate_object. Entering scale asks for the frame to be
    /// rebuilt (Update_ramka), and leaving it removes the frame points (Remove_ramka_point).
    /// </summary>
    void scale_object()
    {
        showScale += 1;
        if (showScale == 1)
        {
            GB.tool = "scale";
            set_color(b["Button_scale"]);
            showScale += 1;
            AddPoint = 1;
            SendMessage("Update_ramka");
        }
        if (showScale == 2)
        {
            GB.tool = "select";
            text_tool.text = GB.tool;
            reset_color();
            AddPoint = 0;
            CancelSelect();
            set_color(b["Button_move"]);

            SendMessage("Remove_ramka_point");
        }
        print("showScale " + showScale);
    }
    /// <summary>
    /// Opens the color panel on the first step of the showC counter. Whatever the counter does, a
    /// selected GB.Rage named "l_edit" or "l" also gets the width panel.
    /// </summary>
    void color_object()
    {
        showC += 1;
        if (showC == 1)
        {
            CancelSelect();
            showC+= 1;
            
            SendMessage("show_color");
        }
        if (showC == 2)
        {
            CancelSelect();
        }
        if (GB.Rage)
        {
            if (GB.Rage.name == "l_edit" || GB.Rage.name == "l")
            {
                SendMessage("show_width");

            }

        }


    }
    /// <summary>
    /// Opens the layer selector on the first step of showLayer, and only cancels the selection when
    /// the counter reads 2.
    /// </summary>
    void layer_show()
    {
        print("sss " + showLayer);
        showLayer += 1;
        if (showLayer == 1)
        {
            CancelSelect();
            showLayer +=1;
            SelectLayer.SetActive(true);
        }
        if (showLayer == 2)
        {
            CancelSelect();
        }



    }
    /// <summary>
    /// Opens the objects menu, passing true to ShowMenuObjects, on the first step of showobjects.
    /// </summary>
    void objects_show()
    {
        showobjects += 1;
        if (showobjects == 1)
        {
            CancelSelect();
            showobjects += 1;
            SendMessage("ShowMenuObjects",true);
        }
        if (showobjects == 2)
        {
            CancelSelect();

        }

    }
    /// <summary>
    /// Opens the property panel that matches the selection. With several objects selected, tr_on
    /// ends true only when exactly one of them is named "w"; in that case the joint setting is
    /// changed instead of a panel being shown.
    /// </summary>
    void physic_object()
    {
        MenuAddObj_false();
        showP += 1;

        tr_on = false;
        tr_n = 0;
        // Example: selection {w, p} gives tr_n = 1 and tr_on = true, so ValueChangeJoint runs.
        // Selection {w, w, p} gives tr_n = 2, which clears tr_on. A single selected object skips
        // this loop, so tr_on stays false.
        if (object_sel.Count > 1)
        {
            foreach (var obj_s in object_sel)
            {
                if (obj_s.name == "w")
                {
                    tr_on = true;
                    tr_n++;
                    if (tr_n > 1)
                    {
                        tr_on = false;
                    }
                }
            }

            if (tr_on)
            {
                SendMessage("ValueChangeJoint",b["Button_physic"]);
            }


        }


        // The panel is chosen by the first selected object's name. Every branch except "p", "b",
        // "l" and "c" is also skipped when tr_on is set.
        if (showP == 1)
        {
            CancelSelect();
            showP += 1;

            SendMessage("reset_SelectSwitch");


            if (object_sel[0].gameObject.name == "PlayerObj" && !tr_on)
            {
                SendMessage ("show_player");
            }
            if (object_sel[0].gameObject.name == "s" && !tr_on)
            {
                SendMessage("show_light");
            }
            if (object_sel[0].gameObject.name == "t" && !tr_on)
            {
                SendMessage("show_text");
            }
            if (object_sel[0].gameObject.name == "p" || object_sel[0].gameObject.name == "b" || object_sel[0].gameObject.name == "l" || object_sel[0].gameObject.name == "c")
            {
                if (!tr_on)
                {
                    SendMessage("show_physic");
                }

            }
            // A "w" object is handled alone, or when several "w" objects are selected (tr_n > 1).
            // The name of its material's main texture decides which trigger panel opens, and a
            // texture matching none of the six names opens nothing.
            if ((object_sel[0].gameObject.name == "w" && object_sel.Count == 1) || (object_sel[0].gameObject.name == "w" && tr_n > 1))
            { 

                if (!tr_on)
                {
                    Renderer rend = object_sel[0].GetComponent<Renderer>();
                    if(rend.material.mainTexture.name == "gear")
                    {
                        SendMessage("show_trigger_object");
                    }
                    if (rend.material.mainTexture.name == "switch_cam")
                    {
                        SendMessage("show_trigger_cam");
                    }
                    if (rend.material.mainTexture.name == "switch_mission")
                    {
                        SendMessage("show_trigger_mission");
                    }
                    if (rend.material.mainTexture.name == "switch_sound")
                    {
                        SendMessage("show_trigger_sound");
                    }
                    if (rend.material.mainTexture.name == "switch_weather")
                    {
                        SendMessage("show_trigger_weather");
                    }
                    if (rend.material.mainTexture.name == "switch_fix")
                    {
                        SendMessage("show_trigger_fix");
                    }
                }
            }

        }
        if (showP == 2)
        {
            CancelSelect();

        }

    }
    /// <summary>
    /// Opens the layer panel for the first selected object, except for objects named "s", which
    /// never get it.
    /// </summary>
    void layer_object()
    {
        if (object_sel[0].gameObject.name != "s")
        {


            showL += 1;
            if (showL == 1)
            {
                CancelSelect();
                showL += 1;

                SendMessage("reset_SelectSwitch");
                SendMessage("show_layer");
            }
            if (showL == 2)
            {
                CancelSelect();

            }
        }

    }
    /// <summary>
    /// Toggles the grid: showG goes 0 to 1 (grid on, icon grid_on), then 1 to 2, which turns it off
    /// and resets the counter to 0 so the next press turns it on again.
    /// </summary>
    void grid_scene()
    {

        showG += 1;
        if(showG == 1)
        {

            b["Button_grid"].GetComponent<Image>().sprite = Resources.Load("Sprites/editor/grid_on", typeof(Sprite)) as Sprite;
            GB.Grid_on = true;
        }
        if (showG == 2)
        {
            b["Button_grid"].GetComponent<Image>().sprite = Resources.Load("Sprites/editor/grid_off", typeof(Sprite)) as Sprite;
            showG = 0;
            GB.Grid_on = false;
            
        }

    }
    /// <summary>
    /// Same toggle for locking: 1 sets locked = 1 on every selected object and shows the closed
    /// icon, and 2 unlocks them, shows the open icon and resets lockObj to 0.
    /// </summary>
    void lock_object()
    {
        lockObj += 1;
        if (lockObj == 1)
        {

            b["Button_lock"].GetComponent<Image>().sprite = Resources.Load("Sprites/editor/lock_close", typeof(Sprite)) as Sprite;
            foreach (var lock_o in object_sel)
            {
                lock_o.locked = 1;

            }
        }
        if (lockObj == 2)
        {
            b["Button_lock"].GetComponent<Image>().sprite = Resources.Load("Sprites/editor/lock_open", typeof(Sprite)) as Sprite;
            foreach (var lock_o in object_sel)
            {
                lock_o.locked = 0;

            }
            lockObj = 0;
        }

    }

    /// <summary>
    /// Only refreshes the lock icon from lockObj. It does not touch the objects' locked values.
    /// </summary>
    void load_lock_object()
    {
        if (lockObj == 1)
        {

            b["Button_lock"].GetComponent<Image>().sprite = Resources.Load("Sprites/editor/lock_close", typeof(Sprite)) as Sprite;

        }
        else
        {
            b["Button_lock"].GetComponent<Image>().sprite = Resources.Load("Sprites/editor/lock_open", typeof(Sprite)) as Sprite;
        }

    }

    /// <summary>
    /// Syncs showG with GB.Grid_on so the next grid_scene call flips the real state. For example,
    /// with the grid on, showG becomes 1 and the next press reaches 2 and turns it off.
    /// </summary>
    void load_grid()
    {

        if (GB.Grid_on)
        {

            b["Button_grid"].GetComponent<Image>().sprite = Resources.Load("Sprites/editor/grid_on", typeof(Sprite)) as Sprite;
            showG = 1;
        }
        if (!GB.Grid_on)
        {
            b["Button_grid"].GetComponent<Image>().sprite = Resources.Load("Sprites/editor/grid_off", typeof(Sprite)) as Sprite;
            showG = 0;

        }

    }

    /// <summary>
    /// Raises the photo caption group's alpha by 0.1. Ten scheduled calls take it from 0 to 1.
    /// </summary>
    void FadePhoto()
    {
        ImageText.transform.GetComponentInParent<CanvasGroup>().alpha += 0.1f;
    }
    /// <summary>
    /// Closes the level-photo view and brings back the editor canvas and special objects. The
    /// caption alpha is reset only if a CanvasGroup is found above ImageText.
    /// </summary>
    void delPhoto()
    {
        if (ImageText.transform.GetComponentInParent<CanvasGroup>())
        {
            ImageText.transform.GetComponentInParent<CanvasGroup>().alpha = 0;
        }
        MenuPhoto.SetActive(false);
        CanvasMenu.SetActive(true);


        Special.SetActive(true);



    }

    /// <summary>
    /// Deselects objects first and captures half a second later, so the capture runs after the
    /// deselection has taken effect.
    /// </summary>
    void MakePhoto()
    {
        cancel_select_object(true);
        Invoke("MakePhotoTim", 0.5f);
    }
    void MakePhotoObj()
    {
        cancel_select_object(true);
        Invoke("MakePhotoObjectTim", 0.5f);
    }
    /// <summary>
    /// Undoes what MakePhotoObjectTim hid. It shows the editor groups again, restores light and
    /// camera background alpha, and returns the photographed splines to the scene.
    /// </summary>
    void delPhotoObj()
    {
        if (ImageText.transform.GetComponentInParent<CanvasGroup>())
        {
            ImageText.transform.GetComponentInParent<CanvasGroup>().alpha = 0;
        }
        MenuPhoto.SetActive(false);
        CanvasMenu.SetActive(true);

        Special.SetActive(true);
        Objects.SetActive(true);
        Finish.SetActive(true);
        PlayerObj.SetActive(true);

        // Weather and stars come back only when GB.b_col_on is false; otherwise they stay hidden.
        if (GB.b_col_on)
        {
            Pogoda.SetActive(false);
            Star.enabled = false;
        }
        else
        {
            Pogoda.SetActive(true);
            Star.enabled = true;
        }

        SendMessage("SetLight",GB.Light);
        // Only the alpha is restored to 1, because the capture set it to 0 and the RGB channels
        // were not changed.
        UnityEngine.Camera.main.backgroundColor = new Color(UnityEngine.Camera.main.backgroundColor.r, UnityEngine.Camera.main.backgroundColor.g, UnityEngine.Camera.main.backgroundColor.b, 1f);

        // Every spline under ObjectPhoto, inactive ones included, is moved back under Objects.
        // Those named "w" or "s" go under Special instead.
        var splines = ObjectPhoto.GetComponentsInChildren<RageSpline>(true);
        foreach (var item in splines)
        {
            item.gameObject.transform.parent = Objects.transform;
            if (item.name == "w" || item.name == "s")
            {
                item.gameObject.transform.parent = Special.transform;
            }

        }

    }


    /// <summary>
    /// Captures a 320x320 icon of the object being built and saves it as a PNG named after
    /// GB.objname. The scene groups are hidden first so only that object is rendered.
    /// </summary>
    void MakePhotoObjectTim()
    {
        SendMessage("SetLight", 0.5f);

        Finish.SetActive(false);
        PlayerObj.SetActive(false);
        Objects.SetActive(false);
        Special.SetActive(false);

        MenuPhoto.SetActive(true);
        // The background alpha is set to 0 and the texture is RGBA32, so the saved PNG keeps a
        // transparent background around the object.
        UnityEngine.Camera.main.backgroundColor = new Color(UnityEngine.Camera.main.backgroundColor.r, UnityEngine.Camera.main.backgroundColor.g, UnityEngine.Camera.main.backgroundColor.b, 0f);
        Pogoda.SetActive(false);
        CanvasMenu.SetActive(false);
        // The restore is queued before the render, but Invoke runs it 0.2 s later, so the render
        // below still sees the hidden scene.
        Invoke("delPhotoObj", 0.2f);

        if (GB.sound_off == 0)
        {
            // Plays the AudioSource found on this object or a parent, unless GB.sound_off is
            // nonzero.
            GetComponentInParent<AudioSource>().Play();
        }
        
        var reSize = 1;
 
        int width = 320*reSize;
        int height = 320*reSize;
        // Each capture makes a new RenderTexture and Texture2D, destroyed once the image is encoded.
        var renderTexture = new RenderTexture(width, height, 24);
        UnityEngine.Camera.main.targetTexture = renderTexture;
        var format = TextureFormat.RGBA32;
        var imageOverview = new Texture2D(width, height, format, false);
        // The camera renders once into the render texture, and ReadPixels copies it from the
        // active render texture. Both targets are then cleared so later frames draw to the screen
        // again.
        UnityEngine.Camera.main.Render();
        RenderTexture.active = renderTexture;
        imageOverview.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        UnityEngine.Camera.main.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);
        byte[] byteArray = imageOverview.EncodeToPNG();
        Destroy(imageOverview);
        // The file name keeps the underscores of GB.objname. Only the caption shows them as
        // spaces.
        string pngPath = Application.persistentDataPath + "/objects/" + GB.objname + ".png";
        // name new image
        string objname = Regex.Replace(GB.objname, "_", " ");

        ImageText.text = objname;


        File.WriteAllBytes(pngPath, byteArray);

    }
    /// <summary>
    /// Builds a 640x360 preview sprite of the level, fades its caption in, closes the view after
    /// 2.2 s, and saves a separate 640x360 JPG to the levels folder.
    /// </summary>
    void MakePhotoTim()
    {

        Special.SetActive(false);
        MenuPhoto.SetActive(true);


        CanvasMenu.SetActive(false);
        //lev image
        var size = 2;

        // size 2 gives 320*2 by 180*2 = 640x360 for the on-screen preview.
        int width = 320 * size;
        int height = 180 * size;
        var renderTexture = new RenderTexture(width, height, 24);
        UnityEngine.Camera.main.targetTexture = renderTexture;
        var format = TextureFormat.RGB24;
        var imageOverview = new Texture2D(width, height, format, false);
        UnityEngine.Camera.main.Render();
        RenderTexture.active = renderTexture;
        imageOverview.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        imageOverview.SetPixels(imageOverview.GetPixels(0, 0, width, height));

        imageOverview.Apply();
        // This texture is not destroyed, because ImagePhoto's sprite is still drawing it.
        Sprite sprite = Sprite.Create(imageOverview, new Rect(0, 0, imageOverview.width, imageOverview.height), new Vector2(0.5f, 0.5f));

        ImagePhoto.sprite = sprite;

        string LevelName = Regex.Replace(GB.LevelName, "_", " ");

        ImageText.text = LevelName;









        ImageText.transform.GetComponentInParent<CanvasGroup>().alpha = 0;
        // For i = 1 to 10, FadePhoto runs at 0.03 s to 0.30 s, so the caption reaches full alpha
        // after about 0.3 s.
        for (int i = 1; i < 11; i++)
        {
            Invoke("FadePhoto", 0.03f * i);
        }
        


        Invoke("delPhoto", 2.2f);

        if (GB.sound_off == 0)
        {
            GetComponentInParent<AudioSource>().Play();
        }

        size = 1;

        // A second render at 640x360 produces the file image, which is freed as soon as it has
        // been encoded to JPG.
        width = 640 * size;
        height = 360 * size;
        var fileRenderTexture = new RenderTexture(width, height, 24);
        UnityEngine.Camera.main.targetTexture = fileRenderTexture;
        var fileFormat = TextureFormat.RGB24;
        var fileImage = new Texture2D(width, height, fileFormat, false);
        UnityEngine.Camera.main.Render();
        RenderTexture.active = fileRenderTexture;
        fileImage.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        UnityEngine.Camera.main.targetTexture = null;
        RenderTexture.active = null; 
        Destroy(renderTexture);
        Destroy(fileRenderTexture);
        byte[] byteArray = fileImage.EncodeToJPG();
        Destroy(fileImage);
        // This JPG is the image that upload_level previews and UploadFile later sends as LevelName
        // + ".jpg".
        string jpgPath = Application.persistentDataPath + "/levels/" + GB.LevelName + ".jpg";




        File.WriteAllBytes(jpgPath, byteArray);


    }
    /// <summary>
    /// Button handler that leaves the photo view at once, without waiting for the timed delPhoto.
    /// </summary>
    public void BackPhoto()
    {

        if (ImageText.transform.GetComponentInParent<CanvasGroup>())
        {
            ImageText.transform.GetComponentInParent<CanvasGroup>().alpha = 0;
        }

        CanvasMenu.SetActive(true);
        Special.SetActive(true);
        MenuPhoto.SetActive(false);
    }

    void foto_scene()
    {
        CanvasMenu.SetActive(false);
        Special.SetActive(false);
        MenuPhoto.SetActive(true);
    }
    /// <summary>
    /// Opens the camera editor for the first selected trigger. A stored position still at the
    /// default (0, 0, -10) is replaced by the current camera position.
    /// </summary>
    void set_CamMenuTim()
    {
        CanvasMenu.SetActive(false);
        MenuCamera.SetActive(true);
        print("cam pos " + object_sel[0].tr_cam_pos);
        if (object_sel[0].tr_cam_pos == new Vector3(0, 0, -10f))
        {
            object_sel[0].tr_cam_pos = UnityEngine.Camera.main.transform.position;
        }

        MainCamera.transform.localPosition = new Vector3(object_sel[0].tr_cam_pos.x, object_sel[0].tr_cam_pos.y, 0);
        // The scale is z / -35.5. For z = -10 that is 10 / 35.5 ≈ 0.2817, the same value
        // ResetCamera writes.
        MainCamera.transform.localScale = new Vector3(object_sel[0].tr_cam_pos.z / -35.5f, object_sel[0].tr_cam_pos.z / -35.5f, object_sel[0].tr_cam_pos.z / -35.5f);
    }
    void set_CamMenu()
    {
        Invoke("set_CamMenuTim", 0.2f);

    }

    public void ClosedCameraMenu()
    {
        MenuCamera.SetActive(false);
        CanvasMenu.SetActive(true);
    }

    public void CancelCamera()
    {
        Invoke("ClosedCameraMenu", 0.2f);

    }
    /// <summary>
    /// Stores the main camera's current position, with its z, on the first selected object; the
    /// menu closes 0.2 s later.
    /// </summary>
    public void AcceptCamera()
    {
        Invoke("ClosedCameraMenu", 0.2f);
        print("cam pos " + UnityEngine.Camera.main.transform.position);
         object_sel[0].tr_cam_pos = UnityEngine.Camera.main.transform.position;
        
    }
    /// <summary>
    /// Sets the frame back to the scale for z = -10 and stores the default position (0, 0, -10),
    /// which set_CamMenuTim treats as not set.
    /// </summary>
    public void ResetCamera()
    {
        Invoke("ClosedCameraMenu", 0.4f);

        MainCamera.transform.localScale = new Vector3(0.28169015f, 0.28169015f, 0.28169015f);
        object_sel[0].tr_cam_pos = new Vector3(0, 0, -10);

    }

    /// <summary>
    /// Makes every Rigidbody2D under the first two entries of SelectPlayer.Players static, inactive
    /// children included, so the list must hold at least two players.
    /// </summary>
    void PlayerStatic()
    {
        Rigidbody2D[] firstBodies = Camera.main.GetComponent<SelectPlayer>().Players[0].GetComponentsInChildren<Rigidbody2D>(true);
        Rigidbody2D[] secondBodies = Camera.main.GetComponent<SelectPlayer>().Players[1].GetComponentsInChildren<Rigidbody2D>(true);

        foreach (var body in firstBodies)
        {
            body.bodyType = RigidbodyType2D.Static;
        }

        foreach (var body in secondBodies)
        {
            body.bodyType = RigidbodyType2D.Static;
        }
    }
    /// <summary>
    /// Resetting showSetting to 0 lets the next setting() call open the panel again.
    /// </summary>
    public void setting_close()
    {
        showSetting = 0;
        CancelSelect();
    }
    /// <summary>
    /// Opens the settings panel on the first step of the showSetting counter.
    /// </summary>
    public void setting()
    {
        showSetting += 1;
        if (showSetting == 1)
        {
            CancelSelect();
            showSetting += 1;

            SendMessage("show_setting");
        }
        if (showSetting == 2)
        {
            CancelSelect();
        }


    }
    /// <summary>
    /// Loads an image from a URL and puts it on obj as a sprite that covers the whole texture, with
    /// a centered pivot.
    /// </summary>
    IEnumerator loadImage(Image obj, string url)
    {
        WWW www = new WWW(url);
        yield return www;
        Sprite load_spr = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
        obj.sprite = load_spr;

    }

    /// <summary>
    /// Hides the uploading panel and reports the failure, with underscores in the level name shown
    /// as spaces.
    /// </summary>
    void level_no_upload()
    {

        
        LevelUploading.SetActive(false);
        string LevelName = Regex.Replace(GB.LevelName, "_", " ");
        SendMessage("show_popup", new object[4] { "Error upload, level " + LevelName + " already exists", string.Empty, "okay", string.Empty });

    }

    /// <summary>
    /// Requests the level's image from the server to confirm the upload. With no error it reports
    /// success; otherwise it repeats the whole upload from the name check.
    /// </summary>
    IEnumerator loadImageURL(string url)
    {
        
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            level_ok_upload();
            print("ok upload");
        }
        else
        {
            // n_upload starts at 0, so failures at 0, 1 and 2 each retry after 0.3 s. At 3 the
            // failure is reported: at most three retries after the first attempt.
            if (n_upload < 3)
            {
                Invoke("upload_button_f", 0.3f);
            }
            else
            {
                level_no_upload();
            }
            
            print("new upload");
            n_upload++;

        }

    }

    /// <summary>
    /// The image is requested under the name with spaces turned into underscores, matching the name
    /// used by UploadFile.
    /// </summary>
    void level_ok_upload_test()
    {

        string LevelName = Regex.Replace(GB.LevelName, " ", "_");
        StartCoroutine(loadImageURL(@"http://levels-server.example/dr2/lev_im/" + LevelName + ".jpg"));

        

    }

    /// <summary>
    /// Hides the uploading panel and shows a success popup, with underscores in the level name
    /// shown as spaces.
    /// </summary>
    void level_ok_upload()
    {


        LevelUploading.SetActive(false);
        string LevelName = Regex.Replace(GB.LevelName, "_", " ");
        SendMessage("show_popup", new object[4] { "Level " + LevelName + " uploaded successfully", string.Empty, "okay", string.Empty });


    }

    /// <summary>
    /// Asks the server whether the level name is taken. The reply text "false" means it is free, so
    /// the level file and then its JPG are uploaded in that order. "true" means it is taken.
    /// </summary>
    private IEnumerator upload_level_php(string url)
    {  // Set the URL 
        
        WWW www = new WWW(url);

        // Wait for server response 
        yield return www;

        // Check for an error upon the response 
        if (www.error == null)
        {
            Debug.Log("text: " + www.text);
            // Any other reply text matches neither branch, so no popup appears and the uploading
            // panel stays open.
            if (www.text == "false")
            {
                print("name ok");
                string LevelName = Regex.Replace(GB.LevelName, " ", "_");


                yield return StartCoroutine(UploadFile(@"http://levels-server.example/dr2/upload_lev.php", LevelName));
                yield return StartCoroutine(UploadFile(@"http://levels-server.example/dr2/upload_img.php", LevelName + ".jpg"));
                // The check starts 0.5 s after both uploads have finished; if the image is not
                // there, loadImageURL retries.
                Invoke("level_ok_upload_test", 0.5f);

            }
            if (www.text == "true")
            {
                print("fail name");
                Invoke("level_no_upload", 0.5f);
            }

        }
        else
        {
            // Check Connection 
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("Error. Check internet connection!");

                SendMessage("show_popup", new object[4] { "No Internet connection :(", string.Empty, "okay", string.Empty });
            }
            else
            {
                Debug.Log("ERROR: " + www.error);
                SendMessage("show_popup", new object[4] { "There was a problem communicating with servers. Try again later", string.Empty, "okay", string.Empty });
            }
        }
    }

    IEnumerator UploadFile(string url, string file)
    {
        string here = "//";
        WWW localFile = new WWW("file:" + here + Application.persistentDataPath + "/levels/" + file);
        yield return localFile;
        if (localFile.error == null)
            Debug.Log("Loaded file successfully");
        else
        {
            Debug.Log("Open file error: " + localFile.error);
            // A local read error ends this coroutine without posting, and the caller still
            // continues to the next step.
            yield break; // stop the coroutine here
        }
     
        // Create a Web Form 
        WWWForm postForm = new WWWForm();

        postForm.AddBinaryData("theFile", localFile.bytes, file);


        WWW upload = new WWW(url, postForm);
		yield return upload;
		// Upload errors are only logged. The later check in loadImageURL is what decides success
		// or retry.
		if (upload.error == null)
		Debug.Log("upload done :" + upload.text);
		else
		Debug.Log("Error during upload: " + upload.error);
    }

    void CancelTextupload()
    {
        Delete_blur();
        LevelUpload.SetActive(false);
    }

    /// <summary>
    /// Closes the upload dialog 0.2 s later, removing the blur first.
    /// </summary>
    public void cancel_upload()
    {
        Invoke("CancelTextupload", 0.2f);
    }

    void nologintim()
    {
        SendMessage("nologin");

    }

    /// <summary>
    /// Without a login, the dialog is closed and the no-login message follows 0.3 s later. With a
    /// login, the level is saved without further options (Save false) and the name check starts,
    /// using underscores for spaces.
    /// </summary>
    public void upload_button_f ()
    {

        if (string.IsNullOrEmpty(GB.Login))
        {
            cancel_upload();
            Invoke("nologintim", 0.3f);
            print("login NOO");
        }
        else
        {
            LevelUpload.SetActive(false);
            LevelUploading.SetActive(true);

            string LevelName = Regex.Replace(GB.LevelName, " ", "_");
            string UserName = Regex.Replace(GB.Login, " ", "_");

            SendMessage("Save",false);
            // Spaces become underscores in the level and user names, which are escaped for the
            // query string.
            StartCoroutine(upload_level_php(@"http://levels-server.example/dr2/new_lev.php?&l=" + System.Uri.EscapeDataString(LevelName) + "&n=" + System.Uri.EscapeDataString(UserName) + "&v=0&s=0"));

        }
    }
    /// <summary>
    /// Entry point from the button. It resets the retry count that loadImageURL checks, so each
    /// press gets a fresh set of retries.
    /// </summary>
    public void upload_button()
    {
        n_upload = 0;
        upload_button_f();
    }
    /// <summary>
    /// Shows the upload dialog over a blurred scene, with the saved JPG in its third Image, the
    /// level name in its second Text and the login in its third Text.
    /// </summary>
    public void upload_level()
    {
        resume_level();
        GetComponent<RapidBlurEffect>().enabled = true;
        LevelUpload.SetActive(true);
        // Both GetComponentsInChildren indexes depend on the order of the children in the dialog's
        // hierarchy.
        StartCoroutine(loadImage(LevelUpload.GetComponentsInChildren<Image>()[2], "file://" + Application.persistentDataPath + "/levels/" + GB.LevelName + ".jpg"));
        string LevelName = Regex.Replace(GB.LevelName, "_", " ");
        LevelUpload.GetComponentsInChildren<Text>()[1].text = LevelName;


        if (string.IsNullOrEmpty(GB.Login))
        {
            cancel_upload();
            Invoke("nologintim", 0.3f);
            print("login NOO");
        }
        else
        {
            string Login = Regex.Replace(GB.Login, "_", " ");
            LevelUpload.GetComponentsInChildren<Text>()[2].text = Login;
        }



    }
    public void resume_level()
    {
        PauseMenu.SetActive(false);
        PauseMenuFon.SetActive(false);
    }
    /// <summary>
    /// Rename, duplicate and new object share one pattern: set GB.keyboard_tip, ask for the
    /// keyboard tip, blur the scene and show the keyboard with a label.
    /// </summary>
    public void rename_level()
    {
        resume_level();
        GB.keyboard_tip = "rename level";
        SendMessage("TipKeyboard");
        GetComponent<RapidBlurEffect>().enabled = true;
        KeyboardGroup.SetActive(true);
        KeyboardGroup.GetComponentInChildren<Text>().text = "Level Name";
    }

    void new_object_tim()
    {
        SendMessage("ShowMenuObjects", false);
        GB.keyboard_tip = "create object";
        SendMessage("TipKeyboard");
        GetComponent<RapidBlurEffect>().enabled = true;
        KeyboardGroup.SetActive(true);
        KeyboardGroup.GetComponentInChildren<Text>().text = "Object Name";

    }

    /// <summary>
    /// Waits 0.2 s before hiding the objects menu and opening the keyboard for an object name.
    /// </summary>
    public void new_object()
    {
        Invoke("new_object_tim", 0.2f);

    }

    public void duplicate_level()
    {
        resume_level();
        GB.keyboard_tip = "duplicate level";
        SendMessage("TipKeyboard");
        GetComponent<RapidBlurEffect>().enabled = true;
        KeyboardGroup.SetActive(true);
        KeyboardGroup.GetComponentInChildren<Text>().text = "Level Name";
    }
    /// <summary>
    /// Asks for confirmation, with "no" and "yes" in the first and last button slots of the popup's
    /// argument array. This method does not delete anything itself.
    /// </summary>
    public void delete_level()
    {
        resume_level();
        GetComponent<RapidBlurEffect>().enabled = true;
        KeyboardGroup.GetComponentInChildren<Text>().text = "Level Name";
        SendMessage("show_popup", new object[4] { "Are you sure want to remove this level?", "no", string.Empty, "yes" });
    }

}
