/*
 * Serializable types that JsonUtility fills from the game's JSON config: a game-wide config
 * holding per-level configs, each with three item lists, plus BuyItemConfig, the runtime form that
 * carries the loaded sprite and clip.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BuyItemInputConfig
{
	public string _imagePath;
	public string _audioPath;
	public string _name;
	public bool   _isNeedPlate;
}

[System.Serializable]
public class BuyItemsGameConfig
{
	public List<BuyItemsLevelConfig> _levelConfig;
	public string    _buyItemType;
	public int       _maxItemBuy;
	public int       _maxItemSellInRow;
	public float     _hint_time;

	/// <summary>
	/// Prefixed to each item's image and audio path with no separator added.
	/// </summary>
	public string    _bundlePath;
}

[System.Serializable]
public class BuyItemsLevelConfig
{
	public int                     _level;
	public List<BuyItemInputConfig> _itemFoodConfigList;
	public List<BuyItemInputConfig> _itemDrinkConfigList;
	public List<BuyItemInputConfig> _itemFruitConfigList;
}

[System.Serializable]
public class BuyItemConfig
{
	public Sprite    sprite;
	public AudioClip audio;
	public string    itemName;
	public bool      isNeedPlate;
}
