/*
 * Declares a Unity component with no members, so attaching it adds no behavior.
 */
using DG.Tweening;
using DG.Tweening.Core;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class FlashCardManager : MonoBehaviour
{
}
