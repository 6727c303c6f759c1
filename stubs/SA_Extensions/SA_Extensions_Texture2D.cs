// Stand-in for the SA_Extensions_Texture2D helper: Texture2D.ToSprite() (only what the game's scripts call).
using UnityEngine;

public static class SA_Extensions_Texture2D
{
    /// <summary>A sprite over the whole texture, pivot in the centre.</summary>
    public static Sprite ToSprite(this Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
