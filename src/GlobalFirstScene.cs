/*
 * Switches from this start panel to the sign-up or login panel: each button activates its target
 * panel and then deactivates this object.
 */
using UnityEngine;

public class GlobalFirstScene : MonoBehaviour
{
    public GameObject panelSignUp;
    public GameObject panelLogin;
    
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnClickSignUp()
    {
        panelSignUp.SetActive(true);
        gameObject.SetActive(false);
    }

    public void OnClickLogin()
    {
        panelLogin.SetActive(true);
        gameObject.SetActive(false);
    }
}
