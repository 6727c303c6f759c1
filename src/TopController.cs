/*
 * Header of the profile flow. It sets the progress bar fill, toggles the second task marker
 * between two colors, and shows either the age header or the phone header.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class TopController : MonoBehaviour
{
    public ProceduralImage task1;
    public ProceduralImage task2;
    public GameObject TopPhone;
    public GameObject TopAge;
    public Image progress;
    public Button back;
    public Button notNow;

    /// <summary>
    /// Unity clamps fillAmount to 0..1, so 0.5 fills half the bar.
    /// </summary>
    public void SetProgressValue(float value)
    {
        this.progress.fillAmount = value;
    }

    public void SetTask2Color()
    {
        this.task2.color = ColorChange.ToColor("FFFFFF");
    }

    public void SetDefaultTask2Color()
    {
        this.task2.color = ColorChange.ToColor("00A0D4");
    }

    /// <summary>
    /// The two headers are always opposite: true shows the age header, false shows the phone
    /// header.
    /// </summary>
    public void ShowTopAge(bool isShow)
    {
        this.TopAge.SetActive(isShow);
        this.TopPhone.SetActive(!isShow);
    }
}
