/*
 * Controls one shop item on the belt. Awake prints a random barcode number and finds the
 * SupermarketPaymentGame, and an InitItemScan overload fills in sprite, sound, name and price.
 * When a collider tagged "BarcodeScanner" touches the item while the conveyor stands still, the
 * item is scanned once, its price is added to the game, and a coroutine later jumps it to the
 * game's "rightCollider" and hands it to the checklist popup. Touching a "ScreenEdge" collider
 * stops the conveyor, which is what lets scanning happen.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace PaymentGame
{
    public class ItemScan : MonoBehaviour
    {
        [SerializeField]
        private GameObject item;
        [SerializeField]
        private GameObject barcode;
        [SerializeField]
        private GameObject particleEffect;
        [SerializeField]
        private GameObject scanSuccessObject;
        [SerializeField]
        private float destroyDelay;
        [SerializeField]
        private float jumpPower;
        [SerializeField]
        private int numJump;
        [SerializeField]
        private float duration;

        /// <summary>
        /// Set true on the first successful scan, so repeated trigger contacts add the price only
        /// once.
        /// </summary>
        public bool scanSuccess;
        public Sprite sprite { get; private set; }
        public AudioClip audio { get; private set; }
        public string itemName { get; private set; }
        public float price { get; private set; }

        private Animator animator;
        private SupermarketPaymentGame paymentGame;

        private void Awake()
        {
            animator = GetComponent<Animator>();
            // Random.Range excludes its int maximum, so the barcode is a nine-digit value from
            // 111111111 to 999999998.
            int random = Random.Range(111111111, 999999999);
            barcode.GetComponentInChildren<Text>().text = random.ToString();
            paymentGame = FindObjectOfType<SupermarketPaymentGame>();
            scanSuccess = false;
        }

        private void Start()
        {
        }
        // Update is called once per frame
        void Update()
        {
        }

        void OnDestroy()
        {
            StopAllCoroutines();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.activeSelf && collision.transform.tag == "BarcodeScanner")
            {
                if (paymentGame.conveyor.GetComponent<Conveyor>().moveSpeed == 0.0f && !scanSuccess)
                {
                    scanSuccessObject.SetActive(true);
                    paymentGame.gameAudio.PlayOneShot(paymentGame.gameAudioClip[10]);
                    particleEffect.GetComponent<ParticleSystem>().Play();
                    scanSuccess = true;
                    animator.SetTrigger("scanSuccess");

                    paymentGame.AddPrice(price);
                    StartCoroutine(OnScanSuccess());
                }
            }
            else if (collision.transform.tag == "ScreenEdge")
            {
                // Stop Conveyor
                paymentGame.conveyor.GetComponent<Conveyor>().SetSliderSpeed(0.0f);
            }
        }

        IEnumerator OnScanSuccess()
        {
            // The success marker stays up for 0.5 s and the item then waits another 1 s, so the
            // jump starts 1.5 s after the scan.
            yield return new WaitForSeconds(0.5f);
            scanSuccessObject.SetActive(false);

            yield return new WaitForSeconds(1.0f);
            GameObject endPoint = paymentGame.transform.Find("rightCollider").gameObject;
            transform.DOJump(endPoint.transform.position, jumpPower, numJump, duration, false).OnComplete(() =>
            {
                // Turning off simulation takes the rigidbody and its colliders out of physics once
                // the item sits in the checklist.
                gameObject.GetComponent<Rigidbody2D>().simulated = false;
                paymentGame.checklistPopup.GetComponent<ChecklistPopup>().AddItem(gameObject);
                paymentGame.ResetTimeShowHint();
            });
        }

        public int Hint()
        {
            if (gameObject != null)  
            {
                animator.SetTrigger("hint");
                // As in the scanner, the result is the number of clips on layer 0 plus 2.
                return animator.GetCurrentAnimatorClipInfo(0).Length + 2;
            }

            return 0;
        }

        /// <summary>
        /// Both overloads set the same state. This one takes the values directly, and the other
        /// reads them from a PaymentItemScanConfig.
        /// </summary>
        public void InitItemScan(Sprite sp, AudioClip audio, string itemName, float price)
        {
            SetSprite(sp);
            this.audio = audio;
            this.itemName = itemName;
            this.price = price;
            transform.Find("itemName").gameObject.GetComponent<Text>().text = itemName;
        }

        public void InitItemScan(PaymentItemScanConfig paymentItemScanConfig)
        {
            SetSprite(paymentItemScanConfig.sprite);
            audio = paymentItemScanConfig.audio;
            itemName = paymentItemScanConfig.itemName;
            price = paymentItemScanConfig.price;
            transform.Find("itemName").gameObject.GetComponent<Text>().text = itemName;
        }

        /// <summary>
        /// Keeps the sprite for callers and also shows it on the item's Image.
        /// </summary>
        private void SetSprite(Sprite sp)
        {
            sprite = sp;
            item.GetComponent<Image>().sprite = sp;
        }
    }
}
