/*
 * Hides an answer object at once, plays its audio after delayTimePlaySound seconds, and
 * deactivates it delayTimeDeactiveObj seconds later; correct answers always run this sequence,
 * wrong answers only when playSoundWhenWrong is set.
 */
using System.Collections;
using UnityEngine;
namespace GameMecung
{
    public class AnswearObj : MonoBehaviour
    {
        public float delayTimePlaySound = 1f;
        public float delayTimeDeactiveObj = 2f;
        public bool playSoundWhenWrong;
        [SerializeField] private AudioSource myAudioSource;
        
        // Use this for initialization
        void Awake()
        {
            myAudioSource = GetComponent<AudioSource>();
        }
        
        void Start()
        {

        }

        public void PlayOnCorrect()
        {

            StartCoroutine(DelayPlaySound());

        }
        IEnumerator DelayPlaySound()
        {
            // Scaling to zero hides the object while it stays active, since deactivating it first
            // would stop this coroutine before the sound plays.
            gameObject.transform.localScale = Vector3.zero;
            yield return new WaitForSeconds(delayTimePlaySound);
            myAudioSource.Play();
            yield return new WaitForSeconds(delayTimeDeactiveObj);
            gameObject.SetActive(false);
        }

        public void PlayOnWrong()
        {
            if (playSoundWhenWrong){
                StartCoroutine(DelayPlaySound());
            }

        }

        // Update is called once per frame
        void Update()
        {
        
        }

    }
}
