/*
 * One row of the local notification list: InitData fills title, text, time and read state, and
 * ReadNotify marks the matching stored entry read and saves it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Lean.Localization;

public class NotifyLocalController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtTitle;
    [SerializeField] private TextMeshProUGUI txtTime;
    [SerializeField] private TextMeshProUGUI txtContent;
    [SerializeField] private GameObject objCheckRead;
    [SerializeField] private Image background;
    [SerializeField] private Transform transform;
    public NofifyForm nofifyForm;
    public int id;
    public void InitData(string title,string subTitle, string content, string time, bool isReaded, int idNotify)
    {
        transform = GetComponent<Transform>();
        txtTitle.text = title;
        Debug.Log("content All: "+ content);
        // Without a subtitle the full content is shown; with one, content over 35 characters is
        // cut to its first 36 plus "...", so 50 characters become 36 and the ellipsis, under the
        // subtitle line.
        if (string.IsNullOrEmpty(subTitle))
        {
            txtContent.text = content;
        }
        else
        {
            if (content.Length > 35)
            {
                content = content.Substring(0, 36) + "...";
            }
            txtContent.text = subTitle + "\n" + content;
        }
        
        txtTime.text = time;
        id = idNotify;
        if (isReaded)
        {
            background.sprite = nofifyForm.spBgRead;
            objCheckRead.SetActive(false);
        }
        else
        {
            background.sprite = nofifyForm.spBgNotRead;
            objCheckRead.SetActive(true);
        }
    }

    public void ReadNotify()
    {
        Debug.Log("Read Notify");
        // A hidden unread marker means the row is already read, so repeated clicks do nothing.
        if (!objCheckRead.activeSelf)
        {
            return;
        }
        objCheckRead.SetActive(false);
        background.sprite = nofifyForm.spBgRead;
        // Finds the stored entry by the id kept from InitData, then saves the whole list.
        CasePushNotificationCtrls.instance.userNotificationAllSent.userNotificationSents.Find(x => x.id == id).isReaded =
            true;
        CasePushNotificationCtrls.instance.SaveInfoNotificationSent();
    }
}
