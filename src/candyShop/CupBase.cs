/*
 * Shows the sprite passed to it on this object's Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace candyShop
{
    public class CupBase : MonoBehaviour
    {
        public void SetColor(Sprite sprite)
        {
            GetComponent<Image>().sprite = sprite;
        }
    }
}
