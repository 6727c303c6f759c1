// Stand-in for the Procedural UI Image plug-in: ProceduralImage and UniformModifier (only what the game's scripts call).
// The image holds its values as an Image does; the rounded-corner mesh is not built.
using UnityEngine;

namespace UnityEngine.UI.ProceduralImage
{
    public class ProceduralImage : Image
    {
    }
}

/// <summary>Rounds every corner of the ProceduralImage on the same object by Radius. (The game's scripts use it
/// without importing the plug-in's namespace, so it sits in the global one.)</summary>
[RequireComponent(typeof(UnityEngine.UI.ProceduralImage.ProceduralImage))]
public class UniformModifier : MonoBehaviour
{
    [SerializeField] private float radius;

    public float Radius { get { return radius; } set { radius = value; } }
}
