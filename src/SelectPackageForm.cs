/*
 * Opens the purchase panel as a child of this form after tagging the source as onboarding. It also
 * opens external chat and video links.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectPackageForm : MonoBehaviour
{
    public GameObject PanelDangKyMuaPrefab;
    public void OnClickDangKyMua()
    {
        // Set before instantiation, so the panel already sees the value during its own
        // initialization.
        APIRequest.source_banner = "onboarding";
        Instantiate(PanelDangKyMuaPrefab, this.gameObject.transform);
    }
    public void OnClickZalo()
    {
        Application.OpenURL("https://zalo.me/3359099682314876895");
    }
    public void OnClickYoutube()
    {
        Application.OpenURL("https://www.youtube.com/watch?v=y1OO-e6hotU");
    }
}
