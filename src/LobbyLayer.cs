/*
 * On enable, looks up the shared material's shader again by name and replaces Spine/Skeleton with
 * Sprites/Default, which affects every renderer sharing that material.
 */
using UnityEngine;

public class LobbyLayer : MonoBehaviour {

	void OnEnable () {
		var meshRenderer = GetComponent<MeshRenderer>();
		var shader = Shader.Find(meshRenderer.sharedMaterial.shader.name);
		if (shader != null) 
		{
			meshRenderer.sharedMaterial.shader = shader;
		}
		if (shader != null && shader.name.Equals ("Spine/Skeleton")) {
			meshRenderer.sharedMaterial.shader = Shader.Find("Sprites/Default");
		}
	}
}
