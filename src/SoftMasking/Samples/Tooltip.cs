using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace SoftMasking.Samples {
	//  Shows tooltip.
	public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
		// Tooltip RectTransform component.
		public RectTransform tooltip;

		/// <summary>
		/// Runs after Update, and only while the tooltip is shown.
		/// </summary>
		public void LateUpdate() {
			if (tooltip.gameObject.activeInHierarchy) {
				Vector2 localPoint;
				// The null camera suits a screen-space overlay canvas. The tooltip sits 10 units
				// right of and 20 below the mouse.
				if (RectTransformUtility.ScreenPointToLocalPointInRectangle(tooltip.parent.GetComponent<RectTransform>(), Input.mousePosition, null, out localPoint)) {
					tooltip.anchoredPosition = localPoint + new Vector2(10, -20);
				}
			}
		}

		// Called when a pointer enters this object.
		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) {
			tooltip.gameObject.SetActive(true);
		}

		// Called when a pointer exits this object.
		void IPointerExitHandler.OnPointerExit(PointerEventData eventData) {
			tooltip.gameObject.SetActive(false);
		}
	}
}
