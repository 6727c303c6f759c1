/*
 * Opens an event page in an embedded web view, passing the profile token as a query parameter.
 * After OnClickTheLe the back button only hides the web-view panel. After OnClickRutLixi it
 * destroys the whole popup, and that handler also stores an EventTet flag in PlayerPrefs.
 */
using UnityEngine;

public class PanelPopUpEventTet : MonoBehaviour
{
    public GameObject PanelUniWebView;
    public UniWebView UniWeviewTet;
    public UnityEngine.UI.Button btnBack;
    public void OnClickTheLe()
    {
        PanelUniWebView.SetActive(true);

        UniWeviewTet.Load($"https://events.example/kbdx2021?b_token={DataManager.Instance.jalnenixKeyProfile.token}");
        btnBack.onClick.AddListener(() =>
        {
            OnClickDestroyObject(false);
        });
        UniWeviewTet.Show();
    }

    public void OnClickRutLixi()
    {
        PanelUniWebView.SetActive(true);

        UniWeviewTet.Load($"https://events.example/kbdx2021?b_token={DataManager.Instance.jalnenixKeyProfile.token}");

        UniWeviewTet.Show();

        btnBack.onClick.AddListener(() =>
        {
            OnClickDestroyObject(true);
        });


        PlayerPrefs.SetInt("EventTet", 1);
       
    }

    /// <summary>
    /// false hides only the web-view panel; true destroys this popup object.
    /// </summary>
    public void OnClickDestroyObject(bool isDestroy)
	{
        if(isDestroy == false)
		{
            PanelUniWebView.SetActive(false);
        }
		else
		{
            Destroy(this.gameObject);
        }
	}
}
