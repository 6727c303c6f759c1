/*
 * Scales the RectTransform uniformly; by default on gives 1 and off gives (1.25, 1.25, 1.25).
 */
using UnityEngine;

[RequireComponent(typeof(OnOffButtons))]
public class OnOffButton_Scale : MonoBehaviour, IOnOffTransition
{
	[SerializeField]
	private float onScale = 1;
	[SerializeField]
	private float offScale = 1.25f;

	public void Transition(bool on)
	{
		GetComponent<RectTransform>().localScale = on ? Vector3.one * onScale : Vector3.one * offScale;
	}
}
