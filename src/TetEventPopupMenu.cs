/*
 * Event popup: opening shows the event home menu and hides itself; closing only hides it.
 */
using UnityEngine;

public class TetEventPopupMenu : MonoBehaviour
{
    public GameObject mHomeEventMenu;
    public void OnOpenLixi()
    {
        mHomeEventMenu.SetActive(true);
        this.gameObject.SetActive(false);
    }

    public void OnClose()
    {
        this.gameObject.SetActive(false);
    }
}
