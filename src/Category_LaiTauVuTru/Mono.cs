/*
 * Handles the player ship: its trigger routes each hit to the matching GameManager handler by the
 * other object's name. The two button handlers move it, with a sound, to local x = 185 or -185.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Category_LaiTauVuTru
{
    public class Mono : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private GameManager gameManager;

        [SerializeField]
        private AudioSource audioSource;

        [SerializeField]
        private AudioClip changeLaneSound;

        /// <summary>
        /// Names are compared exactly and any other name is ignored; coin and answer hits set no
        /// Animator trigger here.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.name == "Coin")
            {
                gameManager.OnCoinCollision(collider);
                return;
            }

            if (collider.name == "Satelite")
            {
                animator.SetTrigger("stun");
                gameManager.OnSateliteCollision(collider);
                return;
            }

            if (collider.name == "Stone")
            {
                animator.SetTrigger("damaged");
                gameManager.OnStoneCollision(collider);
                return;
            }

            if (collider.name == "DapAn")
            {
                gameManager.OnDapAnCollision(collider);
                return;
            }
        }


        public void TurnRightButtonClick()
        {
            audioSource.PlayOneShot(changeLaneSound);
            transform.DOLocalMoveX(185f, 0.5f);
        }

        public void TurnLeftButtonClick()
        {
            audioSource.PlayOneShot(changeLaneSound);
            transform.DOLocalMoveX(-185f, 0.5f);
            // Only the left turn ends guidance mode early; after a right turn, GenerateItem's 4 s
            // timer ends it.
            gameManager.EndGuilding();
        }
    }
}
