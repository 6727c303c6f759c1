/*
 * Pooled candy ball. BallsController takes it from the pool and calls SetColor, which also
 * restores full opacity after FadeWhenInCup dimmed it to 0.6. Touching a ScreenEdge collider
 * returns it to the pool. Touching the Conveyor plays the slider hit sound, which AudioManager
 * mutes once the game is done.
 */
using UnityEngine;
using UnityEngine.UI;

namespace candyShop
{
    public class Ball : MonoBehaviour
    {
        private CanvasGroup canvasGroup;
        private Image image;

        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            image = GetComponent<Image>();
        }
        private void Start()
        {

        }
        private void Update()
        {

        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.tag == "ScreenEdge")
            {
                if (ObjectPooling.Instance)
                {
                    ObjectPooling.Instance.returnGameObjectToPool(gameObject);
                }
            }
            if(collision.gameObject.tag == "Conveyor")
            {
                PlayHitConveyorSound();
            }
        }

        private void PlayHitConveyorSound()
        {
            AudioManager.Instance.Play("candyHitSlider");
        }

        public void SetColor(Sprite sprite)
        {
            image.sprite = sprite;
            canvasGroup.alpha = 1f;
        }
        public void FadeWhenInCup()
        {
            canvasGroup.alpha = 0.6f;
        }
    }
}
