/*
 * Holds static game state shared across scenes. It also defines two [Serializable] data classes
 * for saved best results, where SaveBestClass keeps a list of per-level lev_p entries.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CI.QuickSave;
using System;
using UnityEngine.Networking;
using UnityEngine.U2D;
using System.IO.Compression;
using UnityEngine.Assertions.Must;
using UnityEngine.Playables;
using Cinemachine;
using UnityEngine.SocialPlatforms;

internal static class GBgame
{
    /// <summary>
    /// These fields are static, so they keep their values across scene loads for the life of the
    /// process.
    /// </summary>
    public static List<GameObject> add_blood = new List<GameObject>();

    public static int index_add = 1;
    public static int index_blood = 0;

    public static bool load_level=false;

    public static int ads_timer = 0;
    public static int ads_add = 0;

    public static bool StartGame = false;

    public static bool StartAds = false;


}


[Serializable]
public class lev_p
{
    public int m;
    public int n;
    public int z;
}

[Serializable]
public class SaveBestClass
{
    public float b;
    public int l;
    public int all_m;


    public List<lev_p> lev_progress = new List<lev_p>();
}
