/*
 * On/off transition: bold text when on, normal when off.
 */
using TMPro;
using UnityEngine;

public class OnOffButtonBoldText : MonoBehaviour, IOnOffTransition
{
	[SerializeField]
	private TextMeshProUGUI text;

	public void Transition(bool on)
	{
		text.fontStyle = on ? FontStyles.Bold : FontStyles.Normal;
	}
}
