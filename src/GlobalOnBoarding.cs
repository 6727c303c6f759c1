using UnityEngine;
using UnityEngine.UI.Extensions;

public class GlobalOnBoarding : MonoBehaviour
{
    public HorizontalScrollSnap HScr;
    public GameObject panelIAP;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Logs the page state, then decides on the panel, then advances; the order matters for the
    /// last-page check.
    /// </summary>
    public void TiepTheo()
    {
        Debug.Log(HScr.CurrentPage + "   " + HScr._screens);
        HideOrShowBtn();
        HScr.NextScreen();
    }

    private void HideOrShowBtn()
    {

        // The check runs before NextScreen advances the page, so the panel opens when moving off
        // the last screen, not on reaching it.
        if (HScr.CurrentPage == HScr._screens - 1)
        {
            this.panelIAP.SetActive(true);
        }
    }
}
