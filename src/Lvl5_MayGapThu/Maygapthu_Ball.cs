/*
 * Plays sounds for a ball. A collision sound plays when the ball hits an object named Table, but
 * only after its first three seconds from Start. Its answer voice plays on request, only if one is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lvl5_MayGapThu
{
    public class Maygapthu_Ball : MonoBehaviour
    {
        [SerializeField] private AudioClip answerVoice;
        [SerializeField] private AudioClip collisionSound;
        [SerializeField] private AudioSource audioSource;

        float beginTime;

        private void Start()
        {
            beginTime = Time.time;
        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            if (coll.gameObject.name == "Table" && Time.time > beginTime + 3)
            {
                audioSource.PlayOneShot(collisionSound);
            }
        }

        public void PlayAnswerVoice()
        {
            if(answerVoice != null)
            {
                audioSource.PlayOneShot(answerVoice);
            }
        }
    }
}
