/*
 * Runs an offer screen that rotates through promo panels every three seconds. It lets the user
 * skip to the Home scene, recording the skip in analytics and hiding WaitingCycle once the scene
 * has loaded. The term and policy buttons delegate to Define.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalIAPPanel : MonoBehaviour
{
    public GameObject[] panelBar;

    public GameObject[] listToggle;

    private int index = 0;
    void Start()
    {
        StartCoroutine(DelayTime());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private IEnumerator DelayTime()
    {
        while (true)
        {
            yield return new WaitForSeconds(3.0f);
            
            // index cycles 0, 1, 2, 3, 0 and advances before the first update, so panel 1 is the
            // first shown, three seconds in. listToggle must be at least as long as panelBar, and
            // an index past the last panel leaves every panel hidden.
            if(index < 3)
                index += 1;
            else
                index = 0;

            for (int i = 0; i < panelBar.Length; i++)
            {
             
                if (i == index)
                {
                    panelBar[i].SetActive(true);
                    listToggle[i].SetActive(true);
                }
                else
                {
                    panelBar[i].SetActive(false);
                    listToggle[i].SetActive(false);
                }
            }
        }
    }

    public void OnClickNotNow()
    {
        UsingFirebaseAnalytic.instance.SkipIAPOnboarding();
        GoToHomeScene();
    }
    
    private void GoToHomeScene()
    {
        SceneManager.LoadSceneAsync("Home").completed += LoadSceneCompleted;
    }

    private void LoadSceneCompleted(AsyncOperation asyncOperation)
    {
        WaitingCycle.HideCycle();
    }

    public void Buy1month()
    {
    }

    public void Buy1Year()
    {
        
    }

    public void Restore()
    {
    }

    public void OnClickTerm()
    {
        Define.ClickTerm();
    }

    public void OnClickPolicy()
    {
        Define.ClickPolicy();
    }
}
