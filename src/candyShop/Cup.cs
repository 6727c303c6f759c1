/*
 * A cup on the conveyor: it returns to the pool when it hits a screen edge and, when a ball of its
 * own item name enters its trigger, reports the catch and fades the ball.
 */
using UnityEngine;
using UnityEngine.UI;

namespace candyShop
{
    public class Cup : MonoBehaviour
    {
        private Sprite cupBaseSprite;
        void Start()
        {
            foreach (Transform child in transform)
            {
                if (child.gameObject.name == "CupBase")
                {
                    cupBaseSprite = child.gameObject.GetComponent<Image>().sprite;
                }
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        //For rollback to object pool
        private void OnCollisionEnter2D(Collision2D collision)
        {
            // Hitting a tagged "ScreenEdge" deactivates the cup and queues it for reuse by
            // CupsController.
            if (collision.gameObject.tag == "ScreenEdge" && ObjectPooling.Instance)
            {
                ObjectPooling.Instance.returnGameObjectToPool(this.gameObject);
            }

            if (collision.gameObject.tag == "Ball")
            {
                PlayCandyHitCupSound();
            }
        }

        private void PlayCandyHitCupSound()
        {
            AudioManager.Instance.Play("candyHitCup");
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Only a ball whose object name equals this cup's name counts; CupsController sets the
            // cup's name to the chosen item name.
            if (collision.gameObject.tag == "Ball" && collision.gameObject.name == this.name)
            {
                CandyShop.Instance.OnCandyCollected(this.name);
                collision.gameObject.GetComponent<Ball>().FadeWhenInCup();
            }
        }

        public void SetColor(Sprite sprite)
        {
            GetComponentInChildren<CupBase>().SetColor(sprite);
        }
    }
}
