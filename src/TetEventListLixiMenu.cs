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

    }

    public void OnlickBack()
    {
        // Going back hides this list and shows the main event menu again.
        this.gameObject.SetActive(false);
        mMainEventMenu.SetActive(true);
    }

    public void OnClickLixi()
    {
        
    }
    void Update()
    {

    }
}
