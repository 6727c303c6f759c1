/*
 * Shows a category-completion panel whose icon is picked from iconNumSprite. OnLearn sends the
 * player to the home scene at the first unfinished level: it finds that level, stores it in
 * PlayerPrefs and DataManager, quits the market game objects if they exist, loads the home scene
 * and destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelEarnPlayCategory : MonoBehaviour
{
    [SerializeField]
    private Image iconNum;

    [SerializeField]
    List<Sprite> iconNumSprite;

    public void OnClose()
    {
        Destroy(gameObject);
    }

    void Start()
    {
        InitData();
    }

    private void InitData()
    {
        // categoryGameCompleteLesson is 1-based: a value of 1 picks element 0. The value must
        // therefore be between 1 and iconNumSprite.Count.
        iconNum.sprite = iconNumSprite[DataManager.Instance.jalnenixCategoryConfig.categoryGameCompleteLesson - 1];
        iconNum.SetNativeSize();
    }

    public void OnLearn()
    {
        // The level id stays 24 when there is no profile data or every level is finished.
        // Otherwise it is the parsed key of the first unfinished entry, in levelInfos enumeration
        // order.
        int idLevel = 24;
        if (APIRequest.instance.profileUser.data != null)
        {
            foreach (var lv in APIRequest.instance.profileUser.data.levelInfos)
            {
                if (!lv.Value.isFinishedLevel)
                {
                    idLevel = int.Parse(lv.Key);
                    Debug.Log("Level fined: " + idLevel);
                    break;
                }
            }
        }

        PlayerPrefs.SetInt("LevelId", idLevel);
        DataManager.Instance.jalnenixKeyInt.idLevel = idLevel;
        DataManager.Instance.jalnenixKeyInt.level = Define.getLevelByLevelId(idLevel);
        int id = 1;
        if (idLevel != -1)
        {
            // Translates idLevel into the matching entry's levelId for the TextLevel preference.
            // With no match, id stays 1. The loop does not break, so if several entries match, the
            // last one wins.
            foreach (var _lv in APIRequest.instance.dataHome.data)
            {
                if (_lv.id == idLevel)
                {
                    id = _lv.levelId;
                }
            }
        }
        GameObject.FindObjectOfType<MarketGamesLoader>()?.ActiveLoadingQuit();
        LocalStickerProfile.Instance.mIsEnterLastLession = true;
        DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
        DataManager.Instance.jalnenixKeyBool.isLearnFromCategory = true;
        PlayerPrefs.SetString("TextLevel", id.ToString());
        GameObject.FindObjectOfType<SupermarketLobyGame>()?.ForceQuitToLearn();
        Define.loadScene(Define.SCENE_HOME);
        OnClose();
    }
}
