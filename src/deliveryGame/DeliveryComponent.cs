/*
 * The config form holds a sprite path from JSON; the runtime form holds the sprite that Delivery
 * loads by that path.
 */
using UnityEngine;

namespace deliveryGame
{
    [System.Serializable]
    public class DeliveryComponentConfig
    {
        public string m_componentName;
        public string m_componentSpritePath;
    }

    [System.Serializable]
    public class DeliveryComponent
    {
        public string m_componentName;
        public Sprite m_componentSprite;
    }

}
