/*
 * Represents one selectable level entry. ShowSelected compares its idLevel with the level stored
 * in DataManager and swaps sprites taken from MathManager. A click reports the level to the shared
 * static MathManager.actionOnClickLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MathLevel : MonoBehaviour
{
    public int idLevel;
    public int level;

    public bool isSelected;
    public bool isLock;

    [SerializeField] private Image backgroundBottom;
    [SerializeField] private GameObject selected;
    [SerializeField] private Image pointSelect;

    [SerializeField] private GameObject bgLock;

    public void SetId(int _id)
    {
        idLevel = _id;
    }

    public void ShowSelected()
    {
        isSelected = (DataManager.Instance.getIdLevel() == idLevel);
        if (isSelected)
        {
            backgroundBottom.sprite = MathManager.instance.spLevelSelected;
            pointSelect.sprite = MathManager.instance.spPointSelected;
        }
        else
        {
            backgroundBottom.sprite = MathManager.instance.spLevelUnSelected;
            pointSelect.sprite = MathManager.instance.spPointUnSelected;
        }
        selected.SetActive(isSelected);
    }

    public void RegisterAction(Action<int, int, bool> actionClick)
    {
        MathManager.actionOnClickLevel = actionClick;
    }

    public void OnClickLevel()
    {
        // The level counts as active when its number is at or below the configured maximum, e.g.
        // level 3 with a maximum of 2 is reported inactive. The click is still passed on, and the
        // tile marks itself selected.
        bool isLevelActive = level <= DataManager.Instance.jalnenixMathConfig.maxLevelActiveMath;
        MathManager.actionOnClickLevel?.Invoke(idLevel, level, isLevelActive);
        isSelected = true;
    }
}
