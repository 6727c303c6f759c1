/*
 * Waits 1.5 seconds, then reveals the onboarding carousel with its buttons and dots and hides the
 * first step. From then on it advances one page every three seconds, except while the user holds
 * the pointer down.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class OnBoardingNew : MonoBehaviour
{
    public UnityEngine.UI.Extensions.HorizontalScrollSnap HScr;
    public GameObject btnHocThuMienPhi;
    public GameObject btnLogin;
    public GameObject dot;
    public TMPro.TMP_Text labelBtnLogin;
    public GameObject step1;
    void Start()
    {
        StartCoroutine(StartNewOnboarding());
    }

    IEnumerator StartNewOnboarding()
    {
        yield return new WaitForSeconds(1.5f);
        HScr.gameObject.SetActive(true);
        btnHocThuMienPhi.SetActive(true);
        btnLogin.SetActive(true);
        dot.SetActive(true);
        step1.SetActive(false);
        RestartChangePage();
    }

    void NextPage()
    {
        if (!HScr._pointerDown)
        {
            HScr.NextScreen();
        }
    }

    public void RestartChangePage()
    {
        // Cancelling first keeps a single repeating timer, so calling this again resets the
        // three-second delay instead of stacking advances.
        CancelInvoke("NextPage");
        InvokeRepeating("NextPage", 3.0f, 3.0f);
    }

    /// <summary>
    /// Page index 2 is the third page. The DOTween animations under content child 2 restart each
    /// time that page becomes current.
    /// </summary>
    public void StartAnimInPage2()
    {
        if (HScr.CurrentPage == 2)
        {
            Debug.Log("DORestart");
            DOTweenAnimation[] anims = HScr._scroll_rect.content.GetChild(2).GetComponentsInChildren<DOTweenAnimation>();
            if (anims != null)
            {
                foreach (var iter in anims)
                {
                    iter.DORestart();
                }
            }
        }
    }
}
