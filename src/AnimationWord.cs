/*
 * Animates a set of UI pieces found by child position. Awake starts an endless yoyo pulse on the
 * first child of every entry under child 1. The pulse scales to 1.4 and turns to 30° around z over
 * 0.6s. Awake also collects every grandchild under child 2 into objMuiTen. Start then runs one
 * looping coroutine per collected object, paired with the toLocalPos entry at the same index.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnimationWord : MonoBehaviour
{
    /// <summary>
    /// Indexed in step with objMuiTen, so it needs at least as many entries as there are
    /// grandchildren under child 2.
    /// </summary>
    public List<Vector3> toLocalPos;
    List<GameObject> objMuiTen = new List<GameObject>();
    private void Awake()
    {
        for (int i = 0; i < transform.GetChild(1).childCount; i++)
        {
            transform.GetChild(1).GetChild(i).GetChild(0).DOScale(new Vector3(1.4f, 1.4f, 1.4f), 0.6f).SetLoops(-1, LoopType.Yoyo);
            transform.GetChild(1).GetChild(i).GetChild(0).DOLocalRotate(new Vector3(0, 0, 30), 0.6f).SetLoops(-1, LoopType.Yoyo);
        }
        for (int i = 0; i < transform.GetChild(2).childCount; i++)
        {
            foreach (Transform item in transform.GetChild(2).GetChild(i))
            {
                objMuiTen.Add(item.gameObject);
            }
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < objMuiTen.Count; i++)
        {
            StartCoroutine(AnimationMuiTen(objMuiTen[i], toLocalPos[i]));
        }
    }

    IEnumerator AnimationMuiTen(GameObject muiTen, Vector3 toLocalPos)
    {
        Vector3 posStart = muiTen.transform.localPosition;
        // One cycle lasts 1.5s: a linear 1s move, a 0.3s fade inside a 0.5s wait, then an instant
        // return to full alpha and the start position. Each step checks muiTen first so a
        // destroyed object is skipped without stopping the loop.
        while (true)
        {
            if (muiTen)
            {
                muiTen.transform.DOLocalMove(toLocalPos, 1).SetEase(Ease.Linear);
            }
            yield return new WaitForSeconds(1);
            if (muiTen)
            {
                muiTen.transform.GetComponent<Image>().DOFade(0, 0.3f);
            }
            yield return new WaitForSeconds(0.5f);
            if (muiTen)
            {
                muiTen.transform.GetComponent<Image>().DOFade(1, 0);
            }
            
            if (muiTen)
            {
                muiTen.transform.localPosition = posStart;
            }
        }
    }
}
