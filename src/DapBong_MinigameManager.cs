/*
 * Minigame manager subclass that adds a sprite list and an image list for animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DapBong_MinigameManager : MinigameManager
{
    public List<Sprite> AnimSprites;
    public List<Image> AnimImages;
}
