/*
 * Holds per-item answer data that the controller sets on spawn and reads on each tap.
 */
using UnityEngine;

public class ItemGame2New : MonoBehaviour
{
    [HideInInspector]
    public int index;
    [HideInInspector]
    public bool value;
    [HideInInspector]
    public string content;
    [HideInInspector]
    public int mapAction;
}
