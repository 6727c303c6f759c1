/*
 * Tracks which letters of turnContent the player has collected, writes each collected letter into
 * the matching Text slot, and ends the turn when the collection rule is met. In Sequentially mode
 * the turn ends when the last index is collected; in Free mode it ends only once every
 * checkCollect flag is set. FinishGameTurn waits, swaps the idle door for the open one, plays the
 * end particles and routes the player through the grid to outMatrixPos and out of it. Timeout
 * reveals every letter and ends the turn the same way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameMecung
{
    public class GameMeCungManager : MonoBehaviour
    {
        [Header("Just input the letter need check")]
        public string turnContent;
        [Header("Just input the text need change")]
        public Text[] listTextContents;
        public GameObject DoorOpen;
        public GameObject DoorIdle;
        
        public GameObject sendCorrectAnswear;
        public GameObject sendWrongAnswear;
        
        private int currentContentIndex;

        //Complete partical
        public ParticleSystem correctPartical;
        public ParticleSystem[] endturnParticals;

        /// <summary>
        /// One flag per character of turnContent, indexed like listTextContents; only Free mode
        /// reads them to decide that the turn is over.
        /// </summary>
        private bool[] checkCollect; // de kiem tra keo tha tra ve da update xong chua
        public AudioSource backgroundAudioSound;
        [SerializeField] private GridBehavious matrixControler;
        [SerializeField] private GridStat outMatrixPos;
        public GameObject outMatrixPosFn;
        void Start()
        {
            checkCollect = new bool[turnContent.ToCharArray().Length];
            for (int a = 0; a < checkCollect.Length; a++)
            {
                checkCollect[a] = false;
            }

            if (!backgroundAudioSound.isPlaying)
            {
                backgroundAudioSound.Play();
            }
        }


        /// <summary>
        /// In Free mode a wrong collision has no effect at all; only Sequentially mode shows the
        /// wrong-answer object.
        /// </summary>
        public void ColliderWrongAnswear()
        {
            if (collectType == CollectType.Free)
            {
                return;
            }
            sendWrongAnswear.SetActive(true);
        }
        [Header(" longer than 0.1s delay time of player plz")]
        [SerializeField] private float timeDelayAnimWin = 1.6f;
        /// <summary>
        /// The final grid move goes through PlayerInput, so it is dropped if the grid is still
        /// locked from an earlier move or the player is in its hit animation.
        /// </summary>
        IEnumerator FinishGameTurn()
        {
            yield return new WaitForSeconds(timeDelayAnimWin);
            DoorOpen.SetActive(true);
            DoorIdle.SetActive(false);
            if (endturnParticals.Length != 0)
            {
                foreach (var particalSystem in endturnParticals)
                {
                    particalSystem.Play();
                }
            }
            matrixControler.PlayerInput(outMatrixPos.x, outMatrixPos.y);
            matrixControler.player.GoOutMatrix(outMatrixPosFn);
        }

        /// <summary>
        /// listTextContents must have at least as many entries as turnContent has characters, or
        /// the loop throws before the turn can finish.
        /// </summary>
        public void Timeout()
        {
            
            for (int a = 0; a < turnContent.ToCharArray().Length; a++)
            {
                string contenString = turnContent.ToCharArray()[a].ToString();
                listTextContents[a].text = contenString;
            }
            listTextContents[currentContentIndex].text = turnContent.ToCharArray()[currentContentIndex].ToString();
            StartCoroutine(FinishGameTurn());
        }

        public void SendCorrectAnswear()
        {
            sendCorrectAnswear.SetActive(true);
        }

        public bool CollectFree()
        {
            if (collectType == CollectType.Free)
            {
                return true;
            }
            return false;
        }

        public enum CollectType
        {
            Free = 0,
            Sequentially
        }

        public CollectType collectType = CollectType.Free;
        /// <summary>
        /// Sequentially mode finishes on the last index alone, without checking earlier flags: for
        /// "CAT", collecting index 2 ends the turn. SendCorrectAnswear is triggered only by the
        /// Free branch.
        /// </summary>
        public void CorectOne(int index, GameObject obj)
        {
            checkCollect[index] = true;
            currentContentIndex = index;
            listTextContents[currentContentIndex].text = turnContent.ToCharArray()[currentContentIndex].ToString();
            if (index == turnContent.ToCharArray().Length - 1 && collectType == CollectType.Sequentially)
            {
                StartCoroutine(FinishGameTurn());
                //finish game
            }

            if (collectType == CollectType.Free)
            {
                bool isFinish = true;
                foreach (var b in checkCollect)
                {
                    if (b == false)
                    {
                        isFinish = false;
                        break;
                    }
                }

                if (isFinish)
                {
                    StartCoroutine(FinishGameTurn());
                    SendCorrectAnswear();
                }

            }
            correctPartical.transform.position = obj.transform.position;
            correctPartical.Play();
        }

        void Update()
        {
        
        }
    }
}
