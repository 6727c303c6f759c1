/*
 * Reacts to what the player object touches and reports each result to the DuaNguaCategoryManager
 * found on a parent. Trigger contacts are sorted by tag or component. A coin tweens into the
 * manager's collect box and adds one coin when the tween ends. A barrier is knocked away while the
 * player is stunned and input is delayed. A correct answer adds coinGetCorrect coins and shows a
 * rising effect, and a finish object cracks the line. Pause and unpause events, heard through an
 * EventDispatcher added in Start, pause or resume the three audio sources together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DuaNguaCategory;

namespace DuaNguaCategory
{
    public class DuaNguaCategoryPlayer : MonoBehaviour
    {
        /// <summary>
        /// Looked up from the parents in Awake, so the player must sit under a
        /// DuaNguaCategoryManager before any trigger fires.
        /// </summary>
        private DuaNguaCategoryManager gameManager;
        [SerializeField] private Vector3 coinScaneDown;
        [SerializeField] private AudioClip hitCoinAudioclip;
        [SerializeField] private AudioClip stunAudioclip;

        private Animator myAnimator;
        private AudioSource myAudioSource;

        [SerializeField] private AudioSource footstepAudioSource;
        [SerializeField] private AudioSource bgmAudioSource;

        /// <summary>
        /// Passed to the manager's UpdateCoin when a correct answer is touched, 5 by default.
        /// </summary>
        public int coinGetCorrect = 5;

        public GameObject correctEffect;
        [SerializeField] private float flyUp;

        [SerializeField] private float punchBarrierPower = 10f;
        [SerializeField] private float jumpBarrierPower = 3f;
        [SerializeField] private float timeCoinToBox = 2f;

        private void Awake()
        {
            gameManager = GetComponentInParent<DuaNguaCategoryManager>();
            myAnimator = GetComponent<Animator>();
            myAudioSource = GetComponent<AudioSource>();
            // Hidden at start; EffectCorrect shows it for one second per correct answer.
            correctEffect.SetActive(false);
        }

        public void StopMyAudio()
        {
            footstepAudioSource.Stop();
        }

        public void SetAnim(string nameAnim)
        {
            myAnimator.Play(nameAnim);
        }

        void Start()
        {
            // Keeps the anchored x and y but forces z to 0.
            GetComponent<RectTransform>().anchoredPosition3D = new Vector3(GetComponent<RectTransform>().anchoredPosition3D.x, GetComponent<RectTransform>().anchoredPosition3D.y, 0);

            gameObject.AddComponent<EventDispatcher>();
            // OnPause and OnUnPause each pause or resume the effect, footstep and background audio
            // sources together.
            this.RegisterListener(EventID.OnPause, (param) =>
            {
                PauseAll();
            });
            this.RegisterListener(EventID.OnUnPause, (param) =>
            {
                UnPauseAll();
            });
        }

        void PauseAll()
        {
            myAudioSource.Pause();
            footstepAudioSource.Pause();
            bgmAudioSource.Pause();
        }

        void UnPauseAll()
        {
            myAudioSource.UnPause();
            footstepAudioSource.UnPause();
            bgmAudioSource.UnPause();
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.CompareTag("JalnenixCoin"))
            {
                // The coin flies to the collect box over timeCoinToBox seconds while shrinking to
                // coinScaneDown. One coin is added only when the move completes, and DelayDeactive
                // hides the coin after the same delay.
                collision.gameObject.transform.DOMove(gameManager.boxCoinCollect.position, timeCoinToBox).OnComplete(() =>
                {
                    CollectCoinComp();
                });
                collision.gameObject.transform.DOScale(coinScaneDown, timeCoinToBox);
                StartCoroutine(DelayDeactive(collision.gameObject, timeCoinToBox));
                myAudioSource.PlayOneShot(hitCoinAudioclip);
            }
            // These checks are separate ifs rather than else-ifs, so a collider that matches
            // several of them runs every matching branch.
            if (collision.gameObject.CompareTag("Respawn"))
            {
                collision.gameObject.GetComponent<CoinControler>().moving = false;
                // The barrier stops its own movement and makes one hop of height jumpBarrierPower
                // to a point punchBarrierPower units to its right, over 2 seconds, while spinning
                // to -180 degrees. For example, a barrier at x 3 lands at x 13 with the default
                // power of 10.
                collision.gameObject.transform.DOJump(new Vector3(collision.gameObject.transform.position.x + punchBarrierPower, collision.gameObject.transform.position.y, 0), jumpBarrierPower, 1, 2);
                collision.gameObject.transform.DORotate(new Vector3(0, 0, -180), 1);
                StartCoroutine(DelayDeactive(collision.gameObject, 2));
                SetAnim("stun");
                myAudioSource.PlayOneShot(stunAudioclip);
                gameManager.DelayInputStun();
            }
            if (collision.gameObject.GetComponent<DuaNguaCategoryAnswear>() != null)
            {
                DuaNguaCategoryAnswear tmpObj = collision.gameObject.GetComponent<DuaNguaCategoryAnswear>();
                // Touching a wrong answer does nothing here. A correct one is handed to the
                // manager, plays the happy effect and adds coinGetCorrect coins.
                if (tmpObj.isCorrectAnswear)
                {
                    gameManager.GetAnswear(tmpObj);
                    StartCoroutine(EffectCorrect());
                    gameManager.UpdateCoin(coinGetCorrect);
                }
            }
            if (collision.gameObject.GetComponent<DuaNguaCategoryFinishObj>() != null)
            {
                collision.gameObject.GetComponent<DuaNguaCategoryFinishObj>().CrackLine();
                gameManager.CrarkFinishLine();
            }
        }

        IEnumerator EffectCorrect()
        {
            SetAnim("happy");
            correctEffect.SetActive(true);
            // The effect rises by flyUp over one second. After the wait it snaps back down by
            // flyUp at once, so it ends where it started before it is hidden and the run animation
            // resumes.
            correctEffect.transform.DOMoveY(correctEffect.transform.position.y + flyUp, 1);
            yield return new WaitForSeconds(1f);
            correctEffect.transform.DOMoveY(correctEffect.transform.position.y - flyUp, 0);
            correctEffect.SetActive(false);
            SetAnim("run");
        }

        void CollectCoinComp()
        {
            gameManager.UpdateCoin(1);
        }

        /// <summary>
        /// Hides obj after timeDelay seconds; the coroutine runs on the player, not on obj.
        /// </summary>
        IEnumerator DelayDeactive(GameObject obj, float timeDelay)
        {
            yield return new WaitForSeconds(timeDelay);
            obj.SetActive(false);
        }
    }
}
