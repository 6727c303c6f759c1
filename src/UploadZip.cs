/*
 * Component for file and network calls: it loads images from disk, posts a PNG as a multipart
 * form, sends a score with its data in request headers and downloads a video into persistent
 * storage. Start only logs the next Monday, and the other routines run when something calls them.
 * UpPointToServer relies on GetJson having run first, because jsonToApi stays an empty string
 * until then. Both upload coroutines report through an Action<bool, string> and pass true only
 * when the server's JSON has resultCode 1.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UploadZip : MonoBehaviour
{
    string token = "YOUR_API_TOKEN";
    string screenShotURL = "https://lessons.example/api/upmp3body";
    string jsonToApi = "";

    private void Start()
    {
        TestAddNumber();
    }

    /// <summary>
    /// File.ReadAllBytes throws if the path is missing. LoadImage resizes the placeholder 140x140
    /// texture to the image's own size, and the sprite covers the whole texture with a centred
    /// pivot.
    /// </summary>
    public Sprite GetImageFromLocal(string url)
    {
        var fileData = File.ReadAllBytes(url);
        var tex = new Texture2D(140, 140);
        tex.LoadImage(fileData);
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }

    private IEnumerator UploadPNG(Action<bool, string> callback)
    {
        yield return new WaitForEndOfFrame();

        byte[] fileData = File.ReadAllBytes(String.Format("{0}/{1}", Application.persistentDataPath, "lion.png"));
        Texture2D tex = new Texture2D(272, 242, TextureFormat.RGB24, false);
        tex.LoadImage(fileData);
        tex.Apply();
        // LoadImage replaces the 272x242 RGB24 setup with the file's own size, and the pixels are
        // then re-encoded as PNG. The texture is destroyed once its bytes have been copied out.
        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);

        // Create a Web Form
        WWWForm form = new WWWForm();

        form.AddField("profileid", "33");
        form.AddField("token", token);
        form.AddField("levelid", "24");
        form.AddField("unitid", "88");
        form.AddField("lessonid", "215");
        form.AddField("partid", "402");
        form.AddField("stepid", "2");
        form.AddField("roundid", "3");
        form.AddField("content", "lion");
        // The PNG bytes go in a field named mp3File with an image/png content type, next to the
        // fixed id fields.
        form.AddBinaryData("mp3File", bytes, "lion.png", "image/png");

        using (var www = UnityWebRequest.Post(screenShotURL, form))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                callback(false, www.error);
            }
            else
            {
                ResponseMessage reMessage = new ResponseMessage();
                // A body that is not valid JSON makes DeserializeObject throw. Otherwise,
                // resultCode 1 counts as success, and message is passed to the callback in both
                // cases.
                reMessage = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (reMessage.resultCode == 1)
                {
                    callback(true, reMessage.message);

                }
                else
                {
                    callback(false, reMessage.message);
                }


            }
        }
    }

    public void GetJson()
    {

        var text = File.ReadAllText((Application.persistentDataPath + "/test_up.json"));
        var upPoint = JsonConvert.DeserializeObject<UpPoint>(text);
        Debug.Log(upPoint);
        jsonToApi = JsonConvert.SerializeObject(upPoint);
    }

    public void UpPointToServer()
    {
        StartCoroutine(ApiUpPoint("33", token, "24", "88", "215", "402", "80", jsonToApi, Show));
    }

    private IEnumerator ApiUpPoint(string profileid, string token, string levelid, string unitid, string lessonid, string partid, string point, string json, Action<bool, string> callback)
    {
        // The form is empty; every value, including the JSON steps string, is sent as an HTTP
        // request header instead of in the body.
        var form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UP_POINT, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("levelid", levelid);
            www.SetRequestHeader("unitid", unitid);
            www.SetRequestHeader("lessonid", lessonid);
            www.SetRequestHeader("partid", partid);
            www.SetRequestHeader("point", point);
            www.SetRequestHeader("steps", json);
            yield return www.SendWebRequest();


            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                callback(false, www.error);
            }
            else
            {
                ResponseMessage reMessage = new ResponseMessage();
                reMessage = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);

                if (reMessage.resultCode == 1)
                {
                    callback(true, reMessage.message);

                }
                else
                {
                    callback(false, reMessage.message);
                }
            }
        }
    }

    /// <summary>
    /// Logs the message the same way whether the call succeeded or not.
    /// </summary>
    void Show(bool check, string mess)
    {
        if (check)
        {
            UnityEngine.Debug.Log("mess: " + mess);
        }
        else
        {
            UnityEngine.Debug.Log("mess: " + mess);
        }
    }


    void TestAddNumber()
    {
        DateTime day;

        // Gives the days until the next Monday, counting today: Sunday (0) gives (0+1+7)%7 = 1,
        // Monday gives 0 and Saturday (6) gives 2.
        day = DateTime.Today.AddDays((-(int)DateTime.Today.DayOfWeek + 1 + 7) % 7);
        Debug.Log(day);
        // Keeps the same calendar date but sets the time to 20:00 and marks it as UTC; no
        // time-zone conversion takes place.
        day = new DateTime(day.Year, day.Month, day.Day, 20, 00, 00, DateTimeKind.Utc);
        Debug.Log(day);
    }

    void Test()
    {
        // The completed handler runs once the asynchronous unload of unreferenced assets has
        // finished.
        Resources.UnloadUnusedAssets().completed += (AsyncOperation a) =>
        {
            Debug.Log("Unload unused assets done!");
        };
    }

    void UnLoadResourcesDone(AsyncOperation asyncOperation)
    {
        Debug.Log("Unload unused assets done!");
    }

    IEnumerator DownloadDemo()
    {
        string url = "http://dl3.webmfiles.org/big-buck-bunny_trailer.webm";
        string vidSavePath = Path.Combine(Application.persistentDataPath, "Videos");
        vidSavePath = Path.Combine(vidSavePath, "MyVideo.webm");

        if (!Directory.Exists(Path.GetDirectoryName(vidSavePath)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(vidSavePath));
        }

        UnityWebRequest uwr = new UnityWebRequest(url);
        uwr.method = UnityWebRequest.kHttpVerbGET;
        DownloadHandlerFile dH = new DownloadHandlerFile(vidSavePath);
        // DownloadHandlerFile writes straight to disk, and removeFileOnAbort deletes the partial
        // file if the request is aborted.
        dH.removeFileOnAbort = true;
        uwr.downloadHandler = dH;
        yield return uwr.SendWebRequest();
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error);
        }
        else
        {
            Debug.Log("Download saved to: " + vidSavePath.Replace("/", "\\") +
                     "\r\n" + uwr.error);
        }
    }
}
