/*
 * Drives the player of the lane race and routes what it collides with back to the manager found in
 * its parents. Coins fly to the collect box, shrink, and add one coin when they arrive. Obstacles
 * are knocked away and stun the player. An answer choice that can still trigger reports right or
 * wrong and shows its feedback. The finish object cracks and starts the ending. Pause and unpause
 * events pause or resume the three audio sources.
 */
using DG.Tweening;
using UnityEngine;

namespace DuaNgua_Ver2
{
    public class DuaNguaPlayer : MonoBehaviour
    {
        DuaNguaManager gameManager;

        [SerializeField]
        float punchBarrierPower = 10f;
        [SerializeField]
        float jumpBarrierPower = 3f;

        [SerializeField]
        float timeCoinToBox = 2f;

        [SerializeField]
        Vector3 coinScaneDown;

        [SerializeField]
        AudioClip hitCoinAudioclip, stunAudioclip;
        Animator myAnimator;
        AudioSource myAudioSource;
        [SerializeField]
        AudioSource footstepAudioSource, bgmAudioSource;
        void Awake()
        {
            // The manager must be an ancestor; its coin box, coin count and input locks are used
            // below.
            gameManager = GetComponentInParent<DuaNguaManager>();
            myAnimator = GetComponent<Animator>();
            myAudioSource = GetComponent<AudioSource>();
        }

        public void StopMyAudio()
        {
            footstepAudioSource.Stop();
        }

        public void SetTrigerAnim(string nameTriger)
        {
            myAnimator.SetTrigger(nameTriger);
        }

        // Start is called before the first frame update
        void Start()
        {
            // Forces z to 0 while keeping the anchored x and y.
            GetComponent<RectTransform>().anchoredPosition3D = new Vector3(GetComponent<RectTransform>().anchoredPosition3D.x, GetComponent<RectTransform>().anchoredPosition3D.y, 0f);
        
            // The EventDispatcher is added before the listeners are registered.
            gameObject.AddComponent<EventDispatcher>();
            this.RegisterListener(EventID.OnPause, (sender) =>
            {
                PauseAll();
            });
            this.RegisterListener(EventID.OnUnPause, (sender) =>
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
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.CompareTag("JalnenixCoin"))
            {
                GameObject coinObj = collision.gameObject;
                // The coin is kept in a local so the completion callback, two seconds later,
                // destroys the same object after the manager counts it.
                collision.gameObject.transform.DOMove(gameManager.boxCoinCollect.position, timeCoinToBox).OnComplete(() =>
                {
                    CollectCoinComp();
                    Destroy(coinObj);
                });

                collision.gameObject.transform.DOScale(coinScaneDown, timeCoinToBox);

                myAudioSource.PlayOneShot(hitCoinAudioclip);
            }

            if (collision.gameObject.CompareTag("Respawn"))
            {
                // The obstacle arcs over a two-second jump to punchBarrierPower units to the
                // right, while it spins to -180 degrees.
                collision.gameObject.transform.DOJump(
                    new Vector3(collision.gameObject.transform.position.x + punchBarrierPower,
                    collision.gameObject.transform.position.y, 0),
                    jumpBarrierPower,
                    1,
                    2f);

                collision.gameObject.transform.DORotate(new Vector3(0f, 0f, -180f), 1f);

                // Destroyed after two seconds, the same length as the jump.
                Destroy(collision.gameObject, 2f);

                myAnimator.SetTrigger("stun");

                myAudioSource.PlayOneShot(stunAudioclip);

                gameManager.DelayInputStun();
            }

            // canTriger is cleared by HideObj once an answer is taken, so a choice still touching
            // the player does not count twice.
            if(collision.gameObject.GetComponent<DuaNguaAnswear>()!=null && collision.gameObject.GetComponent<DuaNguaAnswear>().canTriger)
            {
                Debug.Log("Answear collect"); 
                var myTriger = collision.gameObject.GetComponent<DuaNguaAnswear>();

                if(myTriger.isCorrectAnswear)
                {
                    myAnimator.SetTrigger("happy");
                    // The input lock comes before HideAnswear because each DelayInput call stops
                    // every manager coroutine, and HideAnswear starts the next turn's spawning.
                    gameManager.DelayInputCorrect();
                    gameManager.HideAnswear(true);
                }
                else
                {
                    myAnimator.SetTrigger("sad");
                    gameManager.DelayInputWrong();
                    gameManager.HideAnswear(false);
                }

                // Feedback is shown after the manager has been told, whether the answer was right
                // or wrong.
                myTriger.SendAnswear();
            }

            // Touching the finish object cracks it and starts the manager's ending sequence.
            if(collision.gameObject.GetComponent<DuaNguaFinishObj>()!=null)
            {
                 collision.gameObject.GetComponent<DuaNguaFinishObj>().CrackLine();
                 gameManager.CrarkFinishLine();
            }
        }

        void CollectCoinComp()
        {
            gameManager.UpdateCoin(1);
        }
    }
}
