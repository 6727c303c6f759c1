/*
 * Runs one turn of the car letter game. After timeReadQuestion, StartGame fades to black, resets
 * the car with turnContent and collects the word box texts. It then optionally scales popupTheTu
 * in, plays the whole-word clip and fades back, after which DelayStart flies every letter in and
 * enables the car after timeDelayStart. Each correctly hit letter calls CorrectOne with its index,
 * which plays that letter's clip, colours its slot and reveals objNextTurn after the last one.
 * After timeShowGuiding seconds, LateUpdate shows the hand hint on the first hit object if no
 * letter has been hit and the car is not being dragged; a click hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CarHitLetter
{
    public class CarHitLetterMaster : MonoBehaviour
    {
        [SerializeField] private ShowPopup showPopup;
        public float timeDelayStart = 1.5f;
        [SerializeField] private float speedFade = 1f;
        [SerializeField] private GameType gameType;

        [Header("string check conten - Order sensivite one by one")]
        public string[] turnContent;
        [SerializeField] private CarHitLetterObj[] listHitObj;
        public float timeReadQuestion;

        [Header("Audio - Order sensivite")]
        public CarHitLetterAudioHelper listAudioTurn;
        public GameObject boxTextUi;
        [SerializeField] private Text[] uiTexts;
        public Color textCorrectColor = Color.red;
        public ParticleSystem textUiCorrectParticle;
        public CarHitLetterPlayer myCar;
        public AudioSource gameAudioSource;
        [SerializeField] private GameObject statTagetPos;
        private bool Onfade = false;
        [SerializeField] private Image fadeImage;
        private bool gameStarted = false;
        [SerializeField] private GameObject popupTheTu;
        private float gameRuningTime = 0f;
        public float timeShowGuiding = 15f;
        public bool showGuilding = true;
        private float showGuidingTimer = 0f;
        private bool mGuildingIsShowing = false;
        public CarHitLetterHelper handHelper;
        public GameObject objNextTurn;
        public GameObject objSendWrongAnswear;

        void Start()
        {
            StartCoroutine(StartGame());
        }

        IEnumerator DelayStart()
        {
            foreach (CarHitLetterObj obj in listHitObj)
            {
                obj.LetterStart();
            }
            if (!gameStarted)
            {
                gameStarted = true;
            }
            yield return new WaitForSeconds(timeDelayStart);
            // Car input is held off until the letters have had timeDelayStart to fly in, which
            // matches each letter's tween time because letters copy timeDelayStart in their Start.
            myCar.canMove = true;
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (mGuildingIsShowing)
                {
                    if (this.handHelper != null)
                    {
                        this.handHelper.HideGuiding();
                    }
                }
            }
        }

        public void LateUpdate()
        {
            this.gameRuningTime += Time.deltaTime;
            this.showGuidingTimer += Time.deltaTime;
            if (this.showGuidingTimer >= this.timeShowGuiding && !mGuildingIsShowing)
            {
                // nowIdCorrect returning 0 means no letter has been hit yet this turn, so the hint
                // only appears before the first correct hit.
                if (this.myCar.nowIdCorrect() == 0)
                {
                    if (!this.myCar.IsDraging())
                    {
                        this.mGuildingIsShowing = true;
                        if (this.handHelper != null && this.showGuilding)
                        {
                            this.handHelper.ShowGuiding(listHitObj[0].gameObject);
                        }
                    }
                }
            }
        }

        public void CheckCompleteTurn(int numberCheck)
        {
            // number is the zero-based letter index, so the turn ends when the last element of
            // turnContent is hit; e.g. with 4 entries, index 3 triggers it.
            if (numberCheck == turnContent.Length - 1)
            {
                Debug.Log("end game");
                objNextTurn.SetActive(true);
            }
        }

        public void CorrectOne(int number)
        {
            // An empty clip array skips letter audio; otherwise it needs at least as many clips as
            // turnContent has entries, or the index goes out of range.
            if (listAudioTurn.listAudioLetter.Length != 0)
            {
                gameAudioSource.PlayOneShot(listAudioTurn.listAudioLetter[number]);
            }            
            textUiCorrectParticle.Play();
            CheckCompleteTurn(number);
            uiTexts[number].color = textCorrectColor;
        }

        public void WrongOne()
        {
        }

        public IEnumerator StartGame()
        {
            this.gameRuningTime = 0;
            this.showGuidingTimer = 0f;

            fadeImage.color = Color.black;
            // A zero-duration fade makes the black overlay fully transparent at once while the
            // question is read.
            fadeImage.DOFade(0f, 0f);
            yield return new WaitForSeconds(timeReadQuestion);
            fadeImage.DOFade(1f, speedFade);
            yield return new WaitForSeconds(speedFade);
            // The reset happens while the screen is fully black, which hides the car's jump back
            // to its start pose.
            myCar.ResetCarPos(turnContent);
            // uiTexts is refilled from the word box children in hierarchy order, so slot i must
            // match letter index i.
            uiTexts = boxTextUi.GetComponentsInChildren<Text>();
            fadeImage.DOFade(0.5f, speedFade / 2f);
            yield return new WaitForSeconds(speedFade / 2f);
            if (showPopup == ShowPopup.Yes)
            {
                popupTheTu.SetActive(true);
                popupTheTu.transform.localScale = Vector3.zero;
                popupTheTu.transform.DOScale(Vector3.one, 1f);
            }
            yield return new WaitForSeconds(1f);
            gameAudioSource.PlayOneShot(listAudioTurn.finishTurnWordAudio);
            yield return new WaitForSeconds(listAudioTurn.timeDelayAfterWordAudio);
            if (showPopup == ShowPopup.Yes)
            {
                popupTheTu.transform.DOScale(Vector3.zero, 1f);
            }
            yield return new WaitForSeconds(1f);
            popupTheTu.SetActive(false);
            fadeImage.DOFade(0f, speedFade / 2f);
            yield return new WaitForSeconds(speedFade / 2f);
            StartCoroutine(this.DelayStart());
        }

        private enum GameType
        {
            CarHitLetter,
            CarHitWord
        }
        private enum ShowPopup
        {
            Yes,
            No
        }
    }
}
