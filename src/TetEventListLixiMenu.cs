using UnityEngine;
using TMPro;
public class TetEventListLixiMenu : MonoBehaviour
{
    public TextMeshProUGUI mText;
    public GameObject mOpenLixiMenu;
    public GameObject mMainEventMenu;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnEnable()
    {
        mText.text = TetEventManager.Instance.GetAvailableOpen().ToString();
    }

    public void OnlickBack()
    {
        // Going back hides this list and shows the main event menu again.
        this.gameObject.SetActive(false);
        mMainEventMenu.SetActive(true);
    }

    public void OnClickLixi()
    {
        // With no envelope left, or every event sticker already out, the tap opens nothing.
        if (TetEventManager.Instance.GetAvailableOpen() <= 0)
        {
            return;
        }
        int stickerId = TetEventManager.Instance.OpenLixi();
        if (stickerId == -1)
        {
            return;
        }
        mOpenLixiMenu.GetComponent<TetEventOpenLixiMenu>().SetUnlockedSticker(stickerId);
        this.gameObject.SetActive(false);
        mOpenLixiMenu.SetActive(true);
    }
    void Update()
    {

    }
}
