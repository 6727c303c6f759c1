/*
 * Builds snap points for a vertical lesson list and tweens its content to a chosen one. setUp
 * sizes CustomScrollSnap's array to MathManager's lesson list and starts one delayed coroutine per
 * lesson to fill its entry. SnapToPoint stops any scrolling, moves the content's y to that entry,
 * and reports the final position through MathManager.actionMoveContent.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MathListScrollView : MonoBehaviour
{
    [SerializeField] GameObject content;
    [SerializeField] GameObject objScroll;
    [SerializeField] ScrollRect scrollRect;
    RectTransform rectContent;
    void Start()
    {

        rectContent = content.GetComponent<RectTransform>();
    }

    public void setUp()
    {
        Debug.Log("set up scroll view");
        CustomScrollSnap customScrollSnap = GetComponent<CustomScrollSnap>();
        customScrollSnap.snapPoints = new float[MathManager.instance.mathLessonRectTransform.Count];
        for (int i = 0; i < MathManager.instance.mathLessonRectTransform.Count; i++)
        {
            GameObject btn = MathManager.instance.mathLessonRectTransform[i].transform.gameObject;
            StartCoroutine(SetUpSnapPoint(btn, customScrollSnap, i, btn.transform.parent.GetComponent<RectTransform>()));
        }
    }
    /// <summary>
    /// Needs Start to have cached rectContent. An entry whose coroutine hasn't finished still holds
    /// 0.
    /// </summary>
    public void SnapToPoint(int _numPoint)
    {
        scrollRect.velocity = Vector2.zero;
        rectContent.DOAnchorPosY(GetComponent<CustomScrollSnap>().snapPoints[_numPoint], 0.75f)
            .OnComplete(MoveComplete);
    }
    private void MoveComplete()
    {
        MathManager.actionMoveContent?.Invoke(rectContent.anchoredPosition);
        Debug.Log("Move complete");
    }
    IEnumerator SetUpSnapPoint(GameObject scrollList, CustomScrollSnap snap, int i, RectTransform background)
    {
        // Each entry is computed 0.25 s after setUp, from the positions at that moment.
        yield return new WaitForSeconds(0.25f);
        if (i == 0)
        {
            snap.snapPoints[i] = 10425;
        }
        else
        {
            RectTransform rectScrollList = scrollList.GetComponent<RectTransform>();

            // The target is the negated sum of the lesson's y position and height plus the y
            // position and height of its parent.
            float positonY = -(rectScrollList.anchoredPosition.y + background.anchoredPosition.y +
                                rectScrollList.rect.height + background.rect.height);
            snap.snapPoints[i] = positonY;
        }
    }
}
