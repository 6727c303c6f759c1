/*
 * Stores the tapped item's title as the selected lesson level name in DataManager, then loads the
 * home scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemLevel : MonoBehaviour
{
    public TMP_Text textTitle;
    public TMP_Text textContent;

    public void OnClickItemLevel()
    {
        DataManager.Instance.jalnenixKeyString.nameLessonLevelSelected = textTitle.text;
        Define.loadScene(Define.SCENE_HOME);
    }
}
