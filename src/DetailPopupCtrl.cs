/*
 * Detail popup that RegisterPanelCtrl opens with its A/B key. OnClose lets the panel resume
 * through OnEnter. OnOpenRegister hides this popup and opens the register popup with the source
 * "detailPopup".
 */
using UnityEngine;

public class DetailPopupCtrl : MonoBehaviour
{
    public GameObject mRegisterPopup;
    private string mAB_Key;

    private RegisterPanelCtrl mParentPanle;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnEnter(RegisterPanelCtrl parrent,string abKey)
    {
        // Must run before OnClose or OnOpenRegister, because both use the stored panel.
        mParentPanle = parrent;

		mAB_Key = abKey;
		gameObject.SetActive(true);
    }

    public void OnClose()
    {
        mParentPanle.OnEnter();
        gameObject.SetActive(false);
    }

    public void OnOpenRegister()
    {
        gameObject.SetActive(false);
        mRegisterPopup.GetComponent<RegisterPopupCtrl>().OnEnter(mParentPanle, mAB_Key, "detailPopup");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
