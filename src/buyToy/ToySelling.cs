/*
 * A toy on a selling row. It slides horizontally each frame at BuyToysGame speed until it is sold
 * or the game is done. It records a selection when its button is released, which ToyController
 * polls and clears. ShowHint pulses its scale when it is not selected. DoBuySuccess marks it sold,
 * shrinks it and jumps it to a target point with a random tilt. It destroys itself on hitting
 * either screen-edge collider.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace buyToy
{
    public class ToySelling : MonoBehaviour
    {
        private Sprite sp;
        private bool isSelected;
        /// <summary>
        /// True while the hint pulse runs, so repeated ShowHint calls don't stack pulses.
        /// </summary>
        public bool isHint = false;
        public bool isSold { get; private set; }

        /// <summary>
        /// DOJump settings: jump power 3, one jump, over one second.
        /// </summary>
        private float jumpPower = 3.0f;
        private float duration = 1.0f;
        private int jumpCount = 1;
        /// <summary>
        /// Defaults to moving right; ToyController sets it to false for rows right of zero.
        /// </summary>
        private bool isMoveRight = true;

        public void SetMoveRight(bool value)
        {
            isMoveRight = value;
        }

        public void SetSprite(Sprite sp)
        {
            this.sp = sp;
        }

        public void SetSelected(bool isSelected)
        {
            this.isSelected = isSelected;
        }

        public bool IsSelected()
        {
            return isSelected;
        }

        public void InitToySell(ToyConfig toy)
        {
            this.sp = toy.sprite;
            // The itemName set here is the key ToyController uses to match this seller with the
            // toy to buy.
            this.gameObject.name = toy.itemName;
        }

        // Start is called before the first frame update
        void Start()
        {
            isHint = false;
            // The sprite is applied in Start, so InitToySell must come first; ToyController calls
            // it right after Instantiate.
            GetComponent<Image>().sprite = sp;
        }

        // Update is called once per frame
        void Update()
        {
            // Every seller stops moving once the game is done.
            if (BuyToysGame.Instance.IsGameDone()) return;
            
            if (!isSold)
            {
                // Speed is in world units per second, scaled by frame time; speed 2 at 60 fps
                // moves about 0.033 per frame.
                var moveVal = new Vector3(BuyToysGame.Instance.speed * Time.deltaTime, 0, 0);
                if (isMoveRight)
                {
                    transform.position += moveVal;
                }
                else
                {
                    transform.position -= moveVal;
                }
            }
        }

        public void OnButtonReleased()
        {
            isSelected = true;
        }

        public async void ShowHint()
        {
            // A selected toy skips the hint.
            if (isSelected == false) StartCoroutine(PlayAnimationHint());
        }

        public void DoBuySuccess(Vector3 endValue)
        {
            isSold = true;

            // đặt scale = kích thước note để lắp vào note
            // fly to position in note
            StopAllCoroutines();
            // Scales to 0.45 over half a second while the jump runs.
            transform.DOScale(0.45f, 0.5f);
            StartCoroutine(PlayAnimationBuySuccess(endValue));
        }

        private IEnumerator PlayAnimationHint()
        {
            if (!isHint)
            {
                // The one-second pulse goes up to 1.3 in 0.5 s and back to 1.0 in 0.5 s.
                isHint = true;
                transform.DOScale(1.3f, 0.5f);
                yield return new WaitForSeconds(0.5f);
                transform.DOScale(1.0f, 0.5f);
                yield return new WaitForSeconds(0.5f);
                isHint = false;
            }
        }

        private IEnumerator PlayAnimationBuySuccess(Vector3 endValue)
        {
            StopCoroutine(PlayAnimationHint());
            transform.DOJump(endValue, jumpPower, jumpCount, duration);
            var rotate = transform.rotation;
            // Integer Random.Range gives 0 to 88 extra degrees of z rotation.
            int rotateVal = Random.Range(0, 89);
            transform.DORotate(new Vector3(rotate.x, rotate.y, rotate.z + rotateVal), 0.5f);
            // Waits the jump duration plus half a second, which is 1.5 s with the defaults.
            yield return new WaitForSeconds(duration + 0.5f);
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            var obj = collision.gameObject;
            // Only colliders named exactly ScreenLeftEdge or ScreenRightEdge remove the toy.
            if (obj.name == "ScreenLeftEdge" || obj.name == "ScreenRightEdge")
            {
                Destroy(this.gameObject);
            }
        }
    }
}
