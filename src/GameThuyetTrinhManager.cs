/*
 * Builds a presentation screen from the Data stored under gameID in APIRequest.instance.dicData.
 * The first question supplies the prompt text and its voice clip, and every later question becomes
 * an image button that opens a video. Sprites and clips are looked up in GameDataPool.resources by
 * question id, so that pool must already hold an entry for gameID. Start also shows the back
 * button's first child and hides the pause button when those tagged objects exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameThuyetTrinhManager : MonoBehaviour
{
    [HideInInspector]
    public int gameID;

    private Data data;

    public Text textQuestion;

    public GameObject ImgVideoPrefab;

    public GameObject ParentImagesContent;

    public GameObject VideoPrefab;

    GameObject btnPause;
    GameObject btnBack;
    /// <summary>
    /// Awake runs inside Instantiate, before a caller can assign gameID, so the value logged here
    /// is the prefab's; Start runs later and sees the assigned id.
    /// </summary>
    void Awake()
    {
        Debug.Log(gameID);
    }
    void Start()
    {
        data = APIRequest.instance.dicData[gameID.ToString()];
        
        btnBack = GameObject.FindGameObjectWithTag("BtnBackActivity");
        if(btnBack != null)
        {
            btnBack.transform.GetChild(0).gameObject.SetActive(true);
        }
        btnPause = GameObject.FindGameObjectWithTag("BtnPause");
        if(btnPause != null)
        {
            btnPause.SetActive(false);
        }

        FillData();
    }

    private void FillData()
    {
        textQuestion.text = data.questions[0].text;
        int step = data.questions[0].id ;
        gameObject.GetComponent<AudioSource>().clip  = SetQuestionAudioClip(step);
        gameObject.GetComponent<AudioSource>().Play();

        // Starts at 1 because question 0 is the prompt, so 4 questions give 3 image buttons.
        for (int i = 1; i < data.questions.Count; i++)
        {
            int stepDetail = data.questions[i].id;
            // Declared inside the loop so that each listener captures its own URL rather than the
            // last one.
            string urlVideo = data.questions[i].video;
            GameObject newImg = Instantiate(ImgVideoPrefab, ParentImagesContent.transform);
            newImg.GetComponent<Image>().sprite = SetSpriteQuestionDirect(stepDetail);
            newImg.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnClickImgVideo(urlVideo);
            });
        }
    }

    public void OnClickImgVideo(string url)
    {
        gameObject.GetComponent<AudioSource>().Stop();

        GameObject video = Instantiate(VideoPrefab, gameObject.transform);
        video.GetComponent<VideoGameTT>().url = url;
    }


    private AudioClip SetQuestionAudioClip(int step)
    {
        List<Audio_Details> all_sound = new List<Audio_Details>();
        // Matches clips by resourceName against the question id as text, so id 7 finds the clip
        // named "7"; the method returns null when nothing matches.
        if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("audio", out all_sound))
        {
            for (int i = 0; i < all_sound.Count; i++)
            {
                if (all_sound[i].resourceName.Equals(step.ToString()))
                {
                    return all_sound[i].audio;
                }
            }
        }
        return null;
    }

    private Sprite SetSpriteQuestionDirect(int step)
    {
        List<Sprite_Details> all_sprites;

        if (step >=0 && GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("quesImg", out all_sprites))
        {
            for (int i = 0; i < all_sprites.Count; i++)
            {
                if (all_sprites[i].resourceName == (step).ToString())
                {
                    return all_sprites[i].sprite;
                }
            }
        }
        return null;
    }

    public void OnClickVoice()
    {
        gameObject.GetComponent<AudioSource>().Play();
    }
}
