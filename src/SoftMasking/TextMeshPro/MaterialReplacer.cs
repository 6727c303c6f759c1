using UnityEngine;
using System;

namespace SoftMasking.TextMeshPro {
	// Performs replacement of TextMeshPro Materials with corresponding soft mask Materials on project load.
	[GlobalMaterialReplacer]
	public class MaterialReplacer : IMaterialReplacer {
		public int order { get { return 10; } }

		/// <summary>
		/// Returns a new material only for shaders under "TextMeshPro/" that have a "Soft Mask/"
		/// counterpart, and null otherwise.
		/// </summary>
		public Material Replace(Material material) {
			if (material && material.shader && material.shader.name.StartsWith("TextMeshPro/")) {
				var newShader = Shader.Find("Soft Mask/" + material.shader.name);
				if (newShader) {
					var newMaterial = new Material(newShader);
					newMaterial.CopyPropertiesFromMaterial(material);
					return newMaterial;
				}
			}

			return null;
		}
	}
}
