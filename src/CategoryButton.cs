/*
 * Component with an OnClick method for a UI button; the method performs no action.
 */
using UnityEngine;

public class CategoryButton : MonoBehaviour
{
	public void OnClick()
	{
	}


}
