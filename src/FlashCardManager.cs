using Coffee.UIExtensions;
using DG.Tweening;
using DG.Tweening.Core;
using Lean.Localization;
using software.velmetro.common.util.misc;
using software.velmetro.gameframework;
using software.velmetro.math.MatrixVector;
using software.velmetro.nativemanagers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UsefulScripts;
using Random = UnityEngine.Random;

/// <summary>
/// Empty MonoBehaviour with no fields or Unity callbacks, so attaching it changes no scene
/// behaviour.
/// </summary>
public class FlashCardManager : MonoBehaviour
{
}
