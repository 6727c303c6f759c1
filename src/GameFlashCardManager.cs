/*
 * Shows one flash card per question of the game's data inside a ScrollSnap, and each card has its
 * own sprite and audio clip. A current index and a timer are shared by Update and the next and
 * previous coroutines. While auto-advance is on, Update moves to the next card every five seconds,
 * and after the last card the next step wraps back to the first. Each move scrolls first and plays
 * the new card's clip half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class GameFlashCardManager : MonoBehaviour
{
    #region FIELDS
    [HideInInspector]
    public int gameID;
    Data data;
    public GameObject imageContentPrefab;
    public GameObject ParentImagesContent;
    List<GameObject> listImageContent = new List<GameObject>();
    public GameObject btnPrev;
    private GameObject btnPause;
    private GameObject btnBack;
    private float timer;
    /// <summary>
    /// Auto-advance switch; turned off on reaching the last card and turned back on by wrapping or
    /// by going back.
    /// </summary>
    private bool isNextQuestion;
    /// <summary>
    /// Index of the card being shown; starts at 0 to match the first card that FillData plays.
    /// </summary>
    private int temp = 0;
    #endregion

    #region UNITY
    private void Awake()
    {
        Debug.Log(gameID);
        this.timer = 0;
        this.data = APIRequest.instance.dicData[gameID.ToString()];
    }

    void Start()
    {
        btnBack = GameObject.FindGameObjectWithTag("BtnBackActivity");
        // change state of buttonback
        if (btnBack != null)
        {
            btnBack.transform.GetChild(0).gameObject.SetActive(true);
        }

        btnPause = GameObject.FindGameObjectWithTag("BtnPause");
        if (btnPause != null)
        {
            btnPause.SetActive(false);
        }

        isNextQuestion = true;
        FillData();
    }

    private void Update()
    {
        if (isNextQuestion)
        {
            timer += Time.deltaTime;
            // Strictly more than five seconds: at 5.01 s the card advances and the timer restarts.
            if (timer > 5)
            {
                OnClickNext();
                timer = 0;
            }
        }
    }
    #endregion

    #region FUNC

    private void FillData()
    {
        // Cards are created in question order, so each card's index equals its question's index.
        for (int i = 0; i < data.questions.Count; i++)
        {
            int resource = data.questions[i].id;
            GameObject content = Instantiate(imageContentPrefab, ParentImagesContent.transform);
            content.transform.GetChild(0).GetComponent<Image>().sprite = SetSpriteQuestionDirect(resource);
            content.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
            content.transform.GetChild(0).GetComponent<AudioSource>().clip = SetQuestionAudioClip(resource);
            listImageContent.Add(content);
            
        }

        // Needs at least one question; with none, indexing the empty list throws.
        listImageContent[0].SetActive(true);
        listImageContent[0].transform.GetChild(0).GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Finds the sprite whose resourceName equals the question id as text, e.g. id 7 matches "7";
    /// returns null for a negative id, a missing quesImg list or no match.
    /// </summary>
    Sprite SetSpriteQuestionDirect(int step)
    {
        if (step >= 0)
        {

            List<Sprite_Details> listimg;
            if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("quesImg", out listimg))
            {
                for (int i = 0; i < listimg.Count; i++)
                {
                    if (listimg[i].resourceName == step.ToString())
                    {
                        return listimg[i].sprite;
                    }
                }

            }
        }
        return null;

    }

    AudioClip SetQuestionAudioClip(int step)
    {
        // TryGetValue replaces this new list; unlike the sprite lookup, negative ids are not
        // skipped.
        List<Audio_Details> listAudio = new List<Audio_Details>();

        if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("audio", out listAudio))
        {
            for (int i = 0; i < listAudio.Count; i++)
            {
                if (listAudio[i].resourceName.Equals(step.ToString()))
                {
                    return listAudio[i].audio;
                }
            }

        }

        return null;

    }

    public void OnClickNext()
    {
        StartCoroutine(DelayTime());
    }
    IEnumerator DelayTime()
    {
        timer = 0;
        temp++;

        // With 3 cards: from card 0 or 1 it advances; reaching card 2 turns auto-advance off; the
        // next step makes temp 3, which wraps to card 0.
        if (temp < listImageContent.Count)
        {
            btnPrev.GetComponent<Button>().interactable = true;
            if(temp == listImageContent.Count - 1)
            {
                isNextQuestion = false;
            }
            ParentImagesContent.transform.parent.GetComponent<ScrollSnap>().NextScreen();
            yield return new WaitForSeconds(0.5f);
            listImageContent[temp].transform.GetChild(0).GetComponent<AudioSource>().Play();
        }
        else
        {
            isNextQuestion = true;
            temp = 0;

            btnPrev.GetComponent<Button>().interactable = false;

            ParentImagesContent.transform.parent.GetComponent<ScrollSnap>().ChangePage(0);
            yield return new WaitForSeconds(0.5f);
            listImageContent[temp].transform.GetChild(0).GetComponent<AudioSource>().Play();
        }
    }

    public void OnClickPrev()
    {
        StartCoroutine(DelayTime1());
    }

    IEnumerator DelayTime1()
    {
        // Going back always turns auto-advance on again and restarts the five-second count.
        timer = 0;
        isNextQuestion = true;
        if (temp > 0)
        {
            temp--;

            ParentImagesContent.transform.parent.GetComponent<ScrollSnap>().PreviousScreen();
            yield return new WaitForSeconds(0.5f);
            listImageContent[temp].transform.GetChild(0).GetComponent<AudioSource>().Play();

        }

        // Checked after the move, so stepping from card 1 to card 0 disables the Prev button.
        if (temp == 0)
        {
            btnPrev.GetComponent<Button>().interactable = false;
        }
    }
    #endregion

}
