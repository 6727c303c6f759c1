/*
 * Star rating panel. A choice lights the stars up to that index, waits 0.2 seconds, logs the
 * rating, then either shows step2 for a rating above 2 or opens the sticker panel and closes. Each
 * path that destroys the panel first calls ShowPanelAddSticker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;

public class PanelRateApp : MonoBehaviour
{
    public GameObject[] listStarEnable;
    public GameObject step1, step2;
    public void OnClickChooseStart(int star)
    {
        StartCoroutine(DelayTime(star));
    }

    IEnumerator DelayTime(int star)
    {
        // The loop is inclusive, so star is a zero-based index: star 2 lights entries 0, 1 and 2,
        // and star must be below listStarEnable.Length.
        for (int i = 0; i <= star; i++)
        {
            listStarEnable[i].SetActive(true);
        }
        yield return new WaitForSeconds(0.2f);
        UsingFirebaseAnalytic.instance.RateAppStar(star.ToString());
        if (star > 2)
        {
            step1.SetActive(false);
            step2.SetActive(true);
        }
        else
        {
            HomeManager.instance.ShowPanelAddSticker();
            Destroy(gameObject);
        }
    }

    public void OnClickQuit()
    {
        HomeManager.instance.ShowPanelAddSticker();
        Destroy(this.gameObject);
    }

    public void OnClickDanhGiaUngDung()
    {
        Define.RateApp();
        HomeManager.instance.ShowPanelAddSticker();
        Destroy(this.gameObject);
    }
}
