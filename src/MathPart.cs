using MATH_JALNENIX;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Lesson tile in the math map; the public fields mirror what the Set and Show methods were last
/// given, and OnClickPart reports them on click.
/// </summary>
public class MathPart : MonoBehaviour
{
    public string namePart;
    public bool isComplete;
    public string urlImage;
    public bool isFinal;
    public bool isCurrentActive;
    public int idPart;
    public int idPartInList;
    [SerializeField] private Image Background;
    [SerializeField] private Text txtLevelName;
    [SerializeField] private List<GameObject> StartsEnable;
    [SerializeField] private GameObject Lock;
    /// <summary>
    /// hiện lock nếu có
    /// </summary>
    public void ShowLock(bool _isLock)
    {
        if (_isLock)
        {
            Lock.SetActive(true);
        }
        else
        {
            Lock.SetActive(false);
        }
    }

    /// <summary>
    /// hiện số sao
    /// </summary>
    public void ShowStar(int _numStar)
    {
        // Turns stars on but never off, so a reused tile keeps earlier stars; a count above
        // StartsEnable.Count throws, and zero or a negative count shows none.
        for (int i = 0; i < _numStar; i++)
        {
            StartsEnable[i].SetActive(true);
        }
    }

    /// <summary>
    /// hiển thị tên class game
    /// </summary>
    public void ShowName(string _name)
    {
        namePart = _name;
        txtLevelName.text = _name;
    }

    /// <summary>
    /// hiển thị background
    /// </summary>
    public void ShowBackground(string _url)
    {
        urlImage = _url;

        Define.LoadImage(_url, Background.gameObject);
    }

    /// <summary>
    /// set id 
    /// </summary>
    public void SetId(int _id)
    {
        idPart = _id;
    }

    /// <summary>
    /// set id 
    /// </summary>
    public void SetIdInlist(int _id)
    {
        idPartInList = _id;
    }

    /// <summary>
    /// set part cuối trong level cuối
    /// </summary>
    public void SetFinal(bool _isFinal)
    {
        isFinal = _isFinal;
    }

    /// <summary>
    /// set part đã hoàn thành
    /// </summary>
    public void SetComplete(bool _isComplete)
    {
        isComplete = _isComplete;
    }

    /// <summary>
    /// set part đang hiển chọn
    /// </summary>
    public void SetCurrentActive(bool _isActive)
    {
        isCurrentActive = _isActive;
    }

    public void ShowPartFirst()
    {
        ShowLock(false);
        SetCurrentActive(true);

    }

    /// <summary>
    /// đăng kí action trả về off game 
    /// </summary>
    public void RegisterAction(Action<int, string, bool, bool, bool, int> actionClick)
    {
        // Shared static slot: every tile that registers overwrites it, so the last registered
        // action serves all tiles.
        MathManager.actionOnClickPart = actionClick;
    }

    public void OnClickPart()
    {

        // Argument order must match the registered action's signature: id, name, final, current,
        // complete, index in list.
        MathManager.actionOnClickPart?.Invoke(idPart, namePart, isFinal, isCurrentActive, isComplete, idPartInList);
    }

    private void OnDestroy()
    {
        // Clears the sprite reference so the loaded image is not kept alive by a destroyed tile.
        this.Background.sprite = null;
        this.Background = null;
    }
}
