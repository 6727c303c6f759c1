/*
 * Shows a timed promotional banner to users without VIP days and removes itself in every other
 * case. Start requests banner data through APIRequest, and CallbackApiBanner looks for the first
 * entry with context 1. If the current local time falls inside that entry's window, the panel's
 * first child is shown, the image and audio are downloaded by separate coroutines, and
 * DestroyBanner counts down the entry's closeTime. Every destroy path, including the VIP exit and
 * each failure case, ends in OnDestroy, which sets SplashController.isDoneBanner.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PanelBanner : MonoBehaviour
{
  /// <summary>
  /// Seconds left before the banner closes itself. It is copied from the chosen entry and
  /// decremented by DestroyBanner.
  /// </summary>
  private int closeTime;
  public Text closeTimeText;
  public AudioSource Sound;
  private int vipDay;

  // Use this for initialization
  private void Start()
  {
    // Users with VIP days skip the banner. The return matters because Destroy is deferred to the
    // end of the frame, so without it the API request would still start.
    if (APIRequest.instance.userInfo.info.days_vip > 0)
    {
      Destroy(gameObject);
      return;
    }
    StartCoroutine(APIRequest.instance.ApiGetBanner(CallbackApiBanner));
  }

  public void CallbackApiBanner(bool callback)
  {
    if (callback)
    {
      if (APIRequest.instance.dataBanner.Count > 0)
      {
        for (var i = 0; i < APIRequest.instance.dataBanner.Count; i++)
        {
          // The loop stops at the first entry with context 1. Entries with other contexts are
          // skipped; the panel is destroyed only when the last entry is reached without one.
          if (APIRequest.instance.dataBanner[i].context == 1)
          {
            // Both bounds are millisecond counts added to the same fixed base date and compared
            // with local time. The window excludes its start and includes its end: if now equals
            // startDay, compare is 0 and the panel is destroyed.
            var startDay = new System.DateTime(1970, 1, 2, 0, 0, 0, System.DateTimeKind.Unspecified).AddMilliseconds(APIRequest.instance.dataBanner[i].startTime);
            var endDay = new System.DateTime(1970, 1, 2, 0, 0, 0, System.DateTimeKind.Unspecified).AddMilliseconds(APIRequest.instance.dataBanner[i].endTime);
            var timeNow = System.DateTime.UtcNow.ToLocalTime();
            var compare = System.DateTime.Compare(timeNow, startDay);
            var compareTwo = System.DateTime.Compare(timeNow, endDay);
            if (compare > 0 && compareTwo <= 0)
            {
              // Only the first child is switched on here. The image and audio coroutines fill it
              // in later, so the banner can appear before its sprite arrives.
              gameObject.transform.GetChild(0).gameObject.SetActive(true);
              if (!string.IsNullOrEmpty(APIRequest.instance.dataBanner[i].imagePath))
                StartCoroutine(LoadImage(LocalPathUtils.domain + APIRequest.instance.dataBanner[i].imagePath));
              if (!string.IsNullOrEmpty(APIRequest.instance.dataBanner[i].audioPath))
                StartCoroutine(LoadAudioClip(LocalPathUtils.domain + APIRequest.instance.dataBanner[i].audioPath));
              closeTime = APIRequest.instance.dataBanner[i].closeTime;
              StartCoroutine(DestroyBanner());
              return;
            }
            else
            {
              Destroy(gameObject);
            }
            break;
          }
          else if (APIRequest.instance.dataBanner[i].context == 2)
          {
            if (i == APIRequest.instance.dataBanner.Count - 1)
              Destroy(gameObject);
          }
          else
          {
            if (i == APIRequest.instance.dataBanner.Count - 1)
              Destroy(gameObject);
          }
        }
      }
      else
      {
        Destroy(gameObject);
      }
    }
    else
    {
      Destroy(gameObject);
    }
  }

  private IEnumerator DestroyBanner()
  {
    // Counts down once per second and shows each value. With closeTime 3 the text goes 3, 2, 1, 0,
    // -1, and the object is destroyed at -1, about four seconds after the start.
    closeTimeText.text = closeTime + "";
    while (closeTime > -1)
    {
      yield return new WaitForSeconds(1f);
      closeTime--;
      closeTimeText.text = closeTime + "";

      if (closeTime == -1)
        Destroy(gameObject);
    }
  }

  public void onclickTimHieuThem()
  {
    // Raises the APIRequest flag isShowPanelThanhToan before closing, so code elsewhere can read
    // it after this panel is gone.
    APIRequest.instance.isShowPanelThanhToan = true;
    Destroy(gameObject);
  }

  private IEnumerator LoadImage(string urlImg)
  {
    using (var www = new WWW(urlImg))
    {
      yield return www;

      // LoadImageIntoTexture resizes the 1x1 texture to the downloaded image's size. The sprite
      // rect therefore reads the final width and height, and the pivot is the centre.
      var tex = new Texture2D(1, 1);
      www.LoadImageIntoTexture(tex);
      var mysprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2f);
      gameObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = mysprite;
    }
  }

  private IEnumerator LoadImageButton(string urlImg)
  {
    using (var www = new WWW(urlImg))
    {
      yield return www;

      var tex = new Texture2D(1, 1);
      www.LoadImageIntoTexture(tex);
      var mysprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2f);
      // Unlike LoadImage, this sets the sprite on the third child of the first child and resizes
      // that image to its native size.
      gameObject.transform.GetChild(0).GetChild(2).GetComponent<Image>().sprite = mysprite;
      gameObject.transform.GetChild(0).GetChild(2).GetComponent<Image>().SetNativeSize();
    }
  }

  private IEnumerator LoadAudioClip(string urlClip)
  {
    var www = new WWW(urlClip);
    // Polls once per frame until the download finishes, then passes the raw bytes to
    // NAudioPlayer.FromMp3Data and plays the result on Sound.
    while (!www.isDone)
      yield return 0;
    var sound = NAudioPlayer.FromMp3Data(www.bytes);
    Sound.clip = sound;

    Sound.Play();
  }

  private void OnDestroy()
  {
    SplashController.isDoneBanner = true;
  }
}
