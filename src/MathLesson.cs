/*
 * Drives one lesson tile in a lesson list: setters store the lesson, unit, list index, title and
 * flags, while ShowLock, ShowStar, ShowName and ShowAvatar update the tile's child objects.
 * Clicking the tile passes the stored values to the shared static MathManager.actionOnClickLesson.
 * SetComplete must run before ShowStar, because stars are drawn only for a completed lesson.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class MathLesson : MonoBehaviour
{
    #region Property
    [SerializeField] private GameObject Lock;
    [SerializeField] private GameObject BgLock;
    [SerializeField] private GameObject BgStar;
    [SerializeField] private List<GameObject> StarsEnable;
    [SerializeField] private Text txtNameLesson;
    [SerializeField] private Image avatar;

    public bool isComplete;
    public int idLesson;
    public int idUnit;
    public int idInList; // IS USED FOR DELAY SHOWING AVATAR - This is an index in lesson list
    public string titleLesson;
    public bool isCurrentActive;
    public bool isFinal = false;
    #endregion

    #region Action
    public void SetLessonId(int _id, int _idInList)
    {
        idLesson = _id;
        idInList = _idInList;
    }

    public void SetUnitId(int _unitId)
    {
        idUnit = _unitId;
    }

    public void SetFinal(bool _isFinal)
    {
        isFinal = _isFinal;
    }

    public void ShowLock(bool _isLock)
    {
        if (_isLock)
        {
            BgLock.SetActive(true);
            Lock.SetActive(true);
        }
        else
        {
            BgLock.SetActive(false);
            Lock.SetActive(false);
        }
    }

    /// <summary>
    /// Turns on the first _numStar stars, e.g. 3 enables indexes 0 to 2. It does nothing unless
    /// SetComplete(true) ran first, and a _numStar above StarsEnable.Count makes the index throw.
    /// </summary>
    public void ShowStar(int _numStar)
    {
        if(!isComplete)
            return;
        for (int i = 0; i < _numStar; i++)
        {
            StarsEnable[i].SetActive(true);
        }
    }

    public void ShowName(string _name)
    {
        titleLesson = _name;
        txtNameLesson.text = _name;
    }

    // THIS FUNCTION WILL SHOW AVATAR OF EACH LESSON WITH DELAY TIME BASED ON INDEX OF LESSON
    public void ShowAvatar(string _url)
    {
        StartCoroutine(DelayShowAvatar(idInList, _url));
    }

    /// <summary>
    /// With the per-lesson wait, the tile at index 4 starts loading its image after 0.6 s, while
    /// index 0 loads at once.
    /// </summary>
    IEnumerator DelayShowAvatar(int index, string _url)
    {
        yield return new WaitForSeconds(index * 0.15f); //0.15s per Lesson

        Define.LoadImage(_url, avatar.gameObject);
    }

    public void SetCurrentActive(bool _isActive)
    {
        isCurrentActive = _isActive;
    }

    public void SetComplete(bool _isComplete)
    {
        isComplete = _isComplete;
    }

    public bool GetCurrentActive()
    {
        return isCurrentActive;
    }

    public void OnClickLesson()
    {
        MathManager.actionOnClickLesson?.Invoke(idLesson, titleLesson, idUnit, isCurrentActive, isComplete, idInList);
    }

    /// <summary>
    /// Replaces, rather than adds to, the single static handler shared by every tile, so the last
    /// tile to register decides what every click does.
    /// </summary>
    public void RegisterAction(Action<int, string, int, bool, bool, int> actionClick)
    {
        MathManager.actionOnClickLesson = actionClick;
    }
    #endregion

    #region Public Function
    /// <summary>
    /// Sets up an unlocked tile. A finished lesson is marked complete and not current; an
    /// unfinished one becomes the current active lesson, and its ShowStar(0) draws nothing.
    /// </summary>
    public void SetLessonFirst(bool _isComplete)
    {
        if (_isComplete)
        {
            ShowLock(false);
            SetCurrentActive(false);
            SetComplete(true);
        }
        else
        {
            ShowLock(false);
            ShowStar(0);
            SetCurrentActive(true);
        }
    }

    /// <summary>
    /// Moves the given star animation under this tile at a fixed scale and offset below the centre,
    /// then hides the static star background in its place.
    /// </summary>
    public void ShowAnimStar(GameObject animStar)
    {
        animStar.transform.SetParent(transform);
        animStar.transform.localScale = new Vector3(100, 100, 100);
        animStar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -145);
        animStar.SetActive(true);
        BgStar.SetActive(false);
    }
    #endregion
}
