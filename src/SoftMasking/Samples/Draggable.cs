using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SoftMasking.Samples {
	// Attach to a RectTransform to be able to drag it.
	[RequireComponent(typeof(RectTransform))]
	public class Draggable : UIBehaviour, IDragHandler {
		// Component's RectTransform component.
		private RectTransform _rectTransform;

		protected override void Awake() {
			base.Awake();

			_rectTransform = GetComponent<RectTransform>();
		}

		// Handles the dragging of a pointer.
		public void OnDrag(PointerEventData eventData) {
			// The delta is the pointer movement since the previous drag event, so the offsets add
			// up over the drag.
			_rectTransform.anchoredPosition += eventData.delta;
		}
	}
}
