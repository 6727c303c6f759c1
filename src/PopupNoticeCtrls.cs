/*
 * Shows a repeating notice with a name picked at random from the built-in list and a random minute
 * count. Both texts are localised through Lean Localization, and the "open" animation plays each
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
public class PopupNoticeCtrls : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI txtName, txtTime, txtAlert;

    [SerializeField]
    private Animator animator;

    private List<string> listUserNameFake = new List<string>()
{   "Le Bao Ngoc","Do Mai Anh","Ho Gia Phuc"
,"Ngo Thu Ha","Dang Khanh An","Bui Hai Yen",
  "Lam Quoc Viet","Mai Xuan Son","Ly Thao Chi"
};

    private int indexRandomTime, indexRandomUserName;
    void OnEnable()
    {
        StartCoroutine(OpenNoticeFirst());
    }
    IEnumerator OpenNoticeFirst()
    {
        // The integer Random.Range excludes its maximum, so the first notice waits 1 to 5 seconds.
        yield return new WaitForSeconds(Random.Range(1, 6));
        StartCoroutine(OpenNotice());
    }
    IEnumerator OpenNotice()
    {
        indexRandomTime = Random.Range(0, 10);
        // The index covers the whole list, from 0 to Count - 1.
        indexRandomUserName = Random.Range(0, listUserNameFake.Count);
        txtTime.text = indexRandomTime.ToString() + " " + Lean.Localization.LeanLocalization.GetTranslationText("optimizeIAP/minutesAgo");
        txtName.text = listUserNameFake[indexRandomUserName];
        txtAlert.text = Lean.Localization.LeanLocalization.GetTranslationText("optimizeIAP/registered");
        animator.Play("open");
        // Waits 6 to 10 seconds, then starts a fresh coroutine instead of looping. Each OnEnable
        // begins a new chain.
        yield return new WaitForSeconds(5 + Random.Range(1, 6));
        StartCoroutine(OpenNotice());
    }
}
