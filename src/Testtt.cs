/*
 * Logs the Character sorting layer id, then moves this object's MeshRenderer to the background
 * sorting layer and logs its new id.
 */
using UnityEngine;

public class Testtt : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        int LayerId = SortingLayer.NameToID("Character");
        UnityEngine.Debug.Log("Name to layer: " + LayerId);
        GetComponent<MeshRenderer>().sortingLayerID = SortingLayer.NameToID("background");
        UnityEngine.Debug.Log("Mesh layer: " + GetComponent<MeshRenderer>().sortingLayerID);
    }

}
