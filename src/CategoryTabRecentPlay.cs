using UnityEngine;

/// <summary>
/// Static holder for the selected tab: -1 none, 1 video, 2 story, 3 game.
/// </summary>
public class CategoryTabRecentPlay
{
    /// <summary>
    /// loại là -1 là mặc định (chọn 1 loại Video, Story, Game để vào)
    /// loại là 1: VIDEO
    /// loại là 2: STORY
    /// loại là 3: GAME
    /// </summary>
    public static int categoryType = -1;
}
