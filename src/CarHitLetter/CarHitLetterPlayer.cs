/*
 * Controls the draggable car and checks letter hits. While canMove is set, dragging turns the car
 * toward the pointer and pushes its Rigidbody2D, and the engine audio fades out on release.
 * OnTriggerEnter2D compares a tagged hit object's text with nowContent[idCorrect]: a match
 * triggers that object and advances idCorrect, while anything else plays the hit sound.
 * ResetCarPos, called by the master at each turn start, restores the start pose, clears progress
 * and stores the new content. OnPause and OnUnPause listeners pause or resume its three audio
 * sources.
 */
using DG.Tweening;
using UnityEngine;

namespace CarHitLetter
{
    public class CarHitLetterPlayer : MonoBehaviour
    {
        Vector3 mousePosition;
        public float moveSpeed = 0.1f;
        Rigidbody2D myRig;
        public ParticleSystem[] wheelmarksParticles;
        int idCorrect;
        public string[] nowContent;
        public float timeHitDelay = 1f;
        bool canHit = true;
        public float deadzone = 0.5f;
        public bool canMove;
        float coutdownDelayHitLetter;
        bool slowDown;
        [SerializeField] private Vector3 myStartPos;
        private Vector3 myStartAngle;
        bool onDraging;
        CarHitLetterMaster manager;
        public AudioClip hitAudioClip;
        public AudioSource myAudioSource;
        public AudioSource bgmAudioSource;
        public AudioSource sEAudioSource;

        Tween tween;
        bool onClick;

        private void Awake()
        {
            gameObject.AddComponent<EventDispatcher>();
            myAudioSource = GetComponent<AudioSource>();
            myRig = gameObject.GetComponent<Rigidbody2D>();
            manager = GetComponentInParent<CarHitLetterMaster>();
            // Captured once in Awake so that ResetCarPos can return the car to its layout position
            // each turn.
            myStartPos = gameObject.GetComponent<RectTransform>().anchoredPosition;
            myStartAngle = transform.rotation.eulerAngles;
        }

        void Start()
        {
            this.RegisterListener(EventID.OnPause, (param) => PauseAll());
            this.RegisterListener(EventID.OnUnPause, (param) => UnPauseAll());
        }

        void PauseAll()
        {
            this.myAudioSource.Pause();
            this.bgmAudioSource.Pause();
            this.sEAudioSource.Pause();
        }
        void UnPauseAll()
        {
            this.myAudioSource.UnPause();
            this.bgmAudioSource.UnPause();
            this.sEAudioSource.UnPause();
        }

        private void OnMouseDown()
        {
            if (!canMove)
            {
                return;
            }
            onClick = true;
            // Killing the fade started in OnMouseUp before restoring the volume stops that fade
            // from lowering the sound again.
            tween.Kill();
            myAudioSource.volume = 1f;
            myAudioSource.Play();
        }

        void OnMouseDrag()
        {
            if (canMove)
            {
                onDraging = true;
                mousePosition = Input.mousePosition;
                mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
                mousePosition.z = 0;
                Vector3 mouseDir = mousePosition - gameObject.transform.position;
                float curDis = Vector3.Distance(mousePosition, gameObject.transform.position);
                mouseDir = mouseDir.normalized;
                // SignedAngle from the right axis gives degrees counter-clockwise, and subtracting
                // 90 turns the car's up side toward the pointer; e.g. a pointer straight above
                // gives 90, so the rotation is 0.
                float angle = Vector2.SignedAngle(Vector2.right, mouseDir);
                // Inside deadzone the car is neither turned nor pushed, so it does not twitch when
                // the pointer sits on it.
                if (curDis >= deadzone)
                {
                    transform.eulerAngles = new Vector3(0, 0, angle - 90f);
                    myRig.AddForce(mouseDir * moveSpeed);
                }
                UpdateWheelmarkAngle();
            }
        }

        private void OnMouseUp()
        {
            onClick = false;
            onDraging = false;

            tween = myAudioSource.DOFade(0f, 1f);
        }

        public bool IsDraging()
        {
            return onDraging;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // The length check keeps idCorrect inside nowContent once every letter has been hit.
            if (collision.gameObject.CompareTag("VaChamColiderVietChu") && canHit == true && idCorrect < nowContent.Length)
            {
                if (collision.gameObject.GetComponent<CarHitLetterObj>().GetMyText() == nowContent[idCorrect].ToString())
                {
                    // The current idCorrect is passed before the increment, so the letter reports
                    // its zero-based slot; e.g. the first hit passes 0.
                    collision.gameObject.GetComponent<CarHitLetterObj>().CorrectTriger(idCorrect);
                    idCorrect++;
                    canHit = false;
                    countDownDelayHit();
                }
                else
                {
                    // idCorrect stays unchanged, so the next hit is checked against the same
                    // expected letter.
                    manager.WrongOne();
                    manager.gameAudioSource.PlayOneShot(hitAudioClip);
                }
            }
            else
            {
                manager.gameAudioSource.PlayOneShot(hitAudioClip);
            }
        }

        public int nowIdCorrect()
        {
            return idCorrect;
        }

        public void countDownDelayHit()
        {
            coutdownDelayHitLetter = timeHitDelay;
            while (coutdownDelayHitLetter > 0)
            {
                coutdownDelayHitLetter -= Time.deltaTime;
            }
            canHit = true;
        }

        private void UpdateWheelmarkAngle()
        {
            foreach (var p in this.wheelmarksParticles)
                p.startRotation = -transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
        }

        public void ResetCarPos(string[] content)
        {
            canMove = false;
            this.gameObject.GetComponent<RectTransform>().anchoredPosition = myStartPos;
            transform.eulerAngles = myStartAngle;
            idCorrect = 0;
            // Clearing velocity stops force left over from the last drag from moving the car after
            // the reset.
            myRig.velocity = Vector2.zero;
            this.nowContent = content;
        }

        void Update()
        {
        }
    }
}
