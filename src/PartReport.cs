/*
 * Part-report button. A click resets the star count, sets click flags in DataManager and requests
 * the teacher comment. The callback opens the lesson report and counts stars.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

public class PartReport : MonoBehaviour
{
    public Text textNumber;
    public GameObject btnVisible, Star;
    public GameObject imgComplete;
    public GameObject PanelPopUpPanelThongBao;

    public void OnclickPartReport()
    {
        DataManager.Instance.jalnenixKeyInt.numberStarPartReport = 0;

        DataManager.Instance.jalnenixKeyBool.isClickPartReport = true;

        // After this branch, isClickReportFirst is always the inverse of isLessonComplete.
        if (!DataManager.Instance.jalnenixKeyBool.isLessonComplete)
        {
            DataManager.Instance.jalnenixKeyBool.isClickReportFirst = true;
        }
        else
        {
            DataManager.Instance.jalnenixKeyBool.isClickReportFirst = false;
        }

        StartCoroutine(APIRequest.instance.ApiTeacherCommentReport(CallbackTeacherComment));
    }

    void CallbackTeacherComment(bool callback)
    {
        
        //Open Part report screen.
        HomeManager.instance.OnClickLessonReport();

        // Adds the number of active children under Star's second child to the count zeroed in
        // OnclickPartReport. For example, three active stars give 3.
        for (int i = 0; i < Star.transform.GetChild(1).childCount;i++)
        {
            if (Star.transform.GetChild(1).GetChild(i).gameObject.activeSelf==true)
            {
                DataManager.Instance.jalnenixKeyInt.numberStarPartReport++;
            }
        
        }
    }

    public void OnClickBtnPartVisible()
    {
        // Spawns the notice popup under HomeManager, stops the current effect and plays the lock
        // sound.
        GameObject PanelThongBao =
            Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.transform);
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KHOA_BAI_HOC);
    }
}
