/*
 * Switches the profile screen between its age and phone panels, and changes the background color
 * and the top header to match. After either call, exactly one of the two panels is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileForm : MonoBehaviour
{
    public TopController top;
    public DateController date;
    public LevelController level;
    public PhoneForm phone;
    public UserNameAndPasswordController loginThai;
    public GameObject Age;
    public GameObject Phone;
    public Image Background;

    public void OpenAge()
    {
        this.Phone.SetActive(false);
        this.Age.SetActive(true);
        // The age step uses a solid white background; the phone step uses a different color.
        this.Background.color = new Color32(255, 255, 255, 255);
        this.top.ShowTopAge(true);
    }

    public void OpenPhone()
    {
        this.Phone.SetActive(true);
        this.Age.SetActive(false);
        this.Background.color = new Color32(0, 196, 251, 255);
        this.top.ShowTopAge(false);
    }
}
