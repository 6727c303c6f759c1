/*
 * Panel whose Init sets a one-time initialized flag and does nothing else.
 */
using UnityEngine;

public class LevelDetailPanel : MonoBehaviour
{
	private bool initialized = false;

	public void Init()
	{
		if (!initialized)
		{
			initialized = true;
		}
	}
}
