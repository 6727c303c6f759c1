/*
 * Shows a popup with the category games played so far against the daily maximum, plus a
 * not-learned or learned view and a matching voice clip chosen from a PlayerPrefs flag. OnLearn
 * takes the first unfinished level in the user profile and stores it in PlayerPrefs along with its
 * mapped level id. It then sets the flags the home scene reads, loads that scene and destroys the
 * popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using StaticConfig;


public class PanelOutOfNumCategory : MonoBehaviour
{

    [SerializeField] private TextMeshProUGUI txtNumPlay;
    [SerializeField] private GameObject NotLearn;
    [SerializeField] private GameObject Learned;

    [SerializeField] private AudioSource source;
    [SerializeField] private AudioClip clipNotLearn;
    [SerializeField] private AudioClip clipLearn;

    void OnEnable()
    {
        txtNumPlay.text = DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay + "/" + DataManager.Instance.jalnenixCategoryConfig.getMaxGamePerDay();

        // A missing key defaults to NO, so the not-learned view shows until the flag holds some
        // other value.
        if(PlayerPrefs.GetString(DataInfo.KEY_HAS_LEARNED_A_DAY, DataInfo.NO).Equals(DataInfo.NO))
        {
            NotLearn.SetActive(true);
            Learned.SetActive(false);
            if (source != null && clipNotLearn != null)
            {
                source.clip = clipNotLearn;
                // PlayOneShot plays the clip directly; also assigning source.clip leaves it set
                // for any later Play call.
                source.PlayOneShot(clipNotLearn);
            }
        }
        else
        {
            NotLearn.SetActive(false);
            Learned.SetActive(true);
            if (source != null && clipLearn != null)
            {
                source.clip = clipLearn;
                source.PlayOneShot(clipLearn);
            }
        }
    }
    public void OnClose()
    {
        Destroy(this.gameObject);
    }

    public void OnLearn()
    {
        // 24 stays in place when there is no profile data or no level is unfinished.
        int l = 24; 

        if(APIRequest.instance.profileUser.data != null)
        {
            // Picks the first unfinished entry in the dictionary's enumeration order; each key
            // must parse as an integer, or int.Parse throws.
            foreach (KeyValuePair<string,LevelInfo> info in APIRequest.instance.profileUser.data.levelInfos)
            {
                if(info.Value.isFinishedLevel == false)
                {
                    l = int.Parse(info.Key);
                    break;
                }
            }
        }
        PlayerPrefs.SetInt("LevelId", l);

        int levelId = 1;
        if (l != -1)
            foreach (var lv in APIRequest.instance.dataHome.data)
            {
                if (lv.id == l)
                {
                    levelId = lv.levelId;
                }
            }
        DataManager.Instance.jalnenixKeyBool.isLearnFromCategory = true;
        LocalStickerProfile.Instance.mIsEnterLastLession = true;
        DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
        PlayerPrefs.SetString("TextLevel", levelId.ToString());
        // The flags and PlayerPrefs values are written before the home scene loads, so they are in
        // place when it starts.
        Define.loadScene(Define.SCENE_HOME);

        OnClose();
    }
}
