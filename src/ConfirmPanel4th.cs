/*
 * Empty marker component; ConfirmInfomation toggles its object as the cancel-confirmation panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConfirmPanel4th : MonoBehaviour
{
}
