using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;

namespace SoftMasking.Samples {
	// Handles change of soft mask samples.
	public class SoftMaskSampleChooser : MonoBehaviour {
		// Simple dropdown with soft mask samples to choose.
		public Dropdown dropdown;
		public Text fallbackLabel;

		public void Start() {
			var activeSceneName = SceneManager.GetActiveScene().name;
			// The scene is selected before the listener is added, so setting the value does not
			// reload it. FindIndex gives -1 if the scene is not listed.
			dropdown.value = dropdown.options.FindIndex(x => x.text == activeSceneName);
			dropdown.onValueChanged.AddListener(Choose);
		}

		public void Choose(int sampleIndex) {
			SceneManager.LoadScene(dropdown.options[sampleIndex].text);
		}
	}
}
