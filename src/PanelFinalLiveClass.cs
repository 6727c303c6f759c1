/*
 * Holds the cup objects for the final live-class panel.
 */
using UnityEngine;

public class PanelFinalLiveClass : MonoBehaviour
{
    public GameObject[] listCupFinal;
}
