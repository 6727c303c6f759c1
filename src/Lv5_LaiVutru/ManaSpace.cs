/*
 * Runs the level as a singleton that other scripts reach through instance. Taps slide the ship
 * left or right, and each frame moves three lanes (moveObj, moveObj1, moveItem) down by speed.
 * When a lane drops to -1200 it is re-stacked above another lane and its visible child is
 * re-rolled. ItemMove calls back in for scoring, character animations, stalls and sound, and reads
 * n, which RandomItem sets, to judge fruit picks. Awake must run before any ItemMove or MoveBg
 * uses instance. Input and scrolling stay locked for 2 seconds after Start, while TimeOut counts
 * down from that same moment.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lv5_LaiVutru
{
    public class ManaSpace : MonoBehaviour
    {
        public static ManaSpace instance;

        [SerializeField]
        private Transform space;

        [SerializeField]
        public Text textScore;

        /// <summary>
        /// Replaced in Start by the SkeletonGraphic on space, so the inspector value is not kept.
        /// </summary>
        [SerializeField]
        private SkeletonGraphic skeleton;

        [Header("List of Object 1")]
        [SerializeField]
        private AudioSource audioSound;

        /// <summary>
        /// Indexes used in the code are 0 to 2 (RandomSound), 4 (SoundCoin), 5 (Meteor) and 6
        /// (Satellite), so the list needs at least seven clips.
        /// </summary>
        [SerializeField]
        private List<AudioClip> listAudio;

        /// <summary>
        /// RandomObj and RandomObj1 index 0 to 4, so listObj and listObj1 each need five entries.
        /// </summary>
        [SerializeField]
        private List<Transform> listObj;

        [SerializeField]
        private List<Transform> listObj1;

        /// <summary>
        /// RandomItem and Ending index 0 to 2, so this list needs three entries.
        /// </summary>
        [SerializeField]
        private List<Transform> listItem;

        [SerializeField]
        private ItemMove itemMove;

        public int n;
        /// <summary>
        /// speed is the scroll rate in local units per second, which MoveBg also reads; currSpeed
        /// keeps the rate that Meteor and Satellite restore after a stall.
        /// </summary>
        public float speed, currSpeed;

        [Header("List of Object 2")]
        public Transform posCoin;
        [Header("List of Object 2")]
        public Transform posItem;
        [Header("List of Object 2")]
        public Transform posObj;
        [Header("List of Object 2")]
        public Transform posItem1;

        public int score;
        public Text textItem;
        public List<Sprite> sp;

        public Image imItem, imItem1;

        public Transform PosMove, moveObj, moveObj1, moveItem;

        public GameObject boxText;
        [Header("Ending")]
        public GameObject effectEnd;
        public GameObject onEnding;
        public float timeToShowEnding;
        [Header("Guilding")]
        public GameObject imGuide;
        [HideInInspector]
        public int id;
        /// <summary>
        /// While true, taps are ignored; Meteor, Satellite and Ending set it.
        /// </summary>
        public bool isTap;

        [HideInInspector]
        public bool isFirst;
        /// <summary>
        /// Set by ItemMove for ids 1, 2 and 3; once all three are true, Ending is called.
        /// </summary>
        public bool isTrue1, isTrue2, isTrue3;
        public bool isTrue;
        public Transform micro;

        public RectTransform rectMove;
        Vector3 v;
        Vector3 vPoint;

        public float t;

        bool isPlaySound, isEnding;

        /// <summary>
        /// Update returns early until this is set, so neither steering nor lane scrolling happens
        /// before it.
        /// </summary>
        bool allowRun;
        public GameObject SendTrueCorrect;
        public GameObject SendFalseCorrect;
        public float timeOut;
        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            skeleton = space.GetComponent<SkeletonGraphic>();
            speed = 0;
            n = 0;
            AllowTab();
        }
        /// <summary>
        /// The 2 second unlock and the timeout start together, so the timeOut span includes the
        /// locked period.
        /// </summary>
        void AllowTab(){
            TaskUtil.Delay(this, () =>
            {
                allowRun = true;
            }, 2);
            TimeOut();
        }

        /// <summary>
        /// Attached as the OnStart callback of each steering tween; it plays a sound only while
        /// isPlaySound is true.
        /// </summary>
        void PlayerStartMove(){
            if(isPlaySound){
                SoundControl.instance.PlayAudioMove();
            }
        }

        void Update()
        {
            if(!allowRun){
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                if(!isTap){
                    v = Input.mousePosition;
                    // Taps left of the screen's middle steer left, others steer right.
                    if (v.x < Screen.width / 2f)
                    {
                        // Moves to PosMove's local x, and a right tap moves to its negation. With
                        // PosMove x at -200, a left tap goes to -200 and a right tap goes to 200.
                        space.DOLocalMoveX((PosMove.localPosition.x), 0.2f).OnStart(PlayerStartMove);
                    }
                    else
                    {
                        // Only a right tap starts the run and hides the guide; before it speed is
                        // 0 and nothing scrolls. Each right tap also puts speed back to 3.
                        speed = 3;
                        currSpeed = speed;
                        imGuide.SetActive(false);
                        space.DOLocalMoveX((-PosMove.localPosition.x), 0.2f).OnStart(PlayerStartMove);
                    }
                }
                
            }
            t += Time.deltaTime;
            
            // Translate works in local space, so at speed 3 each lane drops 3 units per second.
            moveObj.transform.Translate(Vector2.down * Time.deltaTime * speed);
            moveObj1.transform.Translate(Vector2.down * Time.deltaTime * speed);
            moveItem.transform.Translate(Vector2.down * Time.deltaTime * speed);

            if (moveObj.transform.localPosition.y <= -1200)
            {
                // Re-stacks 1000 above moveItem to keep the lanes staggered; with moveItem at y
                // -400 this lane jumps to 600.
                moveObj.transform.localPosition = new Vector3(0, 1000 + moveItem.localPosition.y, 0);
                RandomObj();
                // At speed 3 the first recycle raises it to 6, and later recycles leave 6 alone.
                // currSpeed follows so a stall restores the higher rate.
                if(speed <= 3){
                    speed += 3;
                    currSpeed = speed;
                }
            }
            if (moveObj1.transform.localPosition.y <= -1200)
            {
                // Chained on moveObj's y, which may already have been reset earlier in this same
                // frame.
                moveObj1.transform.localPosition = new Vector3(0, 1000 + moveObj.localPosition.y, 0);
                RandomObj1();
            }
            if (moveItem.transform.localPosition.y <= -1200)
            {
                moveItem.transform.localPosition = new Vector3(0, 888 + moveObj1.localPosition.y, 0);

                // Re-rolls n, so the fruit ItemMove treats as correct changes each time the item
                // lane recycles.
                RandomItem();
            }
        }
        public void tItem()
        {
            TaskUtil.Delay(this, () =>
            {
                textItem.text = "";
                boxText.SetActive(false);
            }, 1.5f);
        }
        /// <summary>
        /// Score is shown as plain text; coins add 2 and correct fruits add 5 through scoreItem.
        /// </summary>
        public void scoreCoin()
        {
            score += 2;
            textScore.text = score + "";
        }
        public void scoreItem()
        {
            score += 5;
            textScore.text = score + "";
        }
        public void SoundCoin()
        {
            audioSound.clip = listAudio[4];
            audioSound.Play();
        }
        /// <summary>
        /// Waits 1.5 seconds, then stops scrolling and locks taps. The second SetAnimation on track
        /// 0 replaces "idle", so "ending" is what plays. It then hides the fruits and shows
        /// SendTrueCorrect. After timeToShowEnding more seconds it plays the victory sound, shows
        /// onEnding and unlocks taps.
        /// </summary>
        public void Ending()
        {
            TaskUtil.Delay(this, () =>
            {
                speed = 0;
                isEnding = true;
                isTap = true;
                skeleton.AnimationState.SetAnimation(0, "idle", false);
                skeleton.AnimationState.SetAnimation(0, "ending", false);
                effectEnd.SetActive(true);
                Debug.Log("Ending Game");
                listItem[0].gameObject.SetActive(false);
                listItem[1].gameObject.SetActive(false);
                listItem[2].gameObject.SetActive(false);
                SendTrueCorrect.SetActive(true);
                TaskUtil.Delay(this,()=>{
                    SoundControl.instance.PlayVictory();
                    onEnding.SetActive(true);
                    isTap = false;
                }, timeToShowEnding);
            }, 1.5f);
        }
        /// <summary>
        /// After timeOut seconds it shows the failure object and the end panel unless isEnding is
        /// set. It leaves speed and allowRun untouched.
        /// </summary>
        public void TimeOut(){
            TaskUtil.Delay(this,()=>{
                if(!isEnding){
                    SendFalseCorrect.SetActive(true);
                    onEnding.SetActive(true);
                }
            }, timeOut);
        }
        public void Bravo()
        {
            skeleton.AnimationState.SetAnimation(0, "bravo", true);
            TaskUtil.Delay(this, () =>
            {
                skeleton.AnimationState.SetAnimation(0, "idle", true);

            }, 1.5f);
        }
        /// <summary>
        /// Stops scrolling and input for 1.33 seconds, then restores speed from currSpeed. With
        /// currSpeed 6, speed goes to 0 and back to 6. The "damaged" loop stays for 2 seconds.
        /// </summary>
        public void Meteor()
        {
            speed = 0;
            isTap = true;
            skeleton.AnimationState.SetAnimation(0, "damaged", true);
            TaskUtil.Delay(this, () =>
            {
                skeleton.AnimationState.SetAnimation(0, "idle", true);
            }, 2f);
            audioSound.clip = listAudio[5];
            audioSound.Play();
            TaskUtil.Delay(this, () =>
            {
                isTap = false;
                speed = currSpeed;
            }, 1.33f);
        }
        /// <summary>
        /// Same stall as Meteor, but with the "stun" loop for 1.5 seconds and clip 6.
        /// </summary>
        public void Satellite()
        {
            speed = 0;
            isTap = true;
            skeleton.AnimationState.SetAnimation(0, "stun", true);
            TaskUtil.Delay(this, () =>
            {
                skeleton.AnimationState.SetAnimation(0, "idle", true);
            }, 1.5f);
            audioSound.clip = listAudio[6];
            audioSound.Play();
            TaskUtil.Delay(this, () =>
            {
                isTap = false;
                speed = currSpeed;
            }, 1.33f);
        }
        public void RandomObj()
        {
            // Random.Range with ints excludes the upper bound, so a is 0 to 4 and exactly one of
            // the five children is left active.
            int a = Random.Range(0, 5);
            if(a == 0){
                listObj[0].gameObject.SetActive(true);
                listObj[1].gameObject.SetActive(false);
                listObj[2].gameObject.SetActive(false);
                listObj[3].gameObject.SetActive(false);
                listObj[4].gameObject.SetActive(false);
                return;
            }
            if(a == 1){
                listObj[0].gameObject.SetActive(false);
                listObj[1].gameObject.SetActive(true);
                listObj[2].gameObject.SetActive(false);
                listObj[3].gameObject.SetActive(false);
                listObj[4].gameObject.SetActive(false);
                return;
            }
            if(a == 2){
                listObj[0].gameObject.SetActive(false);
                listObj[1].gameObject.SetActive(false);
                listObj[2].gameObject.SetActive(true);
                listObj[3].gameObject.SetActive(false);
                listObj[4].gameObject.SetActive(false);
                return;
            }
            if(a == 3){
                listObj[0].gameObject.SetActive(false);
                listObj[1].gameObject.SetActive(false);
                listObj[2].gameObject.SetActive(false);
                listObj[3].gameObject.SetActive(true);
                listObj[4].gameObject.SetActive(false);
                return;
            }
            if(a == 4){
                listObj[0].gameObject.SetActive(false);
                listObj[1].gameObject.SetActive(false);
                listObj[2].gameObject.SetActive(false);
                listObj[3].gameObject.SetActive(false);
                listObj[4].gameObject.SetActive(true);
            }
        }
        public void RandomObj1()
        {
            int a = Random.Range(0, 5);
            if(a == 0){
                listObj1[0].gameObject.SetActive(true);
                listObj1[1].gameObject.SetActive(false);
                listObj1[2].gameObject.SetActive(false);
                listObj1[3].gameObject.SetActive(false);
                listObj1[4].gameObject.SetActive(false);
                return;
            }
            if(a == 1){
                listObj1[0].gameObject.SetActive(false);
                listObj1[1].gameObject.SetActive(true);
                listObj1[2].gameObject.SetActive(false);
                listObj1[3].gameObject.SetActive(false);
                listObj1[4].gameObject.SetActive(false);
                return;
            }
            if(a == 2){
                listObj1[0].gameObject.SetActive(false);
                listObj1[1].gameObject.SetActive(false);
                listObj1[2].gameObject.SetActive(true);
                listObj1[3].gameObject.SetActive(false);
                listObj1[4].gameObject.SetActive(false);
                return;
            }
            if(a == 3){
                listObj1[0].gameObject.SetActive(false);
                listObj1[1].gameObject.SetActive(false);
                listObj1[2].gameObject.SetActive(false);
                listObj1[3].gameObject.SetActive(true);
                listObj1[4].gameObject.SetActive(false);
                return;
            }
            if(a == 4){
                listObj1[0].gameObject.SetActive(false);
                listObj1[1].gameObject.SetActive(false);
                listObj1[2].gameObject.SetActive(false);
                listObj1[3].gameObject.SetActive(false);
                listObj1[4].gameObject.SetActive(true);
            }
        }
        public void RandomItem()
        {
            // n is 0 to 2. n 0 shows listItem[0], n 1 shows listItem[2] and n 2 shows listItem[1];
            // ItemMove relies on these n values.
            n = Random.Range(0, 3);
            if (n == 0)
            {
                listItem[0].gameObject.SetActive(true);
                listItem[1].gameObject.SetActive(false);
                listItem[2].gameObject.SetActive(false);

                return;
            }
            if (n == 1)
            {
                listItem[0].gameObject.SetActive(false);
                listItem[1].gameObject.SetActive(false);
                listItem[2].gameObject.SetActive(true);

                return;
            }
            if (n == 2)
            {
                listItem[0].gameObject.SetActive(false);
                listItem[1].gameObject.SetActive(true);
                listItem[2].gameObject.SetActive(false);
            }
        }
        public void RandomSound()
        {
            // Picks clip 0 for n 0, clip 1 for n 1, and clip 2 for any other value.
            if (n == 0)
            {
                audioSound.clip = listAudio[0];
            }
            else if (n == 1)
            {
                audioSound.clip = listAudio[1];
            }
            else
            {
                audioSound.clip = listAudio[2];
            }
            audioSound.Play();
        }
    }
}
