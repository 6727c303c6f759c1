/*
 * Declares a Text array and a public Font; its Update body is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextChanger : MonoBehaviour
{
    private Text[] GetText;
    public Font myFont;

    void Update()
    {
    }
}
