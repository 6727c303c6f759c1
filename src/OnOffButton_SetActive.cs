/*
 * On/off transition that activates target when on and deactivates it when off.
 */
using UnityEngine;

public class OnOffButton_SetActive : MonoBehaviour, IOnOffTransition
{
	[SerializeField]
	private GameObject target;

	public void Transition(bool on)
	{
		target.SetActive(on);
	}
}
