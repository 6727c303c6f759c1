/*
 * Loads one default sprite from Resources on first use and caches it; IsEmptySprite compares a
 * sprite against that cached reference.
 */
using UnityEngine;

public static class EmptySprite
{
    static Sprite instance = null;

    public static Sprite Get()
    {
        if (instance == null)
        {
            instance = Resources.Load<Sprite>("procedural_ui_image_default_sprite");
        }
        return instance;
    }

    public static bool IsEmptySprite(Sprite s)
    {
        if (EmptySprite.Get() == s) return true;
        return false;
    }
}
