/*
 * Switches the mask object between SoftMask and the standard Mask, hiding its Image while SoftMask
 * is on unless doNotTouchImage is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace SoftMasking.Samples {
	public class SoftMaskToggler : MonoBehaviour {
		public GameObject mask;
		public bool doNotTouchImage;

		public void Toggle(bool enabled) {
			if (mask) {
				(mask.GetComponent<SoftMask>()).enabled = enabled;
				(mask.GetComponent<Mask>()).enabled = !enabled;
				if (!doNotTouchImage) {
					(mask.GetComponent<Image>()).enabled = !enabled;
				}
			}
		}
	}
}
