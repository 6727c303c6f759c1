/*
 * Coroutines that wait 0.1 s and then reassign each material's shader to the one Shader.Find
 * returns for the same name. UpdateDeprecatedTextMesh covers TextMeshProUGUI font materials in the
 * scene. UpdateDeprecatedMaterials covers all renderers, including particle trail materials. Since
 * this is a struct, a MonoBehaviour must run them with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public struct MaterialUpdater
{
	public IEnumerator UpdateDeprecatedTextMesh()
	{
		yield return new WaitForSeconds(0.1f);
		// Finds only active scene objects.
		var result = Object.FindObjectsOfType<TextMeshProUGUI>();
		Debug.Log("textmesh: "+result.Length);
		foreach (var t in result)
		{
			if (t.fontSharedMaterial != null && Shader.Find(t.fontSharedMaterial.shader.name) != null)
			{
				t.fontSharedMaterial.shader = Shader.Find(t.fontSharedMaterial.shader.name);
			}
		}

	}

	public IEnumerator UpdateDeprecatedMaterials()
	{
		yield return new WaitForSeconds(0.1f);
		// Unlike FindObjectsOfType, this includes inactive objects and loaded assets.
		var result = (Renderer[])Resources.FindObjectsOfTypeAll(typeof(Renderer));

		Debug.Log("Updating: "+result.Length + "renderers");

		foreach (var r in result)
		{
			if (r.sharedMaterial == null)
			{
				Debug.LogWarning("NULL SHARED MATERIAL");
				continue;
			}

			// Particle renderers update their main and trail materials; other renderers are
			// updated only when the name resolves.
			if (r.TryGetComponent<ParticleSystemRenderer>(out var particleSystemRenderer))
			{
				if (particleSystemRenderer.sharedMaterial != null)
				{
					particleSystemRenderer.sharedMaterial.shader = Shader.Find(particleSystemRenderer.sharedMaterial.shader.name);
				}
				

				if (particleSystemRenderer.trailMaterial != null)
				{
					particleSystemRenderer.trailMaterial.shader = Shader.Find(particleSystemRenderer.trailMaterial.shader.name);
				}

			}
			else if (Shader.Find(r.sharedMaterial.shader.name))
			{

				Shader shader = Shader.Find(r.sharedMaterial.shader.name);
				r.sharedMaterial.shader = shader;
			}
		}
	}
}
