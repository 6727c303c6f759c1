/*
 * Handles a tap on a level entry: it flags whether the chosen level differs from the current one,
 * saves the level to PlayerPrefs and DataManager, then reloads the home scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using TMPro;
using System;

public class Home_Level : MonoBehaviour
{

    public int id;
    public Text txtNameLevel;
    public int levelId;
    public TMP_Text numberVoca;
    public TMP_Text numberSten;
    public TMP_Text numberVocaInDetail;
    public TMP_Text numberStenInDetail;

    public void OnClickButtonLevel()
    {
        // Both ids are compared as strings. The flag is only ever set to true here, never cleared.
        if (!id.ToString().Equals(DataManager.Instance.getIdLevel().ToString()))
        {
            DataManager.Instance.jalnenixKeyBool.isSelectLevelDifferent = true;
            Debug.Log("select differbent level");
        }
        PlayerPrefs.SetInt("LevelId", id);
        PlayerPrefs.SetInt("level", levelId);
        DataManager.Instance.jalnenixKeyInt.level = levelId;
        DataManager.Instance.jalnenixKeyInt.idLevel = id;
        PlayerPrefs.SetString("TextLevel", levelId.ToString());
        Define.loadScene(Define.SCENE_HOME);
    }
}
