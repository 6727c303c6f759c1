/*
 * On/off transition that sets the text colour to onColor or offColor whenever OnOffButtons
 * switches.
 */
using TMPro;
using UnityEngine;

public class OnOffButtonChangeTextColor : MonoBehaviour, IOnOffTransition
{
	[SerializeField]
	private TextMeshProUGUI text;
	[SerializeField]
	private Color onColor;
	[SerializeField]
	private Color offColor;

	public void Transition(bool on)
	{
		text.color = on ? onColor : offColor;
	}
}
