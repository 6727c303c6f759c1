/*
 * Turns on the element on the given button's GameObject and every other one off.
 */
using UnityEngine;

public class OnOffButtonsGroup : MonoBehaviour {
	public OnOffButtons[] elements;

	public void Switch(OnOffButtons on) {
		foreach(OnOffButtons c in elements) {
			c.Switch(c.gameObject.GetInstanceID() == on.gameObject.GetInstanceID());
		}
	}
}
