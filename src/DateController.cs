/*
 * Once the scrolling calendar reports its check flag, this shows the button's first child and
 * enables its Button component; nothing here turns them back off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Lean.Localization;

public class DateController : MonoBehaviour
{
    public UnityEngine.UI.Extensions.Examples.ScrollingCalendar calendar;
    public GameObject btnChooseDate;
    public void ChangeSprite()
    {
        if (calendar.check)
        {
            btnChooseDate.transform.GetChild(0).gameObject.SetActive(true);
            btnChooseDate.GetComponent<Button>().enabled = true;
        }
    }
}
