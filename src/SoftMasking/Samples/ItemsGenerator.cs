/*
 * Rebuilds the rows under target: count new Items, named with a two-digit number and tinted by
 * cycling colors from a random start.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace SoftMasking.Samples {
	// Generates items in the "List" sample.
	public class ItemsGenerator : MonoBehaviour {
		public RectTransform target;
		public Sprite image;
		public int count;
		public string baseName;
		public Item itemPrefab;

		private static readonly Color[] colors = new[] {
			Color.red, Color.green, Color.blue, Color.cyan, Color.yellow, Color.magenta, Color.gray
		};

		public void Generate() {
			DestroyChildren();
			// The integer Random.Range excludes its max, so the start is 0 to 5; with start 2, row
			// 1 is blue and row 6 wraps to red.
			var offset = Random.Range(0, colors.Length - 1);
			for (int i = 0; i < count; ++i) {
				var item = Object.Instantiate(itemPrefab);
				item.transform.SetParent(target, false);
				item.Set(
					string.Format("{0} {1:D2}", baseName, i + 1), image,
					colors[(offset + i) % colors.Length], Random.Range(0.4f, 1), Random.Range(0.4f, 1)
				);
			}
		}

		private void DestroyChildren() {
			while (target.childCount > 0) {
				// DestroyImmediate lowers childCount at once; a deferred Destroy would leave it
				// unchanged and the loop would not end.
				Object.DestroyImmediate(target.GetChild(0).gameObject);
			}
		}
	}

}
