/*
 * Fills the list under root with notification items. Start builds it from locally recorded sent
 * notifications. A server path also exists, where GetAllNotifies fetches the user's notifications
 * and OnLoadDone turns them into clickable cards that mark an item read and may open its link.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using TMPro;
using System.Linq;
using System;
using Lean.Localization;

public class NofifyForm : MonoBehaviour
{
    public GameObject prefab;
    public GameObject prefabNotifyLocal;
    public RectTransform root;
    [SerializeField] public Sprite spBgRead;
    [SerializeField] public Sprite spBgNotRead;

    // Start is called before the first frame update
    void Start()
    {
        GetAllNotifyLocal();
    }

    void GetAllNotifies()
    {
        var user = APIRequest.instance.userInfo.info;
        StartCoroutine(APIRequest.instance.ApiGetAllNotifies(user.id.ToString(), OnLoadDone));
    }

    void OnLoadDone(bool res)
    {
        if (res)
        {
            Debug.Log(res);
            // Only a true result builds cards; a failed load leaves the list empty.
            InsertNotifyCards();
        }
    }

    void InsertNotifyCards()
    {
        foreach (var data in APIRequest.instance.notifyDatas)
        {
            var note = Instantiate(prefab, root);
            // Each card's click action captures that iteration's data, so it reports its own id,
            // type and url.
            note.GetComponent<NotifyCardController>().Initialize(data._id,data.image, data.name, AgeCalculator.DisplayTimeAgo(data.time),() =>ActionByType(data._id, data.type, data.url));
        }
    }

    void ActionByType(string id, int type, string url)
    {
        StartCoroutine(APIRequest.instance.ApiMarkReadNotify(id));
        // Only type 3 opens a link, and only when the url is non-empty; every click marks the item
        // read first.
        if (type == 3)
        {
            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }
    }

    public void BackFromNotifyPanel()
    {
        FindObjectOfType<PanelAccountDetail>().UpdateNotifyIcon();
        Destroy(gameObject);
    }
    
    public void GetAllNotifyLocal()
    {
        if (CasePushNotificationCtrls.instance.userNotificationAllSent.userNotificationSents.Count == 0)
        {
            return;
        }

        // Keeps entries whose timeSent is earlier than now, then puts unread first (true sorts
        // above false) and newest first within each group; a timeSent that DateTime.Parse cannot
        // read throws.
        var arrNotificationSent = CasePushNotificationCtrls.instance.userNotificationAllSent.userNotificationSents.Distinct().ToList().Where(
                x => DateTime.Compare(
                    DateTime.Now.ToLocalTime(),
                    DateTime.Parse(x.timeSent)
                ) > 0)
            .OrderByDescending(x => !x.isReaded)
            .ThenByDescending(y => DateTime.Parse(y.timeSent));

        foreach (var userNotificationSent in arrNotificationSent)
        {
            NotifyLocalController notifyItemCtr =  Instantiate(prefabNotifyLocal, root).GetComponent<NotifyLocalController>();
            // Must be set before InitData, which reads the read and unread sprites from this form.
            notifyItemCtr.nofifyForm = this;        
            notifyItemCtr.InitData(userNotificationSent.title,userNotificationSent.subTitle ,userNotificationSent.content, userNotificationSent.timeSent, userNotificationSent.isReaded, userNotificationSent.id);
        }
        
    }
}
