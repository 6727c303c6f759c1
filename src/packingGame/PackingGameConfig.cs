/*
 * Holds the JsonUtility-serializable shapes of the packing config. LoadConfigByLevel picks a
 * PackingLevelConfig, resolves each of its item names against the PackingItemConfig list, and
 * builds a PackingItem holding the loaded sprites and clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace packingGame
{
    [Serializable]
    public class PackingGameConfig
    {
        public string _bundlePath;
        public string _spritePath;
        public string _audioPath;
        public List<PackingItemConfig> _listItem;
        public List<PackingLevelConfig> _levelConfig;
    }

    [Serializable]
    public class PackingItemConfig
    {
        public string _itemName;
        public string _itemSriptePath;
        public string _itemHolderSriptePath;
        public string _audioPath;
    }

    [Serializable]
    public class PackingItem
    {
        public string m_itemName;
        public Sprite m_itemSripte;
        public Sprite m_itemHolderSripte;
        public AudioClip m_audioClip;
    }

    [Serializable]
    public class PackingLevelConfig
    {
        public int _level;
        public int _amountRequired;
        /// <summary>
        /// Names matched against PackingItemConfig._itemName.
        /// </summary>
        public List<String> _itemList;
    }
}
