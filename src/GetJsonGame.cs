/*
 * Fetches a game's JSON description by exercise id, deserializes it into dataGame, and then
 * downloads its pictures and voices. GetJsonString first tallies the expected files into
 * totalFiles with CountingTotalFiles, then AddKey starts one coroutine per file. Each finished
 * download appends to a list in allSprite or allAudioClip and raises counter. Both numbers are
 * exposed through Counter and TotalFiles. Because downloads finish in any order, the lists fill in
 * arrival order rather than by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GetJsonGame : MonoBehaviour
{
    public static GetJsonGame instance;
    public DataGame dataGame;

    public Dictionary<string, List<Sprite>> allSprite = new Dictionary<string, List<Sprite>>();
    public Dictionary<string, List<AudioClip>> allAudioClip = new Dictionary<string, List<AudioClip>>();

    /// <summary>
    /// counter rises as downloads complete; totalFiles is accumulated with += and is not reset
    /// here, so repeated runs add onto it.
    /// </summary>
    private int counter;
    private int totalFiles;
    public int Counter
    {
        get { return counter; }
        set { counter = value; }
    }
    public int TotalFiles
    {
        get { return totalFiles; }
        set { totalFiles = value; }
    }

    public GameObject Loadding;

    private void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {

    }

    public void GetApiJsonString(int exerciseid)
    {
        StartCoroutine(GetJsonString(exerciseid));
    }
    IEnumerator GetJsonString(int exerciseid)
    {
        WWWForm wwwF = new WWWForm();

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_JSON_GAME, wwwF))
        {
             // The exercise id travels as a request header on an empty form POST.
             www.SetRequestHeader("exerciseid", exerciseid.ToString());

            yield return www.SendWebRequest();
            // On failure the error is only logged: dataGame keeps its previous value and no
            // downloads start.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                dataGame = new DataGame();
                string json = www.downloadHandler.text;
                dataGame = JsonConvert.DeserializeObject<DataGame>(json);
                CountingTotalFiles();

                Debug.Log("totalFiles = " + totalFiles);

                AddKey();

                Debug.Log("counter = " + counter);
            }
            www.Dispose();
        }
    }

    //return sprite
    IEnumerator DownloadAssetsFromURL(string url, Action<Sprite, bool> sprite)
    {
        // The callback is invoked only on success and always with true, so a failed download
        // leaves the caller's count and lists unchanged.
        UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url);
        uwr.disposeDownloadHandlerOnDispose = true;

        yield return uwr.SendWebRequest();
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            Sprite tempSprite = DownloadHandlerTexture.GetContent(uwr).ToSprite();

            sprite(tempSprite, true);
        }
        uwr.Dispose();
    }

    IEnumerator DownloadAssetsFromURL(string url, int index, Action<Sprite, bool> sprite)
    {
        UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url);
        uwr.disposeDownloadHandlerOnDispose = true;

        yield return uwr.SendWebRequest();
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            Sprite tempSprite = DownloadHandlerTexture.GetContent(uwr).ToSprite();
            // Naming the sprite after its index keeps its position recoverable, since the lists
            // receive sprites in completion order.
            tempSprite.name = index.ToString();

            sprite(tempSprite, true);
        }
        uwr.Dispose();
    }

    /// <summary>
    /// Counts each non-empty path: the background image, the video, every answer resource
    /// file_path, and each question's image and voice. For example, image and video set, answers
    /// holding three non-empty paths, and two question images plus one voice give 1 + 1 + 3 + 3 =
    /// 8.
    /// </summary>
    private void CountingTotalFiles()
    {
        //background
        if (!string.IsNullOrEmpty(dataGame.data.image))
        {
            totalFiles += 1;
        }
        //video
        if (!string.IsNullOrEmpty(dataGame.data.video))
        {
            totalFiles += 1;
        }

        for (int i = 0; i < dataGame.data.answers.Count; i++)
        {
            for (int p = 0; p < dataGame.data.answers[i].resource.Count; p++)
            {
                if (!string.IsNullOrEmpty(dataGame.data.answers[i].resource[p].file_path))
                {
                    totalFiles += 1;
                }
            }

        }

        for (int i = 0; i < dataGame.data.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.data.questions[i].image))
            {
                totalFiles += 1;
            }
            if (!string.IsNullOrEmpty(dataGame.data.questions[i].voice))
            {
                totalFiles += 1;
            }
        }
    }

    private void AddKey()
    {
        //background
        StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.data.image), (res, res_2) =>
        {
            List<Sprite> bgList = new List<Sprite>();
            bgList.Add(res);
            allSprite.Add("bg", bgList);
            counter++;

        }));
        
        for (int i = 0; i < dataGame.data.answers.Count; i++)
        {
            List<Sprite> sprites = new List<Sprite>();
            // Each answer gets its "step" plus index list up front, so an answer with no files
            // still has an empty entry. Dictionary.Add throws ArgumentException on a key already
            // present, so these keys can be added only once per instance.
            allSprite.Add("step" + i, sprites);

            for (int p = 0; p < dataGame.data.answers[i].resource.Count; p++)
            {
                if (!string.IsNullOrEmpty(dataGame.data.answers[i].resource[p].file_path))
                {
                    // sprites is a per-answer local, so each callback appends to its own answer's
                    // list.
                    StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.data.answers[i].resource[p].file_path),p, new Action<Sprite, bool>((res, res_2) => 
                    {
                        if (res_2)
                        {
                            sprites.Add(res);
                            counter++;
                        }
                    })));
                }

            }
        }

        //Question
        List<Sprite> listQues = new List<Sprite>();
        // Question images and voices are counted by CountingTotalFiles, and each one raises
        // counter.
        allSprite.Add("question", listQues);
        for (int i = 0; i < dataGame.data.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.data.questions[i].image))
            {
                StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.data.questions[i].image), i, new Action<Sprite, bool>((res, res_2) =>
                {
                    if (res_2)
                    {
                        listQues.Add(res);
                        counter++;
                    }
                })));
            }
        }

        //Audio
        List<AudioClip> listAudio = new List<AudioClip>();
        // Voices are keyed under "audio" and named by question index, not by question id.
        allAudioClip.Add("audio", listAudio);
        for (int i = 0; i < dataGame.data.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.data.questions[i].voice))
            {
                StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(dataGame.data.questions[i].voice), i, new Action<AudioClip, bool>((res, res_2) =>
                {
                    if (res_2)
                    {
                        listAudio.Add(res);
                        counter++;
                    }
                })));
            }
        }
    }
    IEnumerator DownloadAudioClipFromURL(string url, int index, Action<AudioClip, bool> audio)
    {
        // Requests the clip as MPEG; the using block disposes the request on both the error exit
        // and the success path.
        using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
        {
            yield return uwr.SendWebRequest();

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
                yield break;
            }

            AudioClip tempAudio = DownloadHandlerAudioClip.GetContent(uwr);
            tempAudio.name = index.ToString();

            audio(tempAudio, true);
            uwr.Dispose();
        }
    }
}
