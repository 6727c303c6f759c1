/*
 * Holds a message and a boolean resultCode that starts as false.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ResultUpPoint {
    public string message;
    public bool resultCode = false;
}
