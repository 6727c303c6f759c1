/*
 * Click handler that asks StoryListManger to show the level numbered levelID.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    public int levelID;

	public void SelectLevel()
	{
		StoryListManger.instance.ShowLevel(levelID);
	}

}
