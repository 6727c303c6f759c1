/*
 * Fills one reused list cell from an InfolLiveClass record and keeps it current while shown.
 * SetData resets the optional groups through InitItem, binds the cell's button to the item
 * callback, and copies the record into serialized fields. It then shows the time, score or notify
 * group chosen by status, and last calls LoadImage for the title picture. Update runs a per-frame
 * countdown that drives the live icon text. LoadImage, OnDisable and OnDestroy share
 * coroutineLoadImage, so a new load or a disable stops the pending download.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

namespace GameLiveClass
{
    public class ItemTopicLiveClassUser : CellLiveClassView
    {
        [SerializeField] private GameObject Bg;
        [SerializeField] private GameObject ImgTitle;
        [SerializeField] private GameObject IconLive;
        [SerializeField] private Text textTitle;
        [SerializeField] private GameObject groupScore;
        [SerializeField] private GameObject groupTime;

        [SerializeField] private GameObject groupNotify;
        /// <summary>
        /// Child 0 of each star is the object switched on to mark that star earned.
        /// </summary>
        [SerializeField] private GameObject[] listStar;
        [SerializeField] private string description;
        [SerializeField] private int status;
        [SerializeField] private int liveIndex;

        [SerializeField] private string idTopicLiveClass;
        [SerializeField] private string timeStart1;
        [SerializeField] private string timeStart2;
        [SerializeField] private string timeEnd1;
        [SerializeField] private string timeEnd2;
        [SerializeField] private GameObject prepareLive;
        [SerializeField] private GameObject[] liveStates;

        UnityAction<int,Sprite> actionCallback;
        private Coroutine coroutineLoadImage;
        /// <summary>
        /// Sprite built here from a cached file; this cell owns it and destroys it, with its
        /// texture, when a newer one replaces it.
        /// </summary>
        private Sprite loadedSprite;

        /// <summary>
        /// Seconds left before the start, lowered by frame time in Update; it starts at zero.
        /// </summary>
        private float secondsCountDownLiveClass;
        private void Awake()
        {
        }
        private void Update()
        {
            if (gameObject.activeSelf)
            {

                // While at least 1 the value counts down, and at 600 or below the icon shows the
                // remaining time, refreshed every frame. Below 1, each frame sets status to 1 and
                // the label to LIVE.
                if (secondsCountDownLiveClass >= 1)
                {
                    secondsCountDownLiveClass -= Time.deltaTime;
                    if (secondsCountDownLiveClass <= 600)
                    {
                        IconLive.SetActive(true);
                        IconLive.transform.GetChild(0).GetComponent<Text>().text = AgeCalculator.DisplayTime(secondsCountDownLiveClass);
                    }
                }
                else
                {
                    status = 1;
                    IconLive.transform.GetChild(0).GetComponent<Text>().text = "LIVE";
                }
            }
        }
        private void InitItem()
        {
            if (IconLive)
                IconLive.SetActive(false);
            if (groupScore)
                groupScore.SetActive(false);
            if (groupTime)
                groupTime.SetActive(false);
            if (groupNotify)
                groupNotify.SetActive(false);
            // Cells are reused, so anything a previous record switched on is turned off first;
            // unset groups are skipped, but listStar entries are not checked.
            foreach (var star in listStar) star.transform.GetChild(0).gameObject.SetActive(false);
        }

        public override void SetData(InfolLiveClass dataInfo, UnityAction<int,Sprite> actionCallback)
        {
            InitItem();
            this.actionCallback = actionCallback;
            // Removing old listeners keeps a reused cell from also firing for records it showed
            // before. The lambda captures this record and reads the title sprite at click time, so
            // a click during a download passes whatever sprite is showing then.
            GetComponent<Button>()?.onClick.RemoveAllListeners();
            GetComponent<Button>()?.onClick.AddListener(() =>
            {
                actionCallback?.Invoke(dataInfo.id, ImgTitle.GetComponent<ProceduralImage>().sprite);
            });

            textTitle.text = dataInfo.name;
            description = dataInfo.description;
            status = dataInfo.status;
            liveIndex = dataInfo.live_index;
            idTopicLiveClass = dataInfo.id.ToString();
            timeStart1 = dataInfo.start_time_1st;
            timeStart2 = dataInfo.start_time_2nd;
            timeEnd1 = dataInfo.end_time_1st;
            timeEnd2 = dataInfo.end_time_2nd;

            // Convert.ToDateTime throws on a string it cannot parse, leaving the title and fields
            // above already set.
            var time_live_1 = Convert.ToDateTime(timeStart1);
            var time_live_2 = Convert.ToDateTime(timeStart2);
         
            if (prepareLive) prepareLive.SetActive(dataInfo.status == 0 || dataInfo.status == 1);
            SetViewType(dataInfo.view_type);
            // Light gray is the default; only statuses 0 and 1 switch the background to white
            // below.
            Bg.GetComponent<ProceduralImage>().color = new Color32(229, 229, 229, 255);
            
            switch (dataInfo.status)
            {
               
                case 0://sap live
                    groupTime.SetActive(true);
                    // Children 2 and 3 of groupTime hold the two start times as hours and minutes,
                    // e.g. 14:05; GetString reads children back by index.
                    groupTime.transform.GetChild(2).GetComponent<Text>().text = time_live_1.ToString("HH:mm");
                    groupTime.transform.GetChild(3).GetComponent<Text>().text = time_live_2.ToString("HH:mm");
                    Bg.GetComponent<ProceduralImage>().color = new Color32(255, 255, 255, 255);
                    Debug.Log("sap live 0:" + JsonConvert.SerializeObject(dataInfo));
                    break;
                case 1: // dang live
                    groupTime.SetActive(true);
                    groupTime.transform.GetChild(2).GetComponent<Text>().text = time_live_1.ToString("HH:mm");
                    groupTime.transform.GetChild(3).GetComponent<Text>().text = time_live_2.ToString("HH:mm");
                    Bg.GetComponent<ProceduralImage>().color = new Color32(255, 255, 255, 255);
                    IconLive.SetActive(true);
                    Debug.Log("dang live 1:" + JsonConvert.SerializeObject(dataInfo));
                    break;
                case 3://hoan thanh
                    groupScore.SetActive(true);
                    (groupScore.transform.GetChild(0)).GetComponent<Text>().text = dataInfo.num_gift.ToString("N0").Replace(",", ".");
                    // Stars are filled only when the profile holds an average for this id, looked
                    // up by the id as a string; otherwise all stay off from InitItem.
                    if(APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.liveClassInfo != null)
                    {
                        if(APIRequest.instance.profileUser.data.liveClassInfo.avgPoints.ContainsKey("" + dataInfo.id))
                        {
                            // Below 30 lights one star, 30 up to but not including 70 lights two,
                            // and 70 or more lights three, so an average of 45 lights listStar 0
                            // and 1.
                            if (APIRequest.instance.profileUser.data.liveClassInfo.avgPoints["" + dataInfo.id] < 30)
                            {
                                listStar[0].transform.GetChild(0).gameObject.SetActive(true);
                            }
                            else if (30 <= APIRequest.instance.profileUser.data.liveClassInfo.avgPoints["" + dataInfo.id] && APIRequest.instance.profileUser.data.liveClassInfo.avgPoints["" + dataInfo.id] < 70)
                            {
                                listStar[0].transform.GetChild(0).gameObject.SetActive(true);
                                listStar[1].transform.GetChild(0).gameObject.SetActive(true);
                            }
                            else
                            {
                                listStar[0].transform.GetChild(0).gameObject.SetActive(true);
                                listStar[1].transform.GetChild(0).gameObject.SetActive(true);
                                listStar[2].transform.GetChild(0).gameObject.SetActive(true);
                            }
                        }
                        
                    }
                   
                    break;
                case 2:
                    groupNotify.SetActive(true);
                    Debug.Log("live 2:" + JsonConvert.SerializeObject(dataInfo));
                    break;
                default:
                    Debug.Log("live default:" + JsonConvert.SerializeObject(dataInfo));
                    break;
            }
            LoadImage(dataInfo.imagePath);
        }

        private void SetViewType(int view_type)
        {
            // Only the entry whose index equals view_type stays active; a value outside the array,
            // such as -1, hides them all.
            for (int i = 0; liveStates != null && i < liveStates.Length; i++)
            {
                liveStates[i].SetActive(i == view_type);
            }
        }

        /// <summary>
        /// A start already past gives a negative count, which Update handles like any value below
        /// 1.
        /// </summary>
        void CalculatorTimeCountDown(string pTimeStart, string pTimeCureent)//time tinh bang giay
        {
            DateTime TimeCurre = Convert.ToDateTime(pTimeCureent);
            DateTime TimeStart = Convert.ToDateTime(pTimeStart);
            TimeSpan timeToStart = TimeStart - TimeCurre;
            secondsCountDownLiveClass = (float)(timeToStart.TotalSeconds);
        }
        public string GetString(int index)
        {
            return groupTime.transform.GetChild(index).GetComponent<Text>().text;
        }

        private void LoadImage(string urlImg)
        {
            // The cache path uses the value as passed, before any domain is prefixed, so one
            // relative path always maps to one file.
            var filePath = Application.persistentDataPath + urlImg;

            if (!urlImg.Contains("https://")) urlImg = LocalPathUtils.domain + urlImg;

            var img = ImgTitle.GetComponent<ProceduralImage>();

            // Stopping the previous load keeps a download for an earlier record from landing in
            // this reused cell after the new image.
            if (coroutineLoadImage != null) StopCoroutine(coroutineLoadImage);
            if (!File.Exists(filePath))
            {
                if (coroutineLoadImage != null) StopCoroutine(coroutineLoadImage);
                // StartCoroutine needs an active object, so an inactive cell starts no download.
                if (gameObject.activeInHierarchy)
                    coroutineLoadImage = StartCoroutine(ImagePersistor.DownloadImage(urlImg, filePath, img));
            }
            else if ((ImgTitle != null))
            {
                byte[] pngBytes = System.IO.File.ReadAllBytes(filePath);
                // The 8 by 8 size is a placeholder; LoadImage resizes the texture to the decoded
                // file.
                var tex = new Texture2D(8, 8);
                tex.LoadImage(pngBytes);
                var sp = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), Vector2.zero);
                // Each cached load makes a new texture and sprite, so the previous pair is
                // destroyed rather than left in memory.
                if (loadedSprite != null) { Destroy(loadedSprite.texture); Destroy(loadedSprite); }
                loadedSprite = sp;
                img.sprite = sp;
            }
        }

        private void OnDisable()
        {
            // Stops any pending download once the cell is hidden, so none keeps writing into it.
            if (coroutineLoadImage != null) StopCoroutine(coroutineLoadImage);
            StopAllCoroutines();
        }

        private void OnDestroy()
        {
            if (coroutineLoadImage != null) StopCoroutine(coroutineLoadImage);
            StopAllCoroutines();
        }
    }
}
