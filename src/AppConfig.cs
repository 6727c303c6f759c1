/*
 * Holds build-wide settings on one persistent object: the first instance survives scene loads and
 * later copies destroy themselves, then Start applies the log switch and writes the server, log
 * and next-game states onto debug labels.
 */
using UnityEngine;
using TMPro;

public class AppConfig : MonoBehaviour
{
    private static AppConfig Instance;

    [Header("Server Config")]
    public EServerDefine mServer;
    
    [Header("Log Config")]
    public ElogConfig mLogConfig;
    
    [Header("Build For Win7")]
    public bool mIsWin7Build;
    
    [Header("Debug Infromation")]
    public GameObject mDebugObj;
    public TextMeshProUGUI mServerTxt;
    public TextMeshProUGUI mLogTxt;
    public TextMeshProUGUI mNextGameTxt;
    
    [Header("Loger Object")]
    public GameObject mLogger;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
	        // These frame settings are applied once, only by the instance that becomes the
	        // singleton.
	        QualitySettings.vSyncCount = 2;
	        Application.targetFrameRate = 100;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public static AppConfig GetInstance()
    {
        return Instance;
    }
    
    public void Start()
    {
	    // Unity's logger and the optional logger object are switched together; mLogger may be
	    // unassigned, but the three labels and mDebugObj are used without a null check.
	    if (mLogConfig == ElogConfig.LOG_ON)
	    {
		    Debug.unityLogger.logEnabled = true;
		    if (mLogger != null)
		    {
			    mLogger.SetActive(true);
		    }
	    }
	    else
	    {
		    Debug.unityLogger.logEnabled = false;
		    if (mLogger != null)
		    {
			    mLogger.SetActive(false);
		    }
	    }

	    if (mLogConfig == ElogConfig.LOG_ON)
	    {
		    // Appends to whatever text the label already holds, so the inspector text acts as a
		    // prefix.
		    mLogTxt.text += " ON";
	    }
	    else
	    {
		    mLogTxt.text += " OFF";
	    }

	    if (mAllowNextGame)
	    {
		    mNextGameTxt.text += " ON";
	    }
	    else
	    {
		    mNextGameTxt.text += " OFF";
	    }

	    // Any server other than E_SERVER_LAP is shown as production and hides the debug panel.
	    if (mServer == EServerDefine.E_SERVER_LAP)
	    {
		    mServerTxt.text += " LAP";
		    mDebugObj.SetActive(true);
	    }
	    else
	    {
		    mServerTxt.text += " PRO";
		    mDebugObj.SetActive(false);
	    }
    }

    [Header("Cheat Next Game")]
    public bool mAllowNextGame = true;

	/// <summary>
	/// Starts at -1 and is not changed anywhere in this class.
	/// </summary>
	public int indexSessionSelected = -1;
}
