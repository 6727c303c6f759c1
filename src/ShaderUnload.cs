/*
 * Frees the shader asset found under the name Particles/Standard Surface when this component
 * starts.
 */
using UnityEngine;

public class ShaderUnload : MonoBehaviour {

	void Start () {
			Resources.UnloadAsset(Shader.Find("Particles/Standard Surface"));
		}
}
