/*
 * Fills one list row with a name, tinted sprite and two bars, skipping any reference left unset.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace SoftMasking.Samples {
	// Item in the "List" sample.
	public class Item : MonoBehaviour {
		public Image image;
		public Text title;
		public Text description;
		public RectTransform healthBar;
		public RectTransform damageBar;

		public void Set(string name, Sprite sprite, Color color, float health, float damage) {
			if (image) {
				image.sprite = sprite;
				image.color = color;
			}
			if (title) {
				title.text = name;
			}
			if (description) {
				description.text = "The short description of " + name;
			}
			if (healthBar) {
				// The value becomes the bar's right anchor as a fraction of the parent's width, so
				// 0.6 ends 60 percent across.
				healthBar.anchorMax = new Vector2(health, 1);
			}
			if (damageBar) {
				damageBar.anchorMax = new Vector2(damage, 1);
			}
		}
	}
}
