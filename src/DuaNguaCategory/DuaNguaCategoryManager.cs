/*
 * Runs a three-lane runner round on a Unity UI canvas, where the player moves between lanes by tap
 * or vertical swipe while answer objects (one per picked content item) and pooled objects spawn at
 * random lanes on timers. Start picks the round's content without repeats and builds the answer
 * objects. TurnLoad and ReadContent then play an intro that ends on a guide screen, and the first
 * click hides it and switches the EduMiniGame controller to gameplay, which unlocks spawning in
 * Update and the time limit in LateUpdate. Each collected answer marks its slot in
 * checkCollectionbox and animates the collection box; collecting all of them, or running out of
 * time, reports the result and spawns a finish line. CrarkFinishLine then stops the background
 * tweens and shows an ending popup whose rival scores are built around the player's coin count.
 * canSpawn and canChangeLane are the shared gates that the intro, the delays and the ending switch
 * on and off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniGameFrameWork;
using DG.Tweening;
using TMPro;
using System.Linq;

namespace DuaNguaCategory
{
    public class DuaNguaCategoryManager : MonoBehaviour
    {
        [Header("Lane Valua-don't change")]
        [SerializeField]private int currentLane=1;
        /// <summary>
        /// Gate for InputControlCheck; cleared by the intro, by every DelayChaneLane run and by the
        /// ending.
        /// </summary>
        [SerializeField]private bool canChangeLane=true;
        [SerializeField]private float timeChangeLane=1;
        [SerializeField] private float delayChangeLaneTime = 0.8f;

        [Header("number of content will have on the game")]
        public int turnConten;
        public ContentInfo[] allContentData;
        [System.Serializable]
        public class ContentInfo
        {
            public string content;
            public AudioClip audioContent;
            public Sprite contentSprites;
        }

        [Header("list parent to control per turn..")]
        [SerializeField] private Transform ObjSpawnParent;

        [Header("Ending Popup.. fisrt one is player other is fake player")]
        public GameObject popupEnding;
        /// <summary>
        /// Index 0 is the player's entry and the rest are rivals; their editor positions become the
        /// leaderboard slots.
        /// </summary>
        public DuaNguaCategoryEndingPlayerInfo[] playerStart;
        /// <summary>
        /// Slot positions captured in Awake before anything moves; slot 0 is where the highest
        /// score is placed.
        /// </summary>
        private Vector3[] leaderboardRects;

        [Header("Prefab.. this is constain valua")]
        [SerializeField] private GameObject finishObjPrefab;

        [Header("Don't change.. this is constain valua")]
        [SerializeField] private Transform[] ListInstanObjTranform;
        [SerializeField] private Transform backgroundTranform;
        [SerializeField]private RectTransform[] checkpoinMoveTranforms;

        public Transform boxCoinCollect;
        [SerializeField] private float timeCoinFly = 1f;
        [SerializeField]private Text coinText;
        /// <summary>
        /// Running coin total, shown through coinText and reused as the base for the rival scores
        /// at the end.
        /// </summary>
        private int myCoin = 0;

        private bool canSpawn=true;

        /// <summary>
        /// Background loop tweens; EndingAction kills each one so the scenery stops moving.
        /// </summary>
        public ActionSequence bgloopSequence;
    
        private DuaNguaCategoryPlayer player;

        [Header("controler Check")]
        [SerializeField]private float deadZone;
        [SerializeField]private Vector3 startPos;
        [SerializeField] private Vector3 endPos;

        [Header("Time setup!")]
        [SerializeField]private float timeLimit;
        [SerializeField]private float startShowCountdownTime;

        [Header("Delay time setup.. ")]
        [SerializeField]private float timeDelayStun;
        [SerializeField]private float timeDelayCorrect;
        [SerializeField]private float timeDelayStartInstanObj = 4f;
        [SerializeField]private float delayBetweenObjCorrect = 2;
        [SerializeField]private float delayBetweenObjWrong = 3;

        [Header("pooler")]
        public List<ObjectPoolItem> itemsToPool;
        /// <summary>
        /// Filled in Start with inactive clones; GetPooledObject looks them up by the clone's name.
        /// </summary>
        public List<GameObject> pooledObjects;  
        
        private MoveState moveState = MoveState.none;

        /// <summary>
        /// Lane picked by the InputLane methods; a tap moves the player straight to it.
        /// </summary>
        [SerializeField]private int inputLane;
        [SerializeField]private int objWillInstan=4;
        [SerializeField]private int objInstanObstacleOneTime=2;

        public bool backgroundMove=false;
        public float groundMovespeed;

        /// <summary>
        /// Seconds of spawn-enabled gameplay between answer spawns, counted in spawnTimer.
        /// </summary>
        public float timeBettwenPoolingAnswear;
        /// <summary>
        /// Seconds between pooled-object spawns, counted in poolingTimer.
        /// </summary>
        public float timeBettwenPoolingObj;
        [SerializeField] private float delayEnding = 2;
        [SerializeField] private float delayEndingAnim = 2;
        [SerializeField] private float delayChangeLeaderboadRank=.5f;

        /// <summary>
        /// Answers still to be collected this round; it reaching zero ends the round.
        /// </summary>
        private int numberOfContentTurn;
        /// <summary>
        /// One flag per entry of listContent, true once that item has been collected.
        /// </summary>
        private List<bool> checkCollectionbox = new List<bool>();
        [SerializeField] private float hightBoxCollectionMove=100f;
        [SerializeField] private float timeShowBoxCollection=1f;
        private List<string> listContentWillSpwan = new List<string>(0);
        [SerializeField]private float gameTimer=0f;
        private bool isStarCounDownTimer = false;
        [SerializeField] private string[] listContent;
        /// <summary>
        /// Answer objects not yet collected; GetAnswear removes entries, so SpwamAnswear only
        /// cycles through the ones still missing.
        /// </summary>
        [SerializeField] private List<DuaNguaCategoryAnswear> listAswear;
        [SerializeField] private Image[] collectImage;
        [SerializeField] private AudioClip[] listAudioContent;
        [SerializeField] private Sprite[] correctSprites;
        [SerializeField] private GameObject answearPrefab;
        [SerializeField] private RectTransform boxCollectionRect;

        public AudioSource effectAudioSource;
        public ParticleSystem correctPartical;
        public AudioClip correct;

        /// <summary>
        /// Resting position of the collection box; it stays hidden above this by
        /// hightBoxCollectionMove except while a collection is shown.
        /// </summary>
        private Vector2 originBoxCollectionPos;

        EduMiniGame eduGameController = null;

        /// <summary>
        /// Looks up the player and the parent controller, and stores the leaderboard slot positions
        /// before the popup is hidden.
        /// </summary>
        private void Awake()
        {
            player=GetComponentInChildren<DuaNguaCategoryPlayer>();
            List<Vector3> poses= new List<Vector3>();
            for (int i = 0; i < playerStart.Length; i++)
            {
                poses.Add(playerStart[i].gameObject.GetComponent<RectTransform>().anchoredPosition);
            }
            leaderboardRects = poses.ToArray();
            popupEnding.SetActive(false);
            eduGameController = GetComponentInParent<EduMiniGame>();
        }

        [SerializeField] public Image[] listImgContenIntro;
        [SerializeField] public Text[] listTextContenIntro;

        /// <summary>
        /// Order matters here: RandomContent needs the controller found in Awake, and it starts the
        /// intro, so the pool is built while the intro is still running.
        /// </summary>
        private void Start()
        {
            intro.SetActive(false);
            guilding.SetActive(false);
            coinText.text = myCoin.ToString();

            RandomContent();

            for (int i = 0; i < checkpoinMoveTranforms.Length; i++)
            {
                // Flattens each lane checkpoint to z = 0 while keeping its x and y.
                checkpoinMoveTranforms[i].anchoredPosition3D = new Vector3(checkpoinMoveTranforms[i].anchoredPosition3D.x, checkpoinMoveTranforms[i].anchoredPosition3D.y, 0f);

            }
            // Creates amountToPool inactive clones per pool entry under this object.
            pooledObjects = new List<GameObject>();
            foreach (ObjectPoolItem item in itemsToPool)
            {
                for (int i = 0; i < item.amountToPool; i++)
                {
                    GameObject obj = Instantiate(item.objectToPool, transform);
                    obj.SetActive(false);
                    pooledObjects.Add(obj);
                }
            }
        }

        /// <summary>
        /// Draws the round's content at random without repeats, fills the parallel arrays
        /// listContent, listAudioContent and correctSprites, and builds one inactive answer object
        /// per item before starting the turn.
        /// </summary>
        public void RandomContent()
        {
            listContent = new string[turnConten];
            listAudioContent = new AudioClip[turnConten];
            correctSprites = new Sprite[turnConten];

            List<Image> imgs = new List<Image>();
            imgs = boxCollectionRect.GetComponentsInChildren<Image>().ToList();
            // GetComponentsInChildren also returns an Image on the box itself, listed first, so it
            // is dropped to leave only the slot images.
            if (imgs[0].gameObject == boxCollectionRect.gameObject)
            {
                imgs.RemoveAt(0);
            }
            collectImage = imgs.ToArray();

            List<ContentInfo> allContenDataTemp = allContentData.ToList();
            for (int i = 0; i < turnConten; i++)
            {
                // Removing each pick from the copy makes every draw unique; with 5 items and
                // turnConten 3, draws come from 5, then 4, then 3 entries.
                int num = UnityEngine.Random.Range(0, allContenDataTemp.Count);
                listContent[i] = allContenDataTemp[num].content;
                listAudioContent[i] = allContenDataTemp[num].audioContent;
                correctSprites[i] = allContenDataTemp[num].contentSprites;
                allContenDataTemp.RemoveAt(num);
            }

            string listTurncontTemp = listContent[0];
            for (int j = 1; j < listContent.Length; j++)
            {
                listTurncontTemp += ", " + listContent[j];
            }
            // The controller receives the items as one comma-separated string, for example "cat,
            // dog, fish".
            eduGameController.mListTurnContents[0] = listTurncontTemp;


            // collectImage, listImgContenIntro and listTextContenIntro each need at least
            // turnConten entries, because they are indexed in step with the content arrays.
            for (int i = 0; i < correctSprites.Length; i++)
            {
                collectImage[i].sprite = correctSprites[i];
                collectImage[i].SetNativeSize();

                // Answers start inactive under the spawn parent; SpwamAnswear activates them one
                // at a time.
                GameObject answear = Instantiate(answearPrefab, Vector3.zero, Quaternion.identity, ObjSpawnParent);
                answear.SetActive(false);

                DuaNguaCategoryAnswear temp = answear.GetComponent<DuaNguaCategoryAnswear>();
                temp.content = listContent[i];
                temp.contentImg.GetComponent<Image>().sprite = correctSprites[i];
                temp.contentImg.GetComponent<Image>().SetNativeSize();
                listAswear.Add(temp);

                listContentWillSpwan.Add(temp.content);

                listImgContenIntro[i].sprite = correctSprites[i];
                listImgContenIntro[i].SetNativeSize();
                listTextContenIntro[i].text = listContent[i];


            }
            TurnLoad();
        }

        /// <summary>
        /// Resets the per-round state, including the collected flags, the remaining count and the
        /// timer, hides the collection box, and starts the intro.
        /// </summary>
        public void TurnLoad()
        {
            checkCollectionbox.Clear();
            for (int i = 0; i < listContent.Length; i++)
            {
                checkCollectionbox.Add(false);
            }

            isStarCounDownTimer = true;
            gameTimer = 0;

            numberOfContentTurn = listContent.Length;

            // The box's current position is kept as the resting point before it is pushed up out
            // of view.
            originBoxCollectionPos = boxCollectionRect.anchoredPosition;
            boxCollectionRect.anchoredPosition = new Vector2(originBoxCollectionPos.x, originBoxCollectionPos.y + hightBoxCollectionMove);
            StartCoroutine(ReadContent());
        }
        [SerializeField] private AudioClip collectVoice;
        [SerializeField] private AudioClip endIntroVoice;
        [SerializeField] private float delayBetweenVoice;
        [SerializeField] private bool readContentStart = false;
        [SerializeField] GameObject intro;

        [SerializeField] GameObject guilding;
        Coroutine delayCoroutine;

        /// <summary>
        /// Blocks spawning and lane changes, shows the intro, optionally voices each item while
        /// pulsing its picture, then swaps the intro for the guide screen. Neither gate is reopened
        /// here; HideGuilding does that.
        /// </summary>
        IEnumerator ReadContent()
        {
            
            canChangeLane = false;
            intro.SetActive(true);
            intro.transform.DOScale(Vector3.one, .5f);
            canSpawn = false;

            // When false, the intro only scales in and straight back out, with no voices.
            if (readContentStart)
            {
                if (collectVoice != null)
                {
                    effectAudioSource.PlayOneShot(collectVoice);
                    yield return new WaitForSeconds(collectVoice.length);
                }
                yield return new WaitForSeconds(delayBetweenVoice);
                for (int i = 0; i < listAudioContent.Length; i++)
                {
                    effectAudioSource.PlayOneShot(listAudioContent[i]);
                    listImgContenIntro[i].gameObject.transform.DOPunchScale(new Vector3(.5f, .5f, .5f), 1);
                    // Each item waits for its own clip length plus delayBetweenVoice; a null clip
                    // in listAudioContent would throw here.
                    yield return new WaitForSeconds(listAudioContent[i].length + delayBetweenVoice);
                }
            }

            intro.transform.DOScale(Vector3.zero, .5f);
            yield return new WaitForSeconds(.5f);
            intro.SetActive(false);
            // The guide screen stays up until the first mouse press in Update.
            guilding.SetActive(true);
        }

        /// <summary>
        /// Ends the intro phase: reopens spawning and lane changes, starts the run animation, and
        /// puts the controller into gameplay, which Update and LateUpdate both wait for.
        /// </summary>
        private void HideGuilding()
        {
            canSpawn = true;
            canChangeLane = true;
            guilding.SetActive(false);
            player.SetAnim("run");
            eduGameController.SetState(GameState.State_GamePlay);

        }

        /// <summary>
        /// Clones are matched by their full object name, which includes the "(Clone)" suffix Unity
        /// adds on Instantiate.
        /// </summary>
        public GameObject GetPooledObject(string name)
        {
            //1. loop through the pool.. return the first inactive found, with the same tag
            for (int i = 0; i < pooledObjects.Count; i++)
            {
                if (pooledObjects[i].activeInHierarchy == false && pooledObjects[i].name == name)
                {
                    return pooledObjects[i];
                }
            }

            //2. look for an item able to expand
            foreach (ObjectPoolItem item in itemsToPool)
            {
                if (item.objectToPool.name == name && item.shouldExpand)
                {
                    //we found an item that should expand + matches the desired tag!
                    GameObject obj = Instantiate(item.objectToPool, transform);
                    obj.SetActive(false);
                    pooledObjects.Add(obj);
                    return obj;
                }
            }

            // This returns null when no inactive match exists and the item may not expand.
            // SpawnObj skips that tick when it gets null.
            return null;
        }

        /// <summary>
        /// Adds to the total right away but only refreshes the text at the peak of the 0.25 s
        /// pulse, in UpdateCoinAnim.
        /// </summary>
        public void UpdateCoin(int coin)
        {
            myCoin += coin;
            coinText.transform.DOScale(new Vector3(1.2f,1.2f,1f), .25f).OnComplete(UpdateCoinAnim);
        }

        private void UpdateCoinAnim()
        {
            coinText.text = myCoin.ToString();
            coinText.transform.DOScale(Vector3.one, .25f);
        }

        /// <summary>
        /// Records one collected answer: it counts down the remaining items, marks the matching
        /// slot, starts its box animation, drops the answer from rotation and hides it.
        /// </summary>
        public void GetAnswear(DuaNguaCategoryAnswear info)
        {
            // Extra collections after the round is complete are ignored.
            if (numberOfContentTurn <= 0)
            {
                return;
            }

            numberOfContentTurn--;
            // The last answer stops spawning and zeroes the timer; the round ends later, when
            // BoxcollectionUpdate finishes.
            if (numberOfContentTurn == 0)
            {
                canSpawn = false;
                gameTimer = 0;
            }

            // Marks only the first unmarked slot with this content, so duplicate content strings
            // fill separate slots.
            for (int i = 0; i < listContent.Length; i++)            //corect
            {
                if(info.content == listContent[i] && checkCollectionbox[i]==false)
                {
                    checkCollectionbox[i] = true;
                    StartCoroutine(BoxcollectionUpdate(i));
                    break;
                }
            }

            // Removing the collected answer keeps SpwamAnswear from showing it again.
            for (int i = 0; i < listAswear.Count; i++)
            {
                if (info.content == listAswear[i].content)
                {
                    listAswear.RemoveAt(i);
                    break;
                }
            }
            

            info.gameObject.SetActive(false);
        }

        /// <summary>
        /// Box feedback: slide in 0.5 s, pulse the slot 0.25 s up and 0.25 s back, wait
        /// timeShowBoxCollection, slide out 0.5 s. With the default of 1 s this runs about 2.25 s
        /// before it checks whether the round is over.
        /// </summary>
        IEnumerator BoxcollectionUpdate(int index)
        {
            Vector2 oldScale = collectImage[index].transform.localScale;

            effectAudioSource.PlayOneShot(correct);
            boxCollectionRect.DOAnchorPos(originBoxCollectionPos, .5f);
            yield return new WaitForSeconds(.5f);

            effectAudioSource.PlayOneShot(listAudioContent[index]);
            collectImage[index].transform.DOScale(new Vector2(1.2f, 1.2f), .25f);
            yield return new WaitForSeconds(.25f);
            // Restores full colour and the item's sprite on the slot to show it as collected.
            collectImage[index].sprite = correctSprites[index];
            collectImage[index].color = Color.white;
            collectImage[index].transform.DOScale( oldScale, .25f);

            if (correctPartical != null)
            {
                correctPartical.gameObject.transform.position =collectImage[index].gameObject.transform.position;
                correctPartical.Play();
            }


            yield return new WaitForSeconds(timeShowBoxCollection);
            boxCollectionRect.DOAnchorPos(new Vector2(originBoxCollectionPos.x, originBoxCollectionPos.y + hightBoxCollectionMove), .5f);
            yield return new WaitForSeconds(.5f);

            // This is read after the animation, so the round ends only once the last item's
            // feedback has played.
            if(numberOfContentTurn == 0)
            {
                NextTurn(false);
            }
        }

        /// <summary>
        /// Reports the round to the controller, counting it as correct unless it timed out, then
        /// starts the ending.
        /// </summary>
        public void NextTurn(bool timeOut)
        {
            if (timeOut == true)
            {
                
                eduGameController.OnRecievePlayerAnswer(false, Vector3.zero,false);
            }
            else
            {
                eduGameController.OnRecievePlayerAnswer(true, Vector3.zero, false);
            }
            StartCoroutine(EndingGame());
        }

        /// <summary>
        /// Stops spawning, waits delayEnding, then places a finish line at the middle spawn point
        /// and gives it this manager through myManager.
        /// </summary>
        private IEnumerator EndingGame()
        {
            canSpawn = false;
            yield return new WaitForSeconds(delayEnding);
            GameObject finishLineObj=Instantiate(finishObjPrefab, ListInstanObjTranform[1].position, Quaternion.identity, ObjSpawnParent);
            finishLineObj.GetComponentInChildren<DuaNguaCategoryFinishObj>().myManager = this;
        }

        public void CrarkFinishLine()
        {
            StartCoroutine(EndingAction());
        }

        /// <summary>
        /// Ending sequence: centers the player over 2 s, plays the celebration, stops the
        /// background and player audio, then opens the popup with collected items and a
        /// leaderboard.
        /// </summary>
        private IEnumerator EndingAction()
        {

            canChangeLane = false;
            player.GetComponent<RectTransform>().DOLocalMoveX(0f, 2f);
            yield return new WaitForSeconds(2f);
            player.SetAnim("bravo");

            for (int i = 0; i < bgloopSequence.mListAction.Count; i++)
            {
                bgloopSequence.mListAction[i].GetTween().Kill(false);
            }

            player.StopMyAudio();

            yield return new WaitForSeconds(delayEndingAnim);
            player.SetAnim("idle");

            popupEnding.SetActive(true);
            popupEnding.transform.DOScale(Vector3.zero, 0f);
            popupEnding.transform.DOScale(Vector3.one, 1f);

            // Every item is listed, but the pictures of items that were not collected are hidden.
            for (int i = 0; i < correctSprites.Length; i++)
            {
                listAnswearCollect[i].sprite = correctSprites[i];
                listAnswearCollect[i].SetNativeSize();
                listTextCollect[i].text=listContent[i];

                if (!checkCollectionbox[i])
                {
                    listAnswearCollect[i].gameObject.SetActive(false);
                }
            }

            // The player is first drawn in the last slot, so the later moves can show it climbing.
            playerStart[0].myRect.anchoredPosition=leaderboardRects[playerStart.Length-1];
            playerStart[0].coinText.text = myCoin.ToString();
            int myNumber = myCoin;

            int countCollect = 0;
            for (int i = 0; i < checkCollectionbox.Count; i++)
            {
                if(checkCollectionbox[i]==true)
                {
                    countCollect++;
                }
            }
            // All collected: rivals take slots 0, 1 and so on with scores falling by 1 to 4 each,
            // skipping any drop that would reach zero. With 10 coins and draws of 3 then 2, rivals
            // show 7 and 5.
            if(countCollect == checkCollectionbox.Count)
            {
                for (int i = 1; i < playerStart.Length; i++)
                {
                    int rand = UnityEngine.Random.Range(1, 5);
                    if(myNumber - rand > 0)
                    {
                        myNumber -= rand;
                    }
                    playerStart[i].myRect.anchoredPosition= leaderboardRects[i-1];
                    playerStart[i].coinText.text = myNumber.ToString();
                }
            }

            // Partial collection with more than one item: the first rival beats the player by 1 to
            // 4 and the others fall from that raised score.
            if (countCollect < checkCollectionbox.Count && countCollect>1)
            {
                for (int i = 1; i < playerStart.Length; i++)
                {
                    int rand = UnityEngine.Random.Range(1, 5);
                    if (i == 1)
                    {
                        playerStart[i].myRect.anchoredPosition = leaderboardRects[i - 1];
                        playerStart[i].coinText.text = (myNumber+=rand).ToString();
                    }
                    else
                    {
                        if (myNumber - rand > 0)
                        {
                            myNumber -= rand;
                        }
                        playerStart[i].myRect.anchoredPosition = leaderboardRects[i - 1];
                        playerStart[i].coinText.text = myNumber.ToString();
                    }

                }
            }

            // At most one item: rival scores rise by 1 to 4 from the last slot upward, so every
            // rival beats the player, who stays last.
            if (countCollect <= 1)
            {
                for (int i = playerStart.Length-1; i >0; i--)
                {
                    int rand = UnityEngine.Random.Range(1, 5);
                    myNumber += (rand);
                    playerStart[i].coinText.text = myNumber.ToString();
                }

                for (int i = 1; i < playerStart.Length; i++)
                {
                    playerStart[i].myRect.anchoredPosition = leaderboardRects[i - 1];
                }
            }

            yield return new WaitForSeconds(1);

            // Needs at least three playerStart entries. With more than one item the player moves
            // to slot 1 and rival 2 drops to slot 2; if every item was collected, the player then
            // moves to slot 0 and rival 1 to slot 1.
            if (countCollect > 1)
            {
                playerStart[0].myRect.DOAnchorPos(leaderboardRects[1], delayChangeLeaderboadRank);
                playerStart[2].myRect.DOAnchorPos(leaderboardRects[2], delayChangeLeaderboadRank);
                yield return new WaitForSeconds(delayChangeLeaderboadRank);
                if (countCollect == checkCollectionbox.Count)
                {
                    playerStart[0].myRect.DOAnchorPos(leaderboardRects[0], delayChangeLeaderboadRank);
                    playerStart[1].myRect.DOAnchorPos(leaderboardRects[1], delayChangeLeaderboadRank);
                    yield return new WaitForSeconds(delayChangeLeaderboadRank);
                }
            }

            // The sound only plays if the popup carries an AudioSource.
            AudioSource popupEndingSound = popupEnding.GetComponent<AudioSource>();
            if(popupEndingSound != null)
            {
                popupEndingSound.Play();
            }

            player.SetAnim("idle");
        }

        /// <summary>
        /// Activates one random pooled object on a random lane, skipping the spawn that comes right
        /// after an answer spawn.
        /// </summary>
        public void SpawnObj()
        {
            // The flag is set by SpwamAnswear; clearing it here skips exactly one object spawn.
            if (answearSpawn == true)
            {
                answearSpawn = false;
                return;
            }
            int alt = Random.Range(0, itemsToPool.Count);
            // Pool clones are named after their prefab with "(Clone)" added, so the lookup uses
            // that name; a null result skips this spawn.
            GameObject obstaclObj = GetPooledObject(itemsToPool[alt].objectToPool.name + "(Clone)");
            if (obstaclObj == null)
            {
                return;
            }
            // Lanes 0 to 2; ListInstanObjTranform needs at least three entries.
            int position = Random.Range(0, 3);

            obstaclObj.SetActive(true);

            // Objects with a CoinControler are reset and given their lane's anchored y before they
            // are placed.
            if (obstaclObj.GetComponent<CoinControler>() != null)
            {
                obstaclObj.GetComponent<CoinControler>().ResetStatus();
                obstaclObj.GetComponent<CoinControler>().yPos = ListInstanObjTranform[position].gameObject.GetComponent<RectTransform>().anchoredPosition3D.y;
            }
            obstaclObj.transform.position = ListInstanObjTranform[position].position;
        }

        /// <summary>
        /// Restarts the input lockout for timeDelayStun, replacing any stun or correct delay
        /// already running, and resumes the run animation when it ends.
        /// </summary>
        public void DelayInputStun()
        {
            if(delayCoroutine != null)
            {
                StopCoroutine(delayCoroutine);
            }
            delayCoroutine = StartCoroutine(DelayChaneLane(timeDelayStun,false));
        }

        /// <summary>
        /// Same as DelayInputStun but uses timeDelayCorrect.
        /// </summary>
        public void DelayInputCorrect()
        {
            if(delayCoroutine != null)
            {
                StopCoroutine(delayCoroutine);
            }
            delayCoroutine = StartCoroutine(DelayChaneLane(timeDelayCorrect,false));
        }

        /// <summary>
        /// Blocks lane changes for the given time. When isChanelaneDelay is false it also restarts
        /// the run animation, which the stun and correct delays use.
        /// </summary>
        IEnumerator DelayChaneLane(float time,bool isChanelaneDelay=true)
        {
            canChangeLane = false;
            yield return new WaitForSeconds(time);
            canChangeLane = true;
            if (!isChanelaneDelay)
            {
                player.SetAnim("run");
            }

        }

        /// <summary>
        /// Reads mouse input, and during gameplay advances the two spawn timers while canSpawn
        /// allows it.
        /// </summary>
        private void Update()
        {
            if (UnityEngine.Input.GetMouseButtonDown(0))
            {
                startPos = Input.mousePosition;
                // The mouse release of that same click reaches InputControlCheck with lane changes
                // already enabled.
                if (guilding.active == true)
                {
                    HideGuilding();
                }
            }

            if (UnityEngine.Input.GetMouseButtonUp(0))
            {
                endPos = Input.mousePosition;
                InputControlCheck();
            }

            // Both timers pause whenever canSpawn is false, for example during the intro or after
            // the last answer.
            if (eduGameController.GetGameState() == GameState.State_GamePlay)
            {
                if (spawnTimer < timeBettwenPoolingAnswear)
                {
                    if (canSpawn)
                    {
                        spawnTimer += Time.deltaTime;
                    }
                }
                
                else
                {
                    if (canSpawn)
                    {
                        // spawnTimer is reset only when an answer actually appears, so this
                        // retries every frame until an answer is free.
                        SpwamAnswear();
                    }
                }

                if (poolingTimer < timeBettwenPoolingObj)
                {
                    if (canSpawn)
                    {
                        poolingTimer += Time.deltaTime;
                    }
                }
                else
                {
                    // The object timer resets even when spawning is blocked.
                    poolingTimer = 0;
                    if (canSpawn)
                    {
                        SpawnObj();
                    }

                }
            }
        }

        /// <summary>
        /// Shows the first inactive answer still in listAswear on a random lane. If every remaining
        /// answer is already active, or none remain, nothing is spawned.
        /// </summary>
        private void SpwamAnswear()
        {

            int answearOnPlay = 0;
            bool checkCanSpawn = false;
           
            for (int i = 0; i < listAswear.Count; i++)
            {
                if(listAswear[i].gameObject.active == false)
                {
                    checkCanSpawn = true;
                    answearOnPlay = i;
                    break;
                }
            }

            if(checkCanSpawn == false)  return;

            answearSpawn = true;
            spawnTimer = 0f;
            int position = Random.Range(0, 3);
            listAswear[answearOnPlay].gameObject.transform.position = ListInstanObjTranform[position].position;
            listAswear[answearOnPlay].yPos = ListInstanObjTranform[position].gameObject.GetComponent<RectTransform>().anchoredPosition3D.y;
            listAswear[answearOnPlay].gameObject.SetActive(true);
        }

        /// <summary>
        /// Turns one press and release into a lane move, then locks input for delayChangeLaneTime.
        /// </summary>
        public void InputControlCheck()
        {
            if (canChangeLane == false)
            {
                return;
            }
            // This delay is not stored in delayCoroutine, so the stun and correct delays do not
            // cancel it.
            StartCoroutine(DelayChaneLane(delayChangeLaneTime));


            float yCheckZone = Mathf.Abs(endPos.y - startPos.y);
            // A tap goes straight to the lane chosen through the InputLane methods.
            if (yCheckZone < deadZone)//cham
            {
                currentLane = inputLane;
                moveState = MoveState.none;
                ChangeLane();
            }



            // Mouse y grows upward on screen. With deadZone 50, a press at y 300 and release at y
            // 380 gives 80 > 50 with a positive move, so it counts as up and lane 1 becomes 0.
            // Exactly 50 matches no branch.
            float yMove = endPos.y - startPos.y;
            if (yCheckZone > deadZone && yMove>0)
            {
                moveState = MoveState.up;
                ChangeLane();
            }


            if (yCheckZone > deadZone && yMove < 0)
            {
                moveState = MoveState.down;
                ChangeLane();
            }
        }

        public void InputLane0()
        {
            inputLane = 0;
        }

        public void InputLane1()
        {
            inputLane = 1;
        }

        public void InputLane2()
        {
            inputLane = 2;
        }

        /// <summary>
        /// Tweens the player to the checkpoint of the current lane, stepping one lane for a swipe
        /// and holding still at the edges.
        /// </summary>
        public void ChangeLane()
        {
            switch (moveState)
            {
                case MoveState.none:
                    player.gameObject.GetComponent<RectTransform>().DOLocalMove(checkpoinMoveTranforms[currentLane].anchoredPosition, timeChangeLane);
                    break;
                case MoveState.up:
                    // At lane 0 an up swipe does nothing and moveState stays up until the next
                    // input sets it again.
                    if (currentLane != 0)
                    {
                        currentLane--;
                        player.gameObject.GetComponent<RectTransform>().DOLocalMove(checkpoinMoveTranforms[currentLane].anchoredPosition, timeChangeLane);
                        moveState = MoveState.none;
                    }
                    break;
                case MoveState.down:
                    if (currentLane != 2)
                    {
                        currentLane++;
                        player.gameObject.GetComponent<RectTransform>().DOLocalMove(checkpoinMoveTranforms[currentLane].anchoredPosition, timeChangeLane);
                        moveState = MoveState.none;
                    }
                    break;
                default:            
                    break;
            }
        }

        /// <summary>
        /// Hides both countdown sliders so they can be shown again next time, zeroes the timer, and
        /// ends the round as timed out.
        /// </summary>
        public void GameTimeOut()
        {
            countdownTimeShowed = false;
            mLeftCountdown.gameObject.SetActive(false);
            mRightCountdown.gameObject.SetActive(false); 
            gameTimer = 0;
            NextTurn(true);

        }

        /// <summary>
        /// Counts gameplay time against timeLimit, with 0 or less turning the limit off. It
        /// triggers the timeout and shows the countdown sliders once startShowCountdownTime is
        /// reached.
        /// </summary>
        private void LateUpdate()
        {
            
            if(isStarCounDownTimer == true)
            {
                if (timeLimit > 0)
                {
                    if (gameTimer < timeLimit && eduGameController.GetGameState() == GameState.State_GamePlay)
                    {
                        gameTimer += Time.deltaTime;
                    }

                    if (gameTimer >= timeLimit && eduGameController.GetGameState() == GameState.State_GamePlay)
                    {
                        GameTimeOut();
                    }

                    // Sliders cover only the final stretch: with timeLimit 60 and
                    // startShowCountdownTime 45, both start at 15 and run down to 0.
                    if(gameTimer >= startShowCountdownTime && eduGameController.GetGameState() == GameState.State_GamePlay)
                    {
                        if (countdownTimeShowed == false)
                        {
                            mTotalCountdownTime = timeLimit - startShowCountdownTime;
                            countdownTimeShowed = true;
                            mRightCountdown.maxValue = mTotalCountdownTime;
                            mRightCountdown.value = mTotalCountdownTime;
                            mLeftCountdown.maxValue = mTotalCountdownTime;
                            mLeftCountdown.value = mTotalCountdownTime;
                            mLeftCountdown.gameObject.SetActive(true);
                            mRightCountdown.gameObject.SetActive(true);
                        }
                        UpdateCountdownSlider();
                    }
                }
            }
        }

        [SerializeField] public Image[] listAnswearCollect;
        [SerializeField] public Text[] listTextCollect;

        public Slider mLeftCountdown;
        public Slider mRightCountdown;
        /// <summary>
        /// Set when an answer spawns so that SpawnObj skips its next object.
        /// </summary>
        private bool answearSpawn = false;



        /// <summary>
        /// Seconds of spawn-enabled gameplay since the last answer spawn.
        /// </summary>
        private float spawnTimer;
        [SerializeField] private float poolingTimer;

        private bool countdownTimeShowed;

        private float mTotalCountdownTime;

        /// <summary>
        /// Lowers both sliders by the frame time, clamped to the range from 0 to
        /// mTotalCountdownTime. It runs from the slider value rather than gameTimer, so the two
        /// only stay in step while both advance every frame.
        /// </summary>
        private void UpdateCountdownSlider()
        {
            float timeTemp = mLeftCountdown.value;
            timeTemp -= Time.deltaTime;
            timeTemp = Mathf.Clamp(timeTemp, 0, mTotalCountdownTime);
            mLeftCountdown.value = timeTemp;
            mRightCountdown.value = timeTemp;
        }

    }
}
