/*
 * Minigame manager subclass that adds lists of answer text labels and answer images.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChonHinhGiongNhau_Manager : MinigameManager
{
    public List<UnityEngine.UI.Text> lisTextAnswearShow;
    public List<UnityEngine.UI.Image> ImageShowAnswear;
}
