using UnityEngine;

public class UpdateCtrl : MonoBehaviour
{
    public GameObject PanelUpdatePopup;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }



    /// <summary>
    /// Only hides the popup. Nothing records the choice, so it can show again.
    /// </summary>
    public void OnClickButtonNotNow()
    {
        UnityEngine.Debug.Log("click not now");
        PanelUpdatePopup.SetActive(false);
    }

    /// <summary>
    /// Hides the popup before handing off to the store page, so it is already closed when the user
    /// returns.
    /// </summary>
    public void OnClickButtonDownload()
    {
        UnityEngine.Debug.Log("click download");
        PanelUpdatePopup.SetActive(false);

        Application.OpenURL("https://play.google.com/store/apps/details?id=com.sollabex.jalnenix");
    }



}
