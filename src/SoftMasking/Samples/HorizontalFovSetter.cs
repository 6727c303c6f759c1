using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace SoftMasking.Samples {
	// Sets the horizontal field of view of the attached Camera every frame.
	// Required to keep the horizontal FOV constant on screen with various aspect ratios.
	[RequireComponent(typeof(Camera))]
	public class HorizontalFovSetter : MonoBehaviour {
		// The horizontal field of view.
		public float horizontalFov = 0;

		// The Camera Component that this script is attached to.
		private Camera _camera;

		public void Awake() {
			_camera = GetComponent<Camera>();
		}

		public void Update() {
			// Camera.fieldOfView is vertical, and dividing by aspect holds the width steady. For
			// example, 90 at aspect 1.5 gives 60.
			_camera.fieldOfView = horizontalFov / _camera.aspect;
		}
	}
}
