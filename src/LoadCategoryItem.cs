/*
 * Opens a category game. platformId 9999 loads the market scene directly. Other ids ask APIRequest
 * for game info. On success with data and a URL, the id and URL are stored on APIRequest and the
 * CategoryDetail scene loads with background music paused. A failed request shows a network popup.
 */
using Lean.Localization;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class LoadCategoryItem : MonoBehaviour
{
    public GameObject PopUp;
    public CanvasScaler Canvas;
    public void LoadItem(int exerciseID, int platformId = -1)
    {
        Debug.Log(string.Format("[Category] Getting item with ID = {0}", exerciseID));
        if (platformId == 9999)
        {
            SceneManager.LoadSceneAsync("SupperMarketGame");
            return;
        }
        // Without an APIRequest instance, the click does nothing.
        if (APIRequest.instance != null)
        {
            StartCoroutine(APIRequest.instance.ApiGetGameInfo(exerciseID, CallbackApiGetGameInfo));
        }
    }

    void CallbackApiGetGameInfo(bool callback, int exerciseID, string url)
    {
        if (callback)
        {
            // A successful response with no data for the id or an empty URL is only logged, and no
            // scene loads.
            if(APIRequest.instance.dicData[exerciseID.ToString()] != null && !string.IsNullOrEmpty(url))
            {
                Debug.Log("[Category] URL is " + url);
                APIRequest.instance.CategoryExerciseID = exerciseID;
                APIRequest.instance.CategoryURL = url;
                LoadGame();
                return;
            }
            Debug.Log("[Category] Getting data failed.");
        }
        else
        {
            DoPopUp();
        }
    }

    void LoadGame()
    {
        // Synchronous load; the music pause call follows it.
        SceneManager.LoadScene("CategoryDetail");        
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
    }

    void DoPopUp()
    {
        var obj = Instantiate(PopUp, Canvas.transform);
        obj.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
        obj.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        // An empty or whitespace translation falls back to the English text.
        if(obj.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text.Trim().Equals(string.Empty))
        {
            obj.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = "Download failed.";
        }
    }
}
