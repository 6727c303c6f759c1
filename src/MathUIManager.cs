/*
 * Controls the math scene's UI in response to EventDispatcher events. Each event it registers maps
 * to one method, which either opens a popup, shows or destroys a loading overlay, plays the snow
 * intro, or switches which of the four panels is active. All popups except the level lock check
 * and set DataManager's isShowPopupMath, so only one of them can be open at a time. Update shows
 * the scroll-to-current button while the lesson panel is open, based on how far the content has
 * moved from the vStart vector passed in through MathManager.actionMoveContent.
 */
using MATH_JALNENIX;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
public class MathUIManager : MonoBehaviour
{
    /// <summary>
    /// The OpenPanel methods set this field, and Update does its work only while it is LESSON.
    /// </summary>
    public STATE_PANEL statePanel = STATE_PANEL.NONE;
    public GameObject LoaddingSnow;
    public GameObject LoaddingMath,loadding2;
    [SerializeField] private GameObject snowIntroLeft,snowIntroTargetLeft,snowIntroRight, snowIntroTargetRight;

    [SerializeField] private GameObject PanelPopUpLock;
    [SerializeField] private GameObject PanelLevelLock;

    public GameObject PanelLesson, PanelLevel, PanelReport, PanelPart;
    [SerializeField] private GameObject scrollToLevelCurrent,scrollToBottom,scrollToTop;
    [SerializeField] private RectTransform content;
    /// <summary>
    /// DoActionContent sets vStart through MathManager.actionMoveContent. While vStart is
    /// Vector2.zero, Update does nothing.
    /// </summary>
    public Vector2 vStart, vCurrent;
    
    void Start()
    {
        // The listeners for SHOW_LOADDING_MATH, SHOW_LOADING_SNOW and SHOW_SCROLL_LEVEL_CURRENT
        // cast param to bool, so anyone posting those events must pass a bool.
        this.RegisterListener(EventID.LIMIT_LESSON_COMPLETE_PREVIOUS, (param)=>
        {
            ShowPanelLockLesson();
        });

        this.RegisterListener(EventID.LIMIT_LESSON_NOT_ENOUGH_PRODUCT, (param) =>
        {
            ShowPanelLockLessonLimitProduct();
        });

        this.RegisterListener(EventID.LIMIT_PART_COMPLETE_PREVIOUS, (param) =>
        {
            ShowPanelLockGame();
        });

        this.RegisterListener(EventID.LIMIT_LESSON_PER_WEEK, (param) =>
        {
            ShowPanelLockLimitLessonPerWeek();
        });

        this.RegisterListener(EventID.LIMIT_PART_FREE_PER_DAY, (param) =>
        {
            ShowPanelLockPartUserFree();
        });

        this.RegisterListener(EventID.CONGRATULATION_COMPLETE_L1, (param) =>
        {
            ShowPanelCongratulationL1();
        });

        this.RegisterListener(EventID.NETWORK_ERROR, (param) =>
        {
            ShowPanelNetworkDisconnect();
        });

        this.RegisterListener(EventID.SHOW_LOADDING_MATH, (param) =>
        {
            ShowLoaddingMath((bool)param);
        });

        this.RegisterListener(EventID.SHOW_LOADING_SNOW, (param) =>
        {
            ShowLoaddingSnow((bool)param);
        });

        this.RegisterListener(EventID.LIMIT_LEVEL_COMING_SOON, (param) =>
        {
            ShowPanelLockLevel();
        });

        this.RegisterListener(EventID.SHOW_INTRO_SNOW, (param) =>
        {
            ShowIntroSnow();
        });

        this.RegisterListener(EventID.OPEN_PANEL_LESSON, (param) =>
        {
            OpenPanelLesson();
        });

        this.RegisterListener(EventID.OPEN_PANEL_GAME, (param) =>
        {
            OpenPanelGame();
        });

        this.RegisterListener(EventID.OPEN_PANEL_LEVEL, (param) =>
        {
            OpenPanelLevel();
        });

        this.RegisterListener(EventID.OPEN_PANEL_REPORT, (param) =>
        {
            OpenPanelReport();
        });
        this.RegisterListener(EventID.SHOW_SCROLL_LEVEL_CURRENT, (param) =>
        {
            ShowScrollToLevelCurrent((bool)param);
        });

        // Runs only after every listener has been registered. It tells whatever callback was
        // stored through RegisterActionInit that these events can now be posted. If no callback is
        // stored, nothing happens.
        MathManager.actionObServerRegister?.Invoke(true);

        // Publishes DoActionContent as MathManager.actionMoveContent, so that another component
        // can give the starting content position that Update measures from.
        RegisterCallBackContent(DoActionContent);

    }
    
    private void OnDestroy()
    {
        // The dispatcher outlives the scene: drop this manager's listeners so the next visit's are the ones called.
        if (EventDispatcher.Instance) EventDispatcher.Instance.ClearAllListener();
        LoaddingSnow = null; LoaddingMath = null;
        PanelPopUpLock = null; PanelLevelLock = null;
    }

    public void RegisterActionInit(System.Action<bool> actionInit)
    {
        MathManager.actionObServerRegister = actionInit;

    }

    public void RegisterCallBackContent(System.Action<Vector2> callBack)
    {
        MathManager.actionMoveContent = callBack;
    }

    private void ShowPanelLockLesson()
    {
        // Every popup method except ShowPanelLockLevel uses this guard. A request made while a
        // popup is open is dropped and not queued, and the flag is cleared only by MathPopup's
        // OnClose or OnAction.
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath)
        {
            return;
        }
        // The popup is parented under MathManager's popup canvas and not under this object.
        var popup = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        popup.GetComponent<MathPopup>().ShowLockLesson();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

     private void ShowPanelLockLessonLimitProduct()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath)
        {
            return;
        }
        var popup = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        popup.GetComponent<MathPopup>().ShowLockLessonNotEnoughProduct();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }
    private void ShowPanelLockGame()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath)
        {
            return;
        }
        var popup = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        popup.GetComponent<MathPopup>().ShowLockGame();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    private void ShowPanelLockLimitLessonPerWeek()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath)
        {
            return;
        }
        var popup = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        popup.GetComponent<MathPopup>().ShowLockLimitLessonPerWeek();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    private void ShowPanelLockPartUserFree()
    {
        Debug.Log("is show popup: "+ DataManager.Instance.jalnenixMathConfig.isShowPopupMath);
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath)
        {
            return;
        }
        var popup = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        popup.GetComponent<MathPopup>().ShowLockLimitPartFreeUser();
        Debug.Log("showww; "+popup.gameObject.name);
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }

    private void ShowPanelCongratulationL1()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath)
        {
            return;
        }
        var popup = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        popup.GetComponent<MathPopup>().ShowCongratulationL1();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }
    private void ShowPanelNetworkDisconnect()
    {
        if (DataManager.Instance.jalnenixMathConfig.isShowPopupMath)
        {
            return;
        }
        var popup = Instantiate(PanelPopUpLock, MathManager.instance.canvasPopup.transform);
        popup.GetComponent<MathPopup>().ShowNetworkError();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = true;
    }
    /// <summary>
    /// Passing false destroys the overlay instead of hiding it, so after that it cannot be shown
    /// again in this scene.
    /// </summary>
    private void ShowLoaddingMath(bool _isShow)
    {
        if (_isShow)
        {
            LoaddingMath.SetActive(true);
        }
        else
        {
            Destroy(LoaddingMath);
        }
    }

    private void ShowLoaddingSnow(bool _isShow)
    {
        Debug.Log("Loadding snowwwwww: "+(_isShow).ToString());
        if (_isShow)
        {
            LoaddingSnow.SetActive(true);
        }
        else
        {
            Destroy(LoaddingSnow);
        }
    }

    private void ShowPanelLockLevel()
    {
        // This popup uses the PanelLevelLock prefab and neither checks nor sets isShowPopupMath,
        // so it can open on top of another popup or next to it.
        var popup = Instantiate(PanelLevelLock, MathManager.instance.canvasPopup.transform);
        popup.GetComponent<MathPopup>().ShowLockLevel();
    }

    private void ShowIntroSnow()
    {
        // MoveLeftCompete and MoveRightCompete destroy these objects. After that intro has run, a
        // later call finds them null and returns.
        if (snowIntroLeft == null || snowIntroRight==null)
        {
            return;
        }
        // Each DOTween move goes to its target's world position over 1 second, and each object is
        // destroyed when it arrives.
        snowIntroLeft.transform.DOMove(snowIntroTargetLeft.transform.position, 1).OnComplete(MoveLeftCompete);
        snowIntroRight.transform.DOMove(snowIntroTargetRight.transform.position, 1).OnComplete(MoveRightCompete);
    }

    private void MoveLeftCompete()
    {
        Destroy(snowIntroLeft);
    }
    private void MoveRightCompete()
    {
        Destroy(snowIntroRight);
    }

    private void OpenPanelLesson()
    {
        // Only the panel being opened is checked for null. The other three are assumed to be
        // assigned.
        if (PanelLesson == null)
        {
            return;
        }
        statePanel = STATE_PANEL.LESSON;
      
        PanelLesson.SetActive(true);
        PanelLevel.SetActive(false);
        PanelReport.SetActive(false);
        PanelPart.SetActive(false);
    }

    private void OpenPanelGame()
    {
        if (PanelPart == null)
        {
            return;
        }
        statePanel = STATE_PANEL.PART;
        PanelLesson.SetActive(false);
        PanelLevel.SetActive(false);
        PanelReport.SetActive(false);
        PanelPart.SetActive(true);
        // Leaving the lesson panel hides the scroll-to-current button. Update shows it again only
        // when the lesson panel is open.
        ShowScrollToLevelCurrent(false);
    }

    private void OpenPanelLevel()
    {
        if (PanelLevel == null)
        {
            return;
        }
        statePanel = STATE_PANEL.LEVEL;
        
        PanelLesson.SetActive(false);
        PanelLevel.SetActive(true);
        PanelReport.SetActive(false);
        PanelPart.SetActive(false);
        ShowScrollToLevelCurrent(false);
    }

    private void OpenPanelReport()
    {
        if (PanelReport == null)
        {
            return;
        }
        statePanel = STATE_PANEL.REPORT;
        PanelLesson.SetActive(false);
        PanelLevel.SetActive(false);
        PanelReport.SetActive(true);
        PanelPart.SetActive(false);
        ShowScrollToLevelCurrent(false);
    }

    private void ShowScrollToLevelCurrent(bool _isShow)
    {
        scrollToLevelCurrent.SetActive(_isShow);
    }
    /// <summary>
    /// Passing true shows the scroll-to-bottom button and hides scroll-to-top. Passing false does
    /// the opposite.
    /// </summary>
    private void ShowBtnScrollWithState(bool _isToTop)
    {
        if (_isToTop)
        {
            scrollToBottom.SetActive(true);
            scrollToTop.SetActive(false);

        }
        else{
            scrollToBottom.SetActive(false);
            scrollToTop.SetActive(true);

        }
    }

    void DoActionContent(Vector2 _vector)
    {
        vStart = _vector;

    }

    private void Update()
    {
        if (vStart == Vector2.zero)
        {
            return;
        }
        

        // After the current level is complete, Update stops changing the button and leaves it as
        // it was.
        if (DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
        {
            return;
        }
        if(this.statePanel!=STATE_PANEL.LESSON)
        { 
            return;
        }
        
        // Measures how far the content's y has moved from vStart, and compares that with one
        // screen height. For example, with a Screen.height of 1920 and vStart.y = 100: at y = 2500
        // the offset is 2400, so the button shows in its scroll-to-top form. At y = -2000 the
        // offset is -2100, so the scroll-to-bottom form shows. Any offset within plus or minus
        // 1920 hides the button.
        float currentHeight = (content.anchoredPosition.y - vStart.y); 

        if(currentHeight > -Screen.height)
        {
            if (currentHeight > Screen.height)
            {
                ShowScrollToLevelCurrent(true);
                ShowBtnScrollWithState(false);
            }
            else
            {
                ShowScrollToLevelCurrent(false);
            }

        }
        else
        {
            ShowScrollToLevelCurrent(true);
            ShowBtnScrollWithState(true);

        }
    }
}
