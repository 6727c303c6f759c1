// Stand-in for the Soft Mask plug-in: the SoftMask component and the GlobalMaterialReplacer attribute (only what the
// game's scripts call). Nothing is masked or drawn here.
using System;
using UnityEngine.EventSystems;

namespace SoftMasking
{
    /// <summary>A UI mask with soft edges; here it only exists and can be enabled or disabled.</summary>
    public class SoftMask : UIBehaviour
    {
    }

    /// <summary>Marks an IMaterialReplacer class that the plug-in uses for every soft mask.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GlobalMaterialReplacerAttribute : Attribute
    {
    }
}
