/*
 * Declares a Unity MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
using UnityEngine.Networking;
using DG.Tweening;
using Spine.Unity;
using Cysharp.Threading.Tasks;

public class LoadSingleGame : MonoBehaviour
{
}
