/*
 * Opens a prefilled support email for password resets, and hides its own panel afterwards or when
 * Escape is pressed.
 */
using UnityEngine;

public class GlobalResetPass : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // lùi lại
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HidePanel();
        }

    }


    public void SendEmail()
    {
        string email = "support@kidsenglish.example";
        string subject = MyEscapeURL("Jalnenix - Reset password");
        string body = MyEscapeURL("Please let us know your email address used to login to Jalnenix app");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);

        HidePanel();
    }

    string MyEscapeURL(string url)
    {
        // EscapeURL turns spaces into '+', which mail clients may keep literally, so they become
        // %20: "Reset password" ends up as "Reset%20password".
        return WWW.EscapeURL(url).Replace("+", "%20");
    }


    public void HidePanel()
    {
        this.gameObject.SetActive(false);
    }
}
