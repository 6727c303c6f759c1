/*
 * Runs a round-based game built around one letter. Start loads the data for gameId, sets an
 * optional background image and video, picks a word prefab from the first answer's text and calls
 * loadGame, which rebuilds the word and the round's characters and starts PlayGame's two
 * back-to-back 15-second slider countdowns. CheckPointDone steps through the word's nets;
 * finishing the last one records the round with Diem, stops the countdown and, after 0.9 seconds,
 * lets NextRoundAndGameOver load the next round or write the final results and call
 * gameManager.NextStep. If the countdown ends first, the round is recorded with Diem 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Random = UnityEngine.Random;

public class NumberController : MonoBehaviour
{
    /// <summary>
    /// Overwritten in every Awake, so it refers to the most recently awoken controller.
    /// </summary>
    public                      static NumberController        instance;
    public                      Image                          bg;
    public                      RawImage                       videoNen;
    public                      bool                           boolDragCheck;
    /// <summary>
    /// Its string form is the key into APIRequest.instance.dicData, GameDataPool.resources and
    /// upPoint.steps, so it must be set before Start runs.
    /// </summary>
    [HideInInspector] public    int                            gameId;
    /// <summary>
    /// Characters spawned for the current round. InstantiateCharacter destroys and replaces them,
    /// and _playAniWaiting indexes into this list by each character's order among the matching
    /// entries of data.characters.
    /// </summary>
    public  List<GameObject>    listCharacter             = new     List<GameObject>();  
    /// <summary>
    /// Indexed by the 0 to 51 values chosen in Start, so every index a case can produce must exist
    /// in this list.
    /// </summary>
    public  List<GameObject>    listObjectWordPrefab;  
    public                      Text                           Round;
    /// <summary>
    /// Its first two children must carry Slider components, because PlayGame refills and tweens
    /// both.
    /// </summary>
    public                      GameObject                     Progress;
    [Header("Prefab")]
    public GameObject DotPrefab;
    private  StatusManagerWhilePlayingGame gameManager;
    private Data data;
    public GameObject word;
    /// <summary>
    /// Number of nets finished in the current round. PlayGame resets it to 0, and CheckPointDone
    /// compares it with the child count of the word's second child.
    /// </summary>
    private int HoanThanhXongNet; 
    /// <summary>
    /// Index of the active child in each of the word's four net groups. It starts at 0 each round
    /// and moves up by one per finished net.
    /// </summary>
    public  int     netCurrent, dem;
    public  bool    enterCollider     = false;
    public  bool    checkEnterPointFist = false;
    public  bool    pointCheckDone      = false;
    /// <summary>
    /// Set to -1 at round start, then to the last child index under the word's first child's second
    /// child each time a net is finished.
    /// </summary>
    public  int     IndexXoaLine;
    /// <summary>
    /// Every round starts at 100 in loadGame and drops to 0 if the countdown expires. The value is
    /// stored with each round, and the last round's value becomes the step's point.
    /// </summary>
    public  int     Diem                = 100;
    private string  chuPrefab;
    /// <summary>
    /// Zero-based index into data.answers. It is shown to the player and matched against character
    /// ids as roundHienTai + 1.
    /// </summary>
    public int roundHienTai;
    /// <summary>
    /// Remembered from Start so that every later round reloads the same prefab.
    /// </summary>
    private int indexChuPrefab;
    /// <summary>
    /// One tween per slider in Progress. Only slot 1 carries the OnComplete that drives the phase
    /// change, and both slots are replaced when the second phase starts.
    /// </summary>
    private DG.Tweening.Tween[] tweenTime = new Tween[2];
    private           Coroutine  cortinWaiting;
    
    bool isCheckTime            = true;
    /// <summary>
    /// Seconds accumulated by Update while isCheckTime is true. It is rounded to whole seconds for
    /// the final report.
    /// </summary>
    private float timePlay;
    private void Awake()
    {
        // Awake runs before Start, so gameManager is already found by the time any round can
        // finish.
        instance    = this;
        gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();
    }

    void Update()
    {
        //Thoi gian choi
        if (isCheckTime)
        {
            // Stops counting once either end-of-game path clears isCheckTime.
            timePlay += Time.deltaTime;
        }

    }

    void Start()
    {
        // The dictionary indexer throws if no entry exists for this gameId.
        data    = APIRequest.instance.dicData[gameId.ToString()];
        //Thoi gian choi
        isCheckTime = true;
        if (!string.IsNullOrEmpty(data.image))
        {
            // The sprite comes from the first resource under the "bg" key, not from the data.image
            // string, which only gates the step.
            bg.GetComponent<Image>().sprite = GameDataPool.resources[gameId.ToString()].allSprite["bg"][0].sprite;
        }

        if (!string.IsNullOrEmpty(data.video))
        {
            videoNen.gameObject.SetActive(true);
            VideoPlayer            videoPlayer            = videoNen.GetComponent<VideoPlayer>();
            // The URL is taken from the first resource under "videoBg". The render texture is
            // released again when the final round ends.
            videoPlayer.url = GameDataPool.resources[gameId.ToString()].allVideo["videoBg"][0].url_Video;
            videoPlayer.Play();
        }

        // Only the first answer's first resource text chooses the prefab, and every later round
        // reuses it.
        chuPrefab                    = data.answers[0].resource[0].text;
        
        // Maps the text to a prefab index: "a" goes to 0, "b" to 1, "A" to 2 and "B" to 3. From c
        // onward, lowercase letters take even and uppercase letters odd indexes in alphabetical
        // order, skipping o, which takes 50 and 51 (for example, "c" gives 4 and "Z" gives 49).
        // Text that matches no case calls no loadGame, so no word is created.
        switch (chuPrefab)
        {
            case "a":
                loadGame(0);
                indexChuPrefab = 0;
                break;
            case "b":
                loadGame(1);
                indexChuPrefab = 1;
                break;
            case "A":
                loadGame(2);
                indexChuPrefab = 2;
                break;
            case "B":
                loadGame(3);
                indexChuPrefab = 3;
                break;
            case "c":
                loadGame(4);
                indexChuPrefab = 4;
                break;
            case "C":
                loadGame(5);
                indexChuPrefab = 5;
                break;
            case "d":
                loadGame(6);
                indexChuPrefab = 6;
                break;
            case "D":
                loadGame(7);
                indexChuPrefab = 7;
                break;
            case "e":
                loadGame(8);
                indexChuPrefab = 8;
                break;
            case "E":
                loadGame(9);
                indexChuPrefab = 9;
                break;
            case "f":
                loadGame(10);
                indexChuPrefab = 10;
                break;
            case "F":
                loadGame(11);
                indexChuPrefab = 11;
                break;
            case "g":
                loadGame(12);
                indexChuPrefab = 12;
                break;
            case "G":
                loadGame(13);
                indexChuPrefab = 13;
                break;
            case "h":
                loadGame(14);
                indexChuPrefab = 14;
                break;
            case "H":
                loadGame(15);
                indexChuPrefab = 15;
                break;
            case "i":
                loadGame(16);
                indexChuPrefab = 16;
                break;
            case "I":
                loadGame(17);
                indexChuPrefab = 17;
                break;
            case "j":
                loadGame(18);
                indexChuPrefab = 18;
                break;
            case "J":
                loadGame(19);
                indexChuPrefab = 19;
                break;
            case "k":
                loadGame(20);
                indexChuPrefab = 20;
                break;
            case "K":
                loadGame(21);
                indexChuPrefab = 21;
                break;
            case "l":
                loadGame(22);
                indexChuPrefab = 22;
                break;
            case "L":
                loadGame(23);
                indexChuPrefab = 23;
                break;
            case "m":
                loadGame(24);
                indexChuPrefab = 24;
                break;
            case "M":
                loadGame(25);
                indexChuPrefab = 25;
                break;
            case "n":
                loadGame(26);
                indexChuPrefab = 26;
                break;
            case "N":
                loadGame(27);
                indexChuPrefab = 27;
                break;
            case "p":
                loadGame(28);
                indexChuPrefab = 28;
                break;
            case "P":
                loadGame(29);
                indexChuPrefab = 29;
                break;
            case "q":
                loadGame(30);
                indexChuPrefab = 30;
                break;
            case "Q":
                loadGame(31);
                indexChuPrefab = 31;
                break;
            case "r":
                loadGame(32);
                indexChuPrefab = 32;
                break;
            case "R":
                loadGame(33);
                indexChuPrefab = 33;
                break;
            case "s":
                loadGame(34);
                indexChuPrefab = 34;
                break;
            case "S":
                loadGame(35);
                indexChuPrefab = 35;
                break;
            case "t":
                loadGame(36);
                indexChuPrefab = 36;
                break;
            case "T":
                loadGame(37);
                indexChuPrefab = 37;
                break;
            case "u":
                loadGame(38);
                indexChuPrefab = 38;
                break;
            case "U":
                loadGame(39);
                indexChuPrefab = 39;
                break;
            case "v":
                loadGame(40);
                indexChuPrefab = 40;
                break;
            case "V":
                loadGame(41);
                indexChuPrefab = 41;
                break;
            case "w":
                loadGame(42);
                indexChuPrefab = 42;
                break;
            case "W":
                loadGame(43);
                indexChuPrefab = 43;
                break;
            case "x":
                loadGame(44);
                indexChuPrefab = 44;
                break;
            case "X":
                loadGame(45);
                indexChuPrefab = 45;
                break;
            case "y":
                loadGame(46);
                indexChuPrefab = 46;
                break;
            case "Y":
                loadGame(47);
                indexChuPrefab = 47;
                break;
            case "z":
                loadGame(48);
                indexChuPrefab = 48;
                break;
            case "Z":
                loadGame(49);
                indexChuPrefab = 49;
                break;
            case "o":
                loadGame(50);
                indexChuPrefab = 50;
                break;
            case "O":
                loadGame(51);
                indexChuPrefab = 51;
                break;
        }
    }

    /// <summary>
    /// Advances to the next net. With three children under the word's second child, the first two
    /// calls hide net n and show net n+1 in all four groups, and the third call ends the round.
    /// Each group must have at least as many children as that second child.
    /// </summary>
    public void CheckPointDone()
    {
        boolDragCheck      = false;   
        // The result is -1 when that container has no children.
        IndexXoaLine       = word.transform.GetChild(0).GetChild(1).childCount - 1;
        pointCheckDone     = false;

        HoanThanhXongNet++;

        

        // Checked after the increment. At most one of the two ifs can match, and once the round
        // has ended, further calls exceed the count and match neither.
        if (HoanThanhXongNet < word.transform.GetChild(1).transform.childCount)
        {
            word.transform.GetChild(0).GetChild(0).GetChild(netCurrent).gameObject.SetActive(false);
            word.transform.GetChild(0).GetChild(0).GetChild(netCurrent + 1).gameObject.SetActive(true);

            word.transform.GetChild(1).GetChild(netCurrent).gameObject.SetActive(false);
            word.transform.GetChild(1).GetChild(netCurrent + 1).gameObject.SetActive(true);

            word.transform.GetChild(2).GetChild(netCurrent).gameObject.SetActive(false);
            word.transform.GetChild(2).GetChild(netCurrent + 1).gameObject.SetActive(true);

            word.transform.GetChild(3).GetChild(netCurrent).gameObject.SetActive(false);
            word.transform.GetChild(3).GetChild(netCurrent + 1).gameObject.SetActive(true);

            netCurrent++;
        }
        
        // The last net is done. The net is hidden, its leftover children are destroyed and the
        // round counter moves on before the result is stored.
        if (HoanThanhXongNet == word.transform.GetChild(1).transform.childCount)
        {
            roundHienTai ++;

            word.transform.GetChild(0).GetChild(0).GetChild(netCurrent).gameObject.SetActive(false);
            word.transform.GetChild(1).GetChild(netCurrent).gameObject.SetActive(false);
            word.transform.GetChild(2).GetChild(netCurrent).gameObject.SetActive(false);
            word.transform.GetChild(3).GetChild(netCurrent).gameObject.SetActive(false);
            foreach (Transform item                  in word.transform.GetChild(0).GetChild(1))
                Destroy(item.gameObject);

            
           
            // Color change, scale up and scale back each take 0.3 seconds, 0.9 seconds in total,
            // which matches the wait in NextRoundAndGameOver.
            Sequence sq = DOTween.Sequence();
            sq.Append(word.transform.GetChild(0).GetComponent<Image>().DOColor(new Color32(0, 192, 219, 255), .3f));
            sq.Append(word.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f));
            sq.Append(word.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f));

            
            Debug.Log("Diem Game 6: " + Diem);
            
            // Both timer tweens are killed so their OnComplete cannot advance the round a second
            // time. This covers both first-phase and second-phase tweens, since the slots always
            // hold the current pair.
            if (tweenTime[0].IsPlaying())
            {
                tweenTime[0].Kill();
                tweenTime[1].Kill();
            }

            StartCoroutine(NextRoundAndGameOver());
            
        }
    } 

    /// <summary>
    /// After 0.9 seconds, records the round just finished under its one-based number (finishing
    /// round index 0 stores key "1"), then either loads the next round or finalizes. The
    /// ContainsKey guard keeps an existing key from being added twice.
    /// </summary>
    private IEnumerator NextRoundAndGameOver()
    {
        
        yield return new WaitForSeconds(0.9f);
        if (roundHienTai < data.answers.Count)
        {
            if (!APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(roundHienTai.ToString()))
                APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(roundHienTai.ToString(), CreateInfoPerRound(chuPrefab, Diem));
            
            // loadGame now reads data.answers[roundHienTai] for the new round.
            loadGame(indexChuPrefab);
            
        }
        else
        {
            if (!APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(roundHienTai.ToString()))
                APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(roundHienTai.ToString(), CreateInfoPerRound(chuPrefab, Diem));
            
            // Only the last round's Diem becomes the step's point.
            APIRequest.instance.upPoint.steps[gameId.ToString()].point       = Diem;
            //Thoi gian choi
            isCheckTime = false;
            // For example, 42.6 seconds of play is stored as 43.
            APIRequest.instance.upPoint.steps[gameId.ToString()].time      = Mathf.RoundToInt(timePlay);
            APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame  = "Game Number";
            
            
            if (!string.IsNullOrEmpty(data.video))
            {
                VideoPlayer            videoPlayer            = videoNen.GetComponent<VideoPlayer>();
                videoPlayer.Stop();
                // Stops playback and frees the render texture the background video drew into.
                videoPlayer.targetTexture.DiscardContents();
                videoPlayer.targetTexture.Release();
                
            }

            // Hands control to the parent manager for the next step.
            gameManager.NextStep(gameId);
            Debug.Log("DONE GAME VIET CHU");
            
        }
    }
    

    /// <summary>
    /// Makes the given texture active, clears its color and depth to transparent, and then restores
    /// the previously active texture so other rendering keeps its target.
    /// </summary>
    public void ClearOutRenderTexture(RenderTexture renderTexture)
    {
        RenderTexture rt = RenderTexture.active;
        RenderTexture.active          = renderTexture;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = rt;
    }
    
    /// <summary>
    /// Dùng cho mỗi lần Load lại phần chữ mới
    /// </summary>
    void loadGame(int indexWord)
    {
        
        // Reading .Value requires the current answer to have an id.
        int idStep = data.answers[roundHienTai].id.Value;
        Diem                                      =  100;
        boolDragCheck                             =  false;
        // Destroy takes effect at the end of the frame, while the new word is instantiated
        // immediately.
        if (word != null)   
            Destroy(word);

        word = Instantiate(listObjectWordPrefab[indexWord], transform);
        // Index 1 keeps child 0 of this transform in place, since InstantiateCharacter parents
        // characters to child 0.
        word.transform.SetSiblingIndex(1);
        // Every image under each net group gets the sprite named "0" from the "step{idStep}" list.
        // First throws if no such sprite exists.
        for (int i = 0; i < word.transform.GetChild(1).childCount; i++)
        {
            foreach (Transform item                  in word.transform.GetChild(1).GetChild(i))
                item.GetComponent<Image>().sprite =
                    GameDataPool.resources[gameId.ToString()].allSprite[$"step{idStep}"].First(a =>
                        a.resourceName.Equals("0")).sprite;
        }

        // Character ids are one-based round numbers, so round index 0 spawns characters with id 1.
        InstantiateCharacter(roundHienTai + 1);
        StartCoroutine(PlayGame());
    }

    /// <summary>
    /// Runs for a single frame. The timing lives in tweens: the bar stays hidden for the first 15
    /// seconds, then refills and is shown for another 15 seconds, after which the round times out.
    /// </summary>
    private IEnumerator PlayGame()
    {
        
        
        int idStep = data.answers[roundHienTai].id.Value;
        netCurrent         =  0;
        IndexXoaLine       = -1;
        HoanThanhXongNet   =  0;
        Progress.transform.GetChild(0).GetComponent<Slider>().value = 1;
        Progress.transform.GetChild(1).GetComponent<Slider>().value = 1;
        // For example, round index 0 with 5 answers shows "1/5".
        Round.text         = (roundHienTai + 1) + "/" + data.answers.Count;
        
        //AUDIO
        SoundManager.instance.fxSource.clip = GameDataPool.resources[gameId.ToString()].allAudio[$"step{idStep}"].First(a => a.resourceName.Equals("0")).audio;
        // The fx source is preloaded with the step clip named "0", and the "audio" clip whose name
        // equals idStep plays now.
        SoundManager.instance.PlayClip(GameDataPool.resources[gameId.ToString()].allAudio[$"audio"].First(a => a.resourceName.Equals(idStep.ToString())).audio);
        // Runs after loadGame has spawned the characters, so listCharacter matches the same id
        // filter playAniWaiting uses.
        playAniWaiting();


        //Chạy đếm thời gian 15s hoặc 30s
        //Khai bao tween time
        Progress.SetActive(false);
        tweenTime[0] = Progress.transform.GetChild(0).GetComponent<Slider>().DOValue(0, 15f);
        // Only this tween carries the completion callback. Both tweens last 15 seconds, so they
        // end together.
        tweenTime[1] = Progress.transform.GetChild(1).GetComponent<Slider>().DOValue(0, 15f).OnComplete(() =>
        {
            // The second phase shows the bar, replays the prompt audio and refills both sliders
            // before starting new tweens.
            Progress.SetActive(true);
            SoundManager.instance.PlayClip(GameDataPool.resources[gameId.ToString()].allAudio[$"audio"].First(a => a.resourceName.Equals(idStep.ToString())).audio);
            Progress.transform.GetChild(0).GetComponent<Slider>().value = 1;
            Progress.transform.GetChild(1).GetComponent<Slider>().value = 1;
            
                tweenTime[0] = Progress.transform.GetChild(0).GetComponent<Slider>().DOValue(0, 15f);
                tweenTime[1] =  Progress.transform.GetChild(1).GetComponent<Slider>().DOValue(0, 15f).OnComplete(() =>
                {
                    // The time ran out. The round advances with Diem 0 and is recorded
                    // immediately, without the 0.9-second celebration that CheckPointDone adds.
                    roundHienTai ++;
                    Diem = 0;
                    
                    if (roundHienTai < data.answers.Count)
                    {
                        if (!APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(roundHienTai.ToString()))
                            APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(roundHienTai.ToString(), CreateInfoPerRound(chuPrefab, Diem));
                        loadGame(indexChuPrefab);
                        
                    }
                    else
                    {
                        if (!APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(roundHienTai.ToString()))
                            APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(roundHienTai.ToString(), CreateInfoPerRound(chuPrefab, Diem));
            
                        // The final point is 0 on this path.
                        APIRequest.instance.upPoint.steps[gameId.ToString()].point       = Diem;
                        //Thoi gian choi
                        isCheckTime                                                    = false;
                        APIRequest.instance.upPoint.steps[gameId.ToString()].time      = Mathf.RoundToInt(timePlay);
                        APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame  = "Game Number";
                
                        gameManager.NextStep(gameId);
                        
                    }
                
                });
            
        });
        // The coroutine ends here, and the tweens keep running on their own.
        yield return null;
    }
    
    /// <summary>
    /// Hàm load Character
    /// </summary>

    void InstantiateCharacter(int round)
    {
        // Clears the previous round's characters. Each character whose id equals round is spawned
        // at its first local position with z set to -1. Each "idle" entry loops its animation,
        // sets the scale and may move the character to its first target over 2 seconds, so the
        // last idle entry's scale wins.
        foreach (var item in listCharacter)
            Destroy(item);
        listCharacter = new List<GameObject>();
        foreach (var item in data.characters)
            if (item.id == round)
            {
                // Characters are parented to this transform's first child, which
                // SetSiblingIndex(1) in loadGame keeps in place.
                var itemCharacter = Instantiate(gameManager.listCharacter[ReturnIndexOfACharacter(item.code)],
                    transform.GetChild(0));
                itemCharacter.transform.localPosition =
                    new Vector3(item.localPos[0].x, item.localPos[0].y, -1);
                listCharacter.Add(itemCharacter);
                for (int i = 0; i < item.resource.Count; i++)
                {
                    var anims = item.resource;
                    if (anims[i].status == "idle")
                    {
                        itemCharacter.GetComponent<SkeletonGraphic>().AnimationState
                            .SetAnimation(0, anims[i].action, true);
                        itemCharacter.transform.localScale = Vector3.one * anims[i].scale;
                        if (anims[i].targetPos != null && anims[i].targetPos.Count > 0)
                            itemCharacter.transform.DOLocalMove(anims[i].targetPos[0], 2);
                    }
                }
            }
    }
    
    /// <summary>
    /// Starts one coroutine per character of the current round. countList is the character's
    /// position among the matches, the same order in which InstantiateCharacter appended them to
    /// listCharacter.
    /// </summary>
    public void playAniWaiting()
    {
        int countList = 0;
        foreach (var item in data.characters)
            if (item.id == roundHienTai + 1)
            {
                cortinWaiting = StartCoroutine(_playAniWaiting(item, countList));
                countList++;
            }
    }

    /// <summary>
    /// Plays each "waiting" entry in order without looping, waiting for each Spine animation to
    /// complete before starting the next.
    /// </summary>
    private IEnumerator _playAniWaiting(Character item, int index)
    {
        var anims = item.resource;
        for (int i = 0; i < anims.Count; i++)
        {
            if (anims[i].status == "waiting")
            {
                var temp = listCharacter[index].GetComponent<SkeletonGraphic>().AnimationState
                    .SetAnimation(0, anims[i].action, false);

                listCharacter[index].transform.localScale = Vector3.one * anims[i].scale;
                if (anims[i].targetPos != null && anims[i].targetPos.Count > 0)
                    listCharacter[index].transform.DOLocalMove(anims[i].targetPos[0], 2);

                yield return (new WaitForSpineAnimationComplete(temp));
            }
        }
    }
    
    public void PlayAudioOnPointerDown()
    {
        int idStep                        = data.answers[roundHienTai].id.Value;
        // Plays the current round's step clip named "0", the same clip PlayGame loads into
        // fxSource.
        SoundManager.instance.PlayClip(GameDataPool.resources[gameId.ToString()].allAudio[$"step{idStep}"].First(a => a.resourceName.Equals("0")).audio);
    }
    
    private int ReturnIndexOfACharacter(string codeName)
    {
        // Enum.Parse throws if codeName is not a member name. The enum's integer value is used as
        // the index into gameManager.listCharacter, so both must list characters in the same
        // order.
        CharacterID.TypeChar wantedEnum = (CharacterID.TypeChar) Enum.Parse(typeof(CharacterID.TypeChar), codeName);
        return (int) wantedEnum;
    }
    
    InfoPerRound CreateInfoPerRound(string contentString, int point)
    {
        // Pairs the round's letter with the points it earned, to be stored in upPoint results.
        return new InfoPerRound()
        {
            content = contentString,
            point = point
        };
    }
}
