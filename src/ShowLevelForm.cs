/*
 * Holds the title, the top object and the BottomForm used to display a profile level.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;

public class ShowLevelForm : MonoBehaviour
{
    public TMP_Text title;
    public GameObject top;
    public BottomForm bottom;
}
