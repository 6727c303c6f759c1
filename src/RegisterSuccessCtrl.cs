using TMPro;
using UnityEngine;

/*cách sử dụng:
*    set parrent
*    call: registePopup.OnEnter(this);
*/
public class RegisterSuccessCtrl : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        
    }
    public TextMeshProUGUI mTextInfor;
    RegisterPanelCtrl mParentPanle;
    /// <summary>
    /// Stores the panel that OnClose reopens; OnClose needs OnEnter to have run first, or
    /// mParentPanle is null.
    /// </summary>
    public void OnEnter(RegisterPanelCtrl parrent)
    {
        mParentPanle = parrent;
        gameObject.SetActive(true);

    }
    public void OnClose()
    {
        gameObject.SetActive(false);
        mParentPanle.OnEnter();
    }
}
