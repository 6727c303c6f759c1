/*
 * Persistent singleton that fetches homonym information for a word list. ApiGetTuDongAm posts an
 * empty form, sends the list and a language code as request headers, and parses the JSON reply
 * into jsonTuDongAm as a dictionary from word to TrueFalse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;


public class APIHelper : MonoBehaviour
{
    public static APIHelper instance;
    public TuDongAm jsonTuDongAm;

    /// <summary>
    /// Only the first instance claims the static slot and survives scene loads; later instances
    /// leave it unchanged.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    //debug tu dong am
    public IEnumerator ApiGetTuDongAm(string listDA)
    {
        WWWForm myform = new WWWForm();

        using (UnityWebRequest www = UnityWebRequest.Post("https://api.lessons.example/api/wordsInfo", myform))
        {
            www.SetRequestHeader("word", listDA);
            www.SetRequestHeader("lang", "vi");
            yield return www.SendWebRequest();

            // On a network or HTTP error the error is only logged, and jsonTuDongAm keeps whatever
            // it held before.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {

                // Each successful reply replaces jsonTuDongAm with a new object, so callers should
                // read it only after the coroutine ends.
                jsonTuDongAm = new TuDongAm();
                jsonTuDongAm.tuDongAmIspeak = new Dictionary<string, TrueFalse>();

                string jsonString = www.downloadHandler.text;
                Debug.Log("tu dong am:" + jsonString);
                jsonTuDongAm.tuDongAmIspeak = JsonConvert.DeserializeObject<Dictionary<string, TrueFalse>>(jsonString);

            }
        }

    }

}
