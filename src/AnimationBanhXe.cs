/*
 * Registers both wheel transforms with the WheelRotatingManager found on this object or a parent
 * during Start.
 */
using UnityEngine;

public class AnimationBanhXe : MonoBehaviour
{
    public Transform banhXe1;
    public Transform banhXe2;

    // Use this for initialization
    void Start()
    {
       var wheelComponent = GetComponentInParent<WheelRotatingManager>();
       wheelComponent.AddWheel(banhXe1);
       wheelComponent.AddWheel(banhXe2);
    }
}
