/*
 * Keeps static, process-wide lists of per-part records, each holding a part id, a live-class flag,
 * done flags for part data and resources, and step ids.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

public class LessonAndPartIdentity
{
    /// <summary>
    /// LoadingPanelController.Start finds the current part here by partIdentity; a match with
    /// statusDoneResources set skips the download wait.
    /// </summary>
    public static List<PartResourcesStatus> partIdentity = new List<PartResourcesStatus>();
    public static List<PartResourcesStatus> partIdentityNgam = new List<PartResourcesStatus>();
}

public class PartResourcesStatus
{
    public bool isLiveClass { get; set; }
    public int partIdentity { get; set; }
    public bool statusDoneDataPart {get; set;}
    public bool statusDoneResources {get; set;}

    public List<int> listStepsId { get; set; }
}
