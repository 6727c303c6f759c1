/*
 * Provides a single loading spinner using the same lazy singleton pattern as PopupManager,
 * instantiating "CircleLoading" under PopupRoot. WaitingForResponse shows it and HideCycle hides
 * it. Nothing counts the calls, so one HideCycle ends all waits that overlap.
 */
using UnityEngine;
using TMPro;
using System;

public class WaitingCycle : MonoBehaviour
{


    private static WaitingCycle _instance;

    public static bool isShuttingDown = false;
    public GameObject load;
    public static WaitingCycle Instance
    {
        get
        {
            if (_instance == null && !isShuttingDown)
            {
                _instance = FindObjectOfType<WaitingCycle>();

                if (!_instance)
                {
                    GameObject instance = Instantiate(Resources.Load("CircleLoading"), GameObject.FindGameObjectWithTag("PopupRoot").transform) as GameObject;
                    instance.name = "CircleLoading";
                    _instance = instance.GetComponent<WaitingCycle>();
                }
            }
            return _instance;
        }
    }

    private void OnApplicationQuit()
    {
        isShuttingDown = true;
    }

    void Awake()
    {
        if (_instance == null)
            _instance = this;
        else if (this != _instance)
            Destroy(gameObject);
    }

    /// <summary>
    /// With no transform, the spinner is moved under MathManager's popup canvas only in the math
    /// scene; otherwise it stays under its last parent.
    /// </summary>
    public static void WaitingForResponse(Transform transform = null)
    {
        if (transform)
            Instance.load.transform.SetParent(transform);
        else
        {
            if (Define.getNameScene().Equals(Define.SCENE_MATH))
                Instance.load.transform.SetParent(MathManager.instance.canvasPopup.transform);
        }

        Instance.load.transform.SetAsLastSibling();
        Instance.load.SetActive(true);
    }

    public static void HideCycle()
    {
        Instance.load.SetActive(false);
    }
}
