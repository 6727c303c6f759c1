/*
 * The config form of a character, read from JSON, holds a prefab path. The runtime form holds the
 * prefab that Delivery loads by that path, with the name and animation names copied across.
 */
using System;
using UnityEngine;

namespace deliveryGame
{
    [System.Serializable]
    public class DeliveryCharacterConfig
    {
        public string m_characterName;
        public string m_characterPrefabPath;
        public string m_characterIdleAnimName;
        public string m_characterHappyAnimName;
    }

    [System.Serializable]
    public class DeliveryCharacter
    {
        public string m_characterName;
        public GameObject m_characterPrefab;
        public string m_characterIdleAnimName;
        public string m_characterHappyAnimName;
    }
}
