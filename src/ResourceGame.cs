/*
 * Describes a game's assets as per-key lists of sprite, audio and video entries, each with a
 * resource name, its loaded asset or URL, and a download-done flag, plus a bundle data path.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceGame
{
    public Dictionary<string, List<Sprite_Details>> allSprite { get; set; }

    public Dictionary<string, List<Audio_Details>> allAudio { get; set; }

    public Dictionary<string, List<Video_Details>> allVideo { get; set; }
    public string mBundleDataPath { get; set;}
}

public class Sprite_Details
{
    public string resourceName { get; set; }
    public Sprite sprite { get; set; }
    public bool isDownloadDone { get; set; }
}

public class Audio_Details
{
    public string resourceName { get; set; }
    public AudioClip audio { get; set; }
    public string url_Audio { get; set; }
    public bool isDownloadDone { get; set; }
}

public class Video_Details
{
    public string resourceName { get; set; }
    /// <summary>
    /// Video entries hold only a URL, with no loaded clip object.
    /// </summary>
    public string url_Video { get; set; }
    public bool isDownloadDone { get; set; }
}
