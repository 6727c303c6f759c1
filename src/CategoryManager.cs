/*
 * Drives the category scene. It opens a tab (1 video, 2 story, 3 game) stored in the static
 * CategoryTabRecentPlay.categoryType, records it in DataManager and has listDefault lay out the
 * matching APIRequest category. It also shows the free-play count "left/max" and spawns popups
 * about free plays under Canvas2. Detail requests go through APIRequest, and their results are
 * passed to detailList. Setting _IsUpdateStatusInPanel true refreshes the list that panelState
 * names. Back and market actions reset state and change scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CategoryManager : MonoBehaviour
{
    private bool isOnStartScene = true;
    public enum categoryPanelState
    {
        /// <summary>
        /// Values start at 1, so the states run from 1 to 7.
        /// </summary>
        showPanelMainVideo=1,showPanelMainStory, showPanelMainGame,
        showPanelListVideo, showPanelListStory, showPanelListGames, showPanelListUnitGames
    }

    /// <summary>
    /// Selects which list CheckPanelStateAfterEndAction refreshes.
    /// </summary>
    public categoryPanelState panelState = categoryPanelState.showPanelMainVideo;

    public GameObject panelBackToHome;
    public PanelCategoryListController listDefault;
    public PanelCategoryDetailListController detailList;

    /// <summary>
    /// -1 until Initialize copies the clamped tab number.
    /// </summary>
    private int presentTypeValue = -1;
    
    [SerializeField] private TextMeshProUGUI txtNumPlayFree;
    [SerializeField] private GameObject PanelOutOfPlayCategory;
    [SerializeField] private GameObject PanelEarnPlayCategory;
    [SerializeField] private GameObject PanelEarnEnoughCategory;
    
    [SerializeField] private GameObject Loadding;

    [SerializeField] private GameObject PanelTotalPlayFree;
    [SerializeField] private GameObject Canvas2;

    private bool _isUpdateStatusInPanel;
    /// <summary>
    /// Acts as a trigger: setting true stores false again and runs a refresh, so the getter reads
    /// false afterwards. Setting false only stores false.
    /// </summary>
    public bool _IsUpdateStatusInPanel
    {
        get { return _isUpdateStatusInPanel; }
        set {

            _isUpdateStatusInPanel = value;
            if (_isUpdateStatusInPanel)
            {
                _isUpdateStatusInPanel = false;

                CheckPanelStateAfterEndAction();

            }
        }
    }

    void Start()
    {
        // A positive type means a tab is remembered and opens at once; -1 (the market path sets
        // this) opens no tab.
        if (CategoryTabRecentPlay.categoryType > 0)
        {
            Initialize();
        }
        DataManager.Instance.jalnenixCategoryConfig.isCategoryAlive = true;
    }

    private void Initialize()
    {
        // Clamps large values, so 5 becomes 3 and opens the game tab.
        CategoryTabRecentPlay.categoryType = CategoryTabRecentPlay.categoryType > 3 ? 3 : CategoryTabRecentPlay.categoryType;
        presentTypeValue = CategoryTabRecentPlay.categoryType;
        OnClickBtnCtgType(presentTypeValue);
        // WaitForSeconds uses scaled time, so the loader hides after one second only while time
        // runs.
        StartCoroutine(DelayDisableLoadding());
    }

    IEnumerator DelayDisableLoadding()
    {
        yield return new WaitForSeconds(1f);
        Loadding.SetActive(false);
    }

    private void InitScreenListCategoryByType(int type)
    {
        if (APIRequest.instance.dataCategories != null && APIRequest.instance.dataCategories.data != null && APIRequest.instance.dataCategories.data.Count > 0)
        {
            // FindIndex searches the whole list for the requested type, whatever c is. The first c
            // with a non-empty group sets up that type's panel and stops the loop. If the type is
            // absent, every pass finds -1 and nothing is set up.
            foreach (var c in APIRequest.instance.dataCategories.data)
            {
                if (c.items.Count>0)
				{
                    if (c.items.Exists(x => x.items.Count > 0))
                    {
                        var index = APIRequest.instance.dataCategories.data.FindIndex(a=>a.categoryType==type);
                        if(index>=0)
                        {
                            listDefault.SetUpPanelByType(type,index);
                            break;
                        }
                    }

				}
            }
        }
      
    }

    public void OnClickBack()
    {
        // Clears the game-return flag, data and channel before loading home.
        DataManager.Instance.jalnenixKeyBool.isFromSceneGame = false;
        DataManager.Instance.ResetData();
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
        Define.loadScene(Define.SCENE_HOME);
    }

    public void OnClickMarketGames()
    {
        // -1 keeps Start from reopening a tab when this scene loads again.
        CategoryTabRecentPlay.categoryType = -1;
        SceneManager.LoadSceneAsync("SupperMarketGame");
    }

    public void SetActiveNumPlay(bool _isActive)
    {
        PanelTotalPlayFree.SetActive(false);
    }

    public void OnClickBtnCtgType(int btnType)
    {
        // Stored statically, so Start reopens this tab when the scene returns.
        CategoryTabRecentPlay.categoryType = btnType;
        PanelTotalPlayFree.SetActive(false);
        InitScreenListCategoryByType(btnType);
        // Any number other than 1 to 3 leaves typeTabCategory unchanged.
        switch (btnType)
        {
            case 1:
                DataManager.Instance.jalnenixState.typeTabCategory = TYPE_TAB_CATEGORY.VIDEO;
                break;
            case 2:
                DataManager.Instance.jalnenixState.typeTabCategory = TYPE_TAB_CATEGORY.STORY;
                break;
            case 3:
                DataManager.Instance.jalnenixState.typeTabCategory = TYPE_TAB_CATEGORY.GAME;
                break;
        }
        UpdateNumPlayFree();
    }

    public void ShowPanelOutOfFreeCategory()
    {
        // Each call creates a new popup under Canvas2 with unit scale and no rotation; this class
        // never destroys it.
        GameObject twoButtonOpenStore = Instantiate(PanelOutOfPlayCategory, Canvas2.transform);
        twoButtonOpenStore.transform.localScale = Vector3.one;
        twoButtonOpenStore.transform.localRotation = Quaternion.identity;
    }

    public void ShowPanelEarnPlayCategory()
    {
        GameObject twoButtonOpenStore = Instantiate(PanelEarnPlayCategory, Canvas2.transform);
        twoButtonOpenStore.transform.localScale = Vector3.one;
        twoButtonOpenStore.transform.localRotation = Quaternion.identity;
    }

    public void ShowPanelEarnEnoughCategory()
    {
        GameObject twoButtonOpenStore = Instantiate(PanelEarnEnoughCategory, Canvas2.transform);
        twoButtonOpenStore.transform.localScale = Vector3.one;
        twoButtonOpenStore.transform.localRotation = Quaternion.identity;
    }

    public void OnClickNumPlay()
    {
        // With plays left, the earn popup depends on the learned-today key; with 0 or fewer plays,
        // the out-of-plays popup shows.
        if (DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay > 0)
		{
            // A missing key reads as "", which is not NO, so the earn-enough popup shows.
            if(PlayerPrefs.GetString(DataInfo.KEY_HAS_LEARNED_A_DAY).Equals(DataInfo.NO))
                ShowPanelEarnPlayCategory();
            else
                ShowPanelEarnEnoughCategory();
        }
        else
        {
            ShowPanelOutOfFreeCategory();
        }
    }


    public void UpdateNumPlayFree()
    {
        // Displayed as remaining over daily maximum, such as "2/5".
        txtNumPlayFree.text = DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay + "/" + DataManager.Instance.jalnenixCategoryConfig.getMaxGamePerDay();
    }

    void ShowPanelLoadDataFailed()
    {
        // Runs once per instance: later calls find the flag cleared and do nothing.
        if(isOnStartScene)
        {
            isOnStartScene = false;
            panelBackToHome.SetActive(true);
            listDefault.gameObject.SetActive(false);
        }
    }

    public void StartCallAPIDetail(int categoryid, int categoryType, string categoryGame)
    {
        // Sends the first user's id, the current level id and the category values; the result
        // arrives in CallbackGetListDetailMainCategory.
        StartCoroutine(APIRequest.instance.ApiGetListCategoryByType(APIRequest.instance.userInfo.users[0].id.ToString(),
            DataManager.Instance.getIdLevel().ToString(), categoryid.ToString(), categoryType, categoryGame,
            CallbackGetListDetailMainCategory));
    }

    private void CallbackGetListDetailMainCategory(bool param1, int param2, string param3)
    {
        // Passes the callback's number and string to detailList, starting at page 1.
        detailList.InitItem(param2,param3,1);
    }

    public void CheckPanelStateAfterEndAction()
    {
        // Main video and story refresh listDefault; list video, list story, main game, list games
        // and list unit games refresh detailList.
        switch (panelState)
        {
            case categoryPanelState.showPanelMainVideo:
                listDefault.ChangeItemsStatusByType();
                break;
            case categoryPanelState.showPanelMainStory:
                listDefault.ChangeItemsStatusByType();
                break;
            case categoryPanelState.showPanelListVideo:
                detailList.ChangeItemsStatusByType();
                break;
            case categoryPanelState.showPanelListStory:
            case categoryPanelState.showPanelMainGame:
            case categoryPanelState.showPanelListGames:
            case categoryPanelState.showPanelListUnitGames:
                detailList.ChangeItemsStatusByType();
                break;
            default:break;
        }
    }
}
