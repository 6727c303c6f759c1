/*
 * Plays the bounce sound through SoundManager whenever this object's 2D collider enters a
 * collision.
 */
using UnityEngine;

namespace Lv5_BongRo
{
    public class BallBounce_Sound : MonoBehaviour
    {
        [SerializeField] private SoundManager soundManager;


        void Start()
        {

        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            soundManager.PlayBounceSound();
        }
    }
}
