/*
 * Shows fixed bank transfer details and a payment note built from the user's phone in input
 * fields, after the panel scales in from zero over 0.25 seconds. Copy buttons put a field on the
 * clipboard and mark which one was copied. Once the scale-in finishes, CompleteScale sets
 * m_isUpdate, and Update then counts down the time left until the end of the local day each frame.
 */
using System.Collections.Generic;
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MHBLForm3Controller : MonoBehaviour
{
    [SerializeField] private GameObject Form3;
    [SerializeField] private GameObject PopupSuccess;
    [SerializeField] private InputField ipfBank;
    [SerializeField] private InputField ipfHumanReceived;
    [SerializeField] private InputField ipfSTK;
    [SerializeField] private InputField ipfContent;
    [SerializeField] private TextMeshProUGUI txtHour;
    [SerializeField] private TextMeshProUGUI txtMinutes;
    [SerializeField] private TextMeshProUGUI txtSeconds;
    [SerializeField] private Sprite spCopy;
    [SerializeField] private Sprite spCopied;
    [SerializeField] private List<Image> copys;

    private bool m_isUpdate;

    void Start()
    {
        UsingFirebaseAnalytic.instance.TrackingMHBLForm3Showup();
        Form3.transform.localScale = Vector3.zero;
        Form3.transform.DOScale(Vector3.one, 0.25f).OnComplete(CompleteScale);
        InitData();
    }

    private void CompleteScale()
    {
        m_isUpdate = true;
    }

    private void InitData()
    {
        ipfBank.text = "Quân đội MB Chi nhánh Hoàn Kiếm";
        ipfHumanReceived.text = "CONG TY CO PHAN GIAO DUC IXSATRO CORPORATION";
        ipfSTK.text = "1234567890123";
        // The phone comes from the user info held by APIRequest and gets a leading zero from
        // getPhone.
        ipfContent.text = "So dien thoai " + getPhone(APIRequest.instance.userInfo.info.phone.ToString()) + " - nhan voucher App Jalnenix tron doi";
    }

    /// <summary>
    /// Adds a leading "0" only if there isn't one, so "987" becomes "0987".
    /// </summary>
    private string getPhone(string phone)
    {
        if (phone.StartsWith("0"))
        {
            return phone;
        }
        return "0" + phone;
    }

    public void OnClickTransferBank()
    {
        UsingFirebaseAnalytic.instance.TrackingMHBLForm3Success();
        Form3.SetActive(false);
        PopupSuccess.SetActive(true);
    }

    /// <summary>
    /// Ids 1 to 3 pick a field, and any other id copies empty text. The icon index is id - 1, so id
    /// 1 marks copys[0]. Copying goes through a throwaway TextEditor to the system clipboard.
    /// </summary>
    public void OnCopy(int id)
    {
        TextEditor t = new TextEditor();
        switch (id)
        {
            case 1:
                t.text = ipfHumanReceived.text;
                break;
            case 2:
                t.text = ipfSTK.text;
                break;
            case 3:
                t.text = ipfContent.text;
                break;
        }
        t.SelectAll();
        t.Copy();
        ShowCopySelected(id - 1);
    }

    /// <summary>
    /// Marks only the matching icon as copied and resets the others; an out-of-range id resets them
    /// all.
    /// </summary>
    void ShowCopySelected(int id)
    {
        for (int i = 0; i < copys.Count; i++)
        {
            if (i == id)
            {
                copys[i].sprite = spCopied;
            }
            else
            {
                copys[i].sprite = spCopy;
            }
        }
    }

    /// <summary>
    /// Counts down to the end of the local day: at 14:20:05 it shows 09:39:54.
    /// </summary>
    private void Update()
    {
        if(!m_isUpdate) return;
        
        System.DateTime time = System.DateTime.Now;
        int hours = 23 - time.Hour;
        int minutes = 59 - time.Minute;
        int seconds = 59 - time.Second;
        
        // Each label is optional; missing ones are skipped.
        if (txtHour)
        {
            txtHour.text = hours.ToString("00");
        }

        if (txtMinutes)
        {
            txtMinutes.text = minutes.ToString("00");
        }

        if (txtSeconds)
        {
            txtSeconds.text = seconds.ToString("00");
        }
    }

    public void OnCloseForm3()
    {
        Destroy(this.gameObject);
    }
    
    public void OnCloseSuccessForm3()
    {
        Destroy(this.gameObject);
    }
}
