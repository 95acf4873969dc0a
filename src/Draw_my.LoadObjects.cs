/*
 * Rebuilds scene objects from lists of saved properties (lights, text, switches and spline shapes)
 * and repositions lights and text that are already loaded. The load_ methods either call an
 * editorF create method or build a RageSpline themselves, then take the new object from GB.Rage
 * and register it by id: in add_object under LoadObjectCop when GB.loadObject is set, otherwise in
 * all_object. Every registered entry advances the shared nn_load counter and is followed by
 * load_add_group. The upd_ methods look objects up in all_object by id, remove physics, trigger
 * and audio components, and move the objects while they are inactive with their collider off.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Linq;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using TMPro;
using UnityEngine.UI;
using Object = System.Object;
using Text = TMPro.TextMeshPro;
using UnityEngine.EventSystems;


public partial class Draw_my : MonoBehaviour
{
    public static int AddPoint = 0;
    /// <summary>
    /// Id-keyed registry for a normal load; the upd_ methods index it directly, so an id that is
    /// not present throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<int, RageSpline> all_object = new Dictionary<int, RageSpline>();
    /// <summary>
    /// Id-keyed registry used instead of all_object while GB.loadObject is set.
    /// </summary>
    public static Dictionary<int, RageSpline> add_object = new Dictionary<int, RageSpline>();
    public static Dictionary<int, groupClass> all_group = new Dictionary<int, groupClass>();
    /// <summary>
    /// Current selection, walked by edit_obj_old.
    /// </summary>
    public static List<RageSpline> object_sel = new List<RageSpline>();
    public static SettingsClass SettingsJSON = new SettingsClass();

    public static float point_size = 0.2f;
    public static float line_size = 0.1f;
    public static float point_line_size = 0.04f;

    /// <summary>
    /// Each entry's n must already be a key in all_object. The collider is disabled and the object
    /// deactivated before the components are stripped and the transform set. It is reactivated with
    /// its collider re-enabled only at the end of each iteration.
    /// </summary>
    public void upd_lights(List<lights_prop> obj_loadL)
    {
        foreach (lights_prop obj in obj_loadL)
        {
            RageSpline res = all_object[obj.n];
            res.gameObject.transform.parent = Special.transform;
            res.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
            res.Visible = true;
            res.gameObject.SetActive(false);
            Rigidbody2D rigb = res.GetComponent<Rigidbody2D>();
            if (res.gameObject.GetComponent<TriggerAct>())
            {
                TriggerAct[] scripts = res.gameObject.GetComponents<TriggerAct>();
                foreach (TriggerAct script in scripts)
                {
                    // Destroy is deferred until the end of the frame, so these components still
                    // exist for the rest of this call.
                    Destroy(script);
                }
            }
            if (res.GetComponent<AudioSource>())
            {
                AudioSource[] scripts = res.gameObject.GetComponents<AudioSource>();
                foreach (AudioSource script in scripts)
                {
                    Destroy(script);
                }
            }
            if (rigb)
            {
                if (rigb.GetComponent<obj_trig_rot>())
                {
                    // DestroyImmediate removes obj_trig_rot at once, unlike the deferred Destroy
                    // calls around it.
                    DestroyImmediate(rigb.GetComponent<obj_trig_rot>());
                }

                HingeJoint2D hinge = res.GetComponent<HingeJoint2D>();
                Destroy(hinge);
                FixedJoint2D fixedJoint = res.GetComponent<FixedJoint2D>();
                if (fixedJoint)
                {
                    Destroy(fixedJoint);
                }
                // Because Destroy on the body is deferred, making it kinematic stops it from
                // reacting to forces for the rest of the frame.
                rigb.isKinematic = true;
                Destroy(rigb);
            }



            res.transform.position = new Vector3(obj.p.x, obj.p.y, obj.p.z);
            // Only the z angle is kept, in degrees; any x or y rotation is reset to 0.
            res.transform.eulerAngles = new Vector3(0, 0, obj.r);
            res.gameObject.SetActive(true);
            res.gameObject.GetComponent<PolygonCollider2D>().enabled = true;
        }
    }

    /// <summary>
    /// Reads GB.Rage right after CreateLight and treats it as the new light. Id rule, for example
    /// with nn_load at 5: an entry with n 0 raises nn_load to 6 and gets id 6, and a later entry
    /// with n 12 raises nn_load to 7 but keeps id 12. A repeated id makes Dictionary.Add throw
    /// ArgumentException.
    /// </summary>
    public void load_lights(List<lights_prop> obj_load)
    {
        for (int i = 0; i < obj_load.Count; i++)
        {

            editorF.CreateLight(obj_load[i].p.x, obj_load[i].p.y, obj_load[i].r,
                new Color(obj_load[i].c.x, obj_load[i].c.y, obj_load[i].c.z, obj_load[i].c.w), obj_load[i].w,
                obj_load[i].h,
                obj_load[i].t, obj_load[i].i, obj_load[i].z, Special.transform, true, obj_load[i].gr,
                obj_load[i].pr);


            if (GB.loadObject) // if load prefab
            {
                nn_load++;
                GB.Rage.id = obj_load[i].n;
                // Prefab objects are created under Special and then moved under LoadObjectCop.
                GB.Rage.transform.parent = LoadObjectCop.transform;
                add_object.Add(GB.Rage.id, GB.Rage);
            }
            else
            {
                // n 0 marks an object saved without an id, so it takes the next nn_load value.
                if (obj_load[i].n == 0) //if dont have id - first load
                {
                    nn_load++;
                    GB.Rage.id = nn_load;
                    all_object.Add(GB.Rage.id, GB.Rage); //add object from file
                }
                else
                {
                    nn_load++;
                    GB.Rage.id = obj_load[i].n;
                    all_object.Add(GB.Rage.id, GB.Rage); //add object from file
                }
            }

            load_add_group();
        }
    }

    /// <summary>
    /// Same steps as upd_lights, but the object goes under Objects. Its TextMeshPro child is
    /// switched on; passing true lets an inactive child be found.
    /// </summary>
    public void upd_text(List<text_prop> obj_loadL)
    {
        foreach (text_prop obj in obj_loadL)
        {
            RageSpline res = all_object[obj.n];
            res.gameObject.transform.parent = Objects.transform;
            res.GetComponentInChildren<TextMeshPro>(true).gameObject.SetActive(true);
            res.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
            res.Visible = true;
            res.gameObject.SetActive(false);
            Rigidbody2D rigb = res.GetComponent<Rigidbody2D>();
            if (res.gameObject.GetComponent<TriggerAct>())
            {
                TriggerAct[] scripts = res.gameObject.GetComponents<TriggerAct>();
                foreach (TriggerAct script in scripts)
                {
                    Destroy(script);
                }
            }
            if (res.GetComponent<AudioSource>())
            {
                AudioSource[] scripts = res.gameObject.GetComponents<AudioSource>();
                foreach (AudioSource script in scripts)
                {
                    Destroy(script);
                }
            }
            if (rigb)
            {
                if (rigb.GetComponent<obj_trig_rot>())
                {
                    DestroyImmediate(rigb.GetComponent<obj_trig_rot>());
                }

                HingeJoint2D hinge = res.GetComponent<HingeJoint2D>();
                Destroy(hinge);
                FixedJoint2D fixedJoint = res.GetComponent<FixedJoint2D>();
                if (fixedJoint)
                {
                    Destroy(fixedJoint);
                }
                rigb.isKinematic = true;
                Destroy(rigb);
            }

            res.transform.position = new Vector3(obj.p.x, obj.p.y, obj.p.z);
            res.transform.eulerAngles = new Vector3(0, 0, obj.r);
            res.gameObject.SetActive(true);
            res.gameObject.GetComponent<PolygonCollider2D>().enabled = true;
        }
    }

    /// <summary>
    /// Same registration rules as load_lights, applied to the object CreateText leaves in GB.Rage.
    /// </summary>
    public void load_text(List<text_prop> obj_load)
    {
        for (int i = 0; i < obj_load.Count; i++)
        {
            editorF.CreateText(obj_load[i].p, obj_load[i].r,
                new Color(obj_load[i].c.x, obj_load[i].c.y, obj_load[i].c.z, obj_load[i].c.w),
                obj_load[i].t, obj_load[i].i, obj_load[i].l, obj_load[i].z, Objects.transform, obj_load[i].a,
                obj_load[i].s, obj_load[i].b, true, obj_load[i].gr, obj_load[i].pr);
            if (GB.loadObject) // if load prefab
            {
                nn_load++;
                GB.Rage.id = obj_load[i].n;
                GB.Rage.transform.parent = LoadObjectCop.transform;
                add_object.Add(GB.Rage.id, GB.Rage);
            }
            else
            {
                if (obj_load[i].n == 0) //if dont have id - first load
                {
                    nn_load++;
                    GB.Rage.id = nn_load;
                    all_object.Add(GB.Rage.id, GB.Rage); //add object from file
                }
                else
                {
                    nn_load++;
                    GB.Rage.id = obj_load[i].n;
                    all_object.Add(GB.Rage.id, GB.Rage); //add object from file
                }
            }

            load_add_group();
        }
    }

    /// <summary>
    /// Same registration rules as load_lights. The id is added to add_object before the parent is
    /// changed, and here the order of those two steps makes no difference.
    /// </summary>
    public void load_switch(List<switch_prop> obj_load)
    {
        for (int i = 0; i < obj_load.Count; i++)
        {
            editorF.CreateSwitch(obj_load[i].p.x, obj_load[i].p.y, obj_load[i].r, obj_load[i].s,
                new Color(obj_load[i].c.x, obj_load[i].c.y, obj_load[i].c.z, obj_load[i].c.w), obj_load[i].z,
                obj_load[i].o1, obj_load[i].o2,
                obj_load[i].i, obj_load[i].a, obj_load[i].d, obj_load[i].on, obj_load[i].o, obj_load[i].m,
                obj_load[i].mi, obj_load[i].so,
                obj_load[i].ch, obj_load[i].w,
                obj_load[i].f, Special.transform, true, obj_load[i].gr);
            if (GB.loadObject) // if load prefab
            {
                nn_load++;
                GB.Rage.id = obj_load[i].n;
                add_object.Add(GB.Rage.id, GB.Rage);
                GB.Rage.transform.parent = LoadObjectCop.transform;
            }
            else
            {
                if (obj_load[i].n == 0) //if dont have id - first load
                {
                    nn_load++;
                    GB.Rage.id = nn_load;
                    all_object.Add(GB.Rage.id, GB.Rage); //add object from file
                }
                else
                {
                    nn_load++;
                    GB.Rage.id = obj_load[i].n;
                    all_object.Add(GB.Rage.id, GB.Rage); //add object from file
                }
            }

            load_add_group();
        }
    }

    /// <summary>
    /// Builds each shape here rather than through editorF. Every entry's v must hold at least two
    /// vertices, because indices 0 and 1 are read unconditionally.
    /// </summary>
    public void load_obj(List<objects_prop> obj_load)
    {

        for (int i = 0; i < obj_load.Count; i++)
        {
            // boxColliderObj is a shared field and ends up holding the last shape created;
            // edit_obj later works on that field.
            boxColliderObj = new GameObject();
            boxColliderObj.name = obj_load[i].t; //type of shape
            // The "drag" tag is cleared again by edit_obj.
            boxColliderObj.tag = "drag";
            boxColliderObj.transform.position =
                new Vector3(obj_load[i].p.x, obj_load[i].p.y, obj_load[i].p.z); //start pos
            boxColliderObj.transform.rotation =
                Quaternion.AngleAxis(obj_load[i].r, Vector3.forward); //start rotation
            boxColliderObj.transform.localScale = new Vector3(obj_load[i].s.x, obj_load[i].s.y, 1); // start scale

            if (GB.loadObject) // if load prefab
            {
                boxColliderObj.transform.parent = LoadObjectCop.transform;
            }
            else
            {
                boxColliderObj.transform.parent = Objects.transform;
            }

            GB.Rage = boxColliderObj.AddComponent<RageSpline>();
            GB.Rage.SetFill(RageSpline.Fill.Solid);
            GB.Rage.SetFillColor1(new Color(obj_load[i].c.x, obj_load[i].c.y, obj_load[i].c.z, obj_load[i].c.w));
            // Vertices 0 and 1 are set in place with SetPoint, and vertices from index 2 on are
            // appended with AddPoint in the loop below.
            GB.Rage.SetNatural(0, obj_load[i].v[0].natural);
            GB.Rage.SetPoint(0, obj_load[i].v[0].point);
            GB.Rage.SetInControlPositionPointSpace(0, obj_load[i].v[0].inCtrl);
            GB.Rage.SetOutControlPositionPointSpace(0, obj_load[i].v[0].outCtrl);
            GB.Rage.SetNatural(1, obj_load[i].v[1].natural);
            GB.Rage.SetPoint(1, obj_load[i].v[1].point);
            GB.Rage.SetInControlPositionPointSpace(1, obj_load[i].v[1].inCtrl);
            GB.Rage.SetOutControlPositionPointSpace(1, obj_load[i].v[1].outCtrl);

            for (int v = 2; v < obj_load[i].v.Length; v++)
            {
                GB.Rage.AddPoint(v, obj_load[i].v[v].point);
                GB.Rage.SetNatural(v, obj_load[i].v[v].natural);
                GB.Rage.SetInControlPositionPointSpace(v, obj_load[i].v[v].inCtrl);
                GB.Rage.SetOutControlPositionPointSpace(v, obj_load[i].v[v].outCtrl);
            }

            GB.Rage.VertexDensity = obj_load[i].g;
            GB.Rage.antiAliasingWidth = 0;
            GB.Rage.LockPhysicsToAppearence = true;

            // The name holds the saved shape type: "t" gets Text physics, "l" becomes an
            // outline-only line with no fill, and any other name gets Polygon physics.
            if (GB.Rage.name == "t")
            {
                GB.Rage.SetPhysics(RageSpline.Physics.Text);
            }

            if (GB.Rage.name == "l")
            {
                GB.Rage.SetOutline(RageSpline.Outline.Free);
                GB.Rage.fill = RageSpline.Fill.None;
                GB.Rage.SetPhysics(RageSpline.Physics.Line);
                GB.Rage.corners = RageSpline.Corner.Beak;
                // A line has no fill, so the saved colour c is used as its outline colour and w as
                // its width.
                GB.Rage.SetOutlineColor1(new Color(obj_load[i].c.x, obj_load[i].c.y, obj_load[i].c.z, obj_load[i].c.w));
                GB.Rage.OutlineWidth = obj_load[i].w;
            }
            else if (GB.Rage.name != "t")
            {
                GB.Rage.SetPhysics(RageSpline.Physics.Polygon);
            }

            Renderer rend = GB.Rage.GetComponent<Renderer>();
            // For example, i = 3 selects the layer named "z 3", so a layer with that name has to
            // be defined for every saved i.
            rend.sortingLayerName = "z " + obj_load[i].i; //set sorting layer 
            rend.sortingOrder = obj_load[i].l; //set order in layer
            // Same id rules as load_lights. print logs each prefab id as it is loaded.
            if (GB.loadObject) // if load prefab
            {
                nn_load++;
                GB.Rage.id = obj_load[i].n;
                GB.Rage.transform.parent = LoadObjectCop.transform;
                print("obj load id " + GB.Rage.id);
                add_object.Add(GB.Rage.id, GB.Rage);
            }
            else
            {
                if (obj_load[i].n == 0) //if dont have id - first load
                {
                    nn_load++;
                    GB.Rage.id = nn_load;
                    all_object.Add(GB.Rage.id, GB.Rage); //add object from file
                }
                else
                {
                    nn_load++;
                    GB.Rage.id = obj_load[i].n;
                    all_object.Add(GB.Rage.id, GB.Rage); //add object from file
                }
            }

            // The saved group is assigned to the spline before load_add_group runs.
            GB.Rage.group = obj_load[i].gr;
            load_add_group();

            GB.Rage.pr = obj_load[i].pr;
            GB.Rage.layer = obj_load[i].i;
            GB.Rage.shadow = obj_load[i].h;
            GB.Rage.light = obj_load[i].li;

            GB.Rage.tr_hide = obj_load[i].hi;
            GB.Rage.tr_stay = obj_load[i].st;
            GB.Rage.tr_kill = obj_load[i].k;
           
            // Called once all points, fill, outline and physics settings are in place.
            GB.Rage.RefreshMeshInEditor(true, true, true);

            // light == 1 swaps in the SFSoftShadowNoLight shader, and the per-object copy below is
            // then made from that material.
            if (GB.Rage.light == 1)
            {
                GB.Rage.GetComponent<Renderer>().material = new Material(Shader.Find("Sprites/SFSoftShadowNoLight"));
            }

            // Copies the shared material into an instance named "newMat", so changes made here do
            // not reach other renderers that share it.
            rend.material = new Material(rend.sharedMaterial);
            rend.material.name = "newMat";
            // On any layer other than 0, _Reff is set to 0 on a fresh copy of the material.
            if (obj_load[i].i != 0)
            {
                rend.material = new Material(rend.sharedMaterial);
                rend.material.SetInt("_Reff", 0);
            }
            
            editorF.LightZ(obj_load[i].i, rend);


            GB.Rage.locked = obj_load[i].z;

            //add material physic
            PhysicsMaterial2D mat = new PhysicsMaterial2D();
            mat.name = "m";
            // Friction is f squared times 0.01, so f = 10 gives 1.0 and f = 5 gives 0.25.
            // Bounciness is b times 0.02, so b = 50 gives 1.0.
            mat.friction = obj_load[i].f * obj_load[i].f * 0.01f;
            mat.bounciness = obj_load[i].b * 0.02f;
            // Relies on a PolygonCollider2D being present on the object after the spline setup; if
            // it is missing, GetComponent returns null and the next line fails.
            PolygonCollider2D poly = boxColliderObj.GetComponent<PolygonCollider2D>();
            poly.sharedMaterial = mat;

            // The raw saved values are kept on the spline next to the scaled values on the
            // material.
            GB.Rage.mass = obj_load[i].m;
            GB.Rage.friction = obj_load[i].f;
            GB.Rage.bounce = obj_load[i].b;

            GB.Rage.coll = obj_load[i].o;
        }
    }

    /// <summary>
    /// Puts boxColliderObj back into drawing mode. It renames the object to tip, removes its tag,
    /// loads its RageSpline into GB.Rage and switches from MenuObj to MenuDraw.
    /// </summary>
    public void edit_obj(string tip)
    {
        count = 0;
        boxColliderObj.name = tip; //type of shape
        boxColliderObj.tag = "Untagged";
        GB.Rage = boxColliderObj.GetComponent<RageSpline>();
        MenuDraw.SetActive(true);
        MenuObj.SetActive(false);
        // A speed of -1 on animator layer 2 is the case in which the down menu is shown again with
        // "down_menu_show".
        if (CanvasMenu.GetComponent<Animator>().GetCurrentAnimatorStateInfo(2).speed == -1)
        {
            CanvasMenu.GetComponent<Animator>().Play("down_menu_show");
        }

        // Only a line being edited, named "l_edit", gets the width control.
        if (GB.Rage.name == "l_edit")
        {
            SendMessage("show_width");
        }

        // GB.Rage is set before this point, because SendMessage calls StartObj(2) synchronously on
        // every component of this GameObject.
        SendMessage("StartObj", 2);
    }

    /// <summary>
    /// Passes the LineRenderer of each selected spline to update_line; if a spline has no
    /// LineRenderer, null is passed.
    /// </summary>
    public void edit_obj_old(string tip)
    {
        foreach (RageSpline obj in object_sel)
        {
            LineRenderer lineRenderer = obj.gameObject.GetComponent<LineRenderer>();
            update_line(lineRenderer);
        }
    }
}
