/*
 * Popup with two actions, and each one destroys the popup. The close action first hides the parent
 * ProfileForm when isBackToOnboarding is set. The add-phone action first calls the parent
 * PhoneForm's SetActiveInputPhone.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class PopUpKetNoiDienThoai : MonoBehaviour
{
    [HideInInspector]public bool isBackToOnboarding;
    public void OnclickButtonDong()
    {

        if (isBackToOnboarding)
        {
            GetComponentInParent<ProfileForm>().gameObject.SetActive(false);
        }

        Destroy(gameObject);
    }

    public void OnClickAddPhone()
    {
        GetComponentInParent<PhoneForm>().SetActiveInputPhone();
        Destroy(gameObject);
    }
}
