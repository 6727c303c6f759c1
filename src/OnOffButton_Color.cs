/*
 * On/off transition that tints this object's Graphic with onColor or offColor, fetching it on
 * every call.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(OnOffButtons))]
public class OnOffButton_Color : MonoBehaviour, IOnOffTransition
{
	[SerializeField]
	private Color onColor;
	[SerializeField]
	private Color offColor;

	public void Transition(bool on)
	{
		GetComponent<Graphic>().color = on ? onColor : offColor;
	}
}
