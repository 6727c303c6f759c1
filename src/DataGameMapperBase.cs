/*
 * Holds one static boolean flag shared process-wide, read and written without any instance.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using Unity.Burst.Intrinsics;
using UnityEngine.UI;
using TMPro;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json.Linq;

public class DataGameMapperBase
{
    public static bool _startDownloadResource;
}
