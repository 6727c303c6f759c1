/*
 * Exposes a coin text and its own RectTransform, cached in Awake, for ending display.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DuaNguaCategory
{
    public class DuaNguaCategoryEndingPlayerInfo : MonoBehaviour
    {
        public Text coinText;
        public RectTransform myRect;
        private void Awake()
        {
            myRect = GetComponent<RectTransform>();
        }
    }
}
