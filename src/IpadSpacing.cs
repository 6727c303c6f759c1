/*
 * On iPad, replaces this VerticalLayoutGroup's spacing with the serialized value at Awake; other
 * devices keep the original.
 */
using UnityEngine;
using UnityEngine.UI;

public class IpadSpacing : MonoBehaviour
{
    [SerializeField]
    private float spacing;
    private void Awake()
    {
        if (FullScreen.instance.IsIpad())
        {
            GetComponent<VerticalLayoutGroup>().spacing = spacing;
        }
    }
}
