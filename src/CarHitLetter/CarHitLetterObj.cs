/*
 * Represents a hittable letter in the play area, holding a text object that carries a
 * CarHitLetterLetter. GetInfo fills in the letter, its audio and the text's start target, and
 * LetterStart forwards the fly-in animation. GetMyText lets the car compare this letter with the
 * expected one. On a correct hit, CorrectTriger moves the text and the correct particle under
 * myParent so they stay active, sends the text to the box, and deactivates this object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CarHitLetter
{
    public class CarHitLetterObj : MonoBehaviour
    {
        Rigidbody2D rig;
        public float defaultSpeed = 1f;
        public float moveSpeed = 1f;

        [SerializeField] private Text myText;

        public string myAnswear;
        public bool moving;
        public int id;
        public AudioClip myLetterAudio;
        public float delaytimeDestroy = 1f;
        [SerializeField] private GameObject particle;
        [SerializeField] private GameObject correctParticle;
        [SerializeField] private GameObject myParent;

        // Start is called before the first frame update
        void Start()
        {
            rig = GetComponent<Rigidbody2D>();
            myText.enabled = false;
        }

        public void CorrectTriger(int idNow)
        {
            id = idNow;
            particle.SetActive(false);
            myText.gameObject.transform.parent = myParent.transform;
            myText.gameObject.transform.position = transform.position;
            correctParticle.GetComponent<ParticleSystem>().Play();
            correctParticle.transform.parent = myParent.transform;
            // Destroying after 1.5 seconds removes the reparented particle, which would otherwise
            // stay under myParent.
            Destroy(correctParticle, 1.5f);
            this.myText.gameObject.GetComponent<CarHitLetterLetter>().ComeToBoxText(this.id);
            gameObject.SetActive(false);
        }

        public void GetInfo(string letterText, AudioClip letterAudioClip, GameObject textStatTaget, GameObject parent)
        {
            myParent = parent;
            myLetterAudio = letterAudioClip;
            myText.text = letterText;
            this.myText.gameObject.GetComponent<CarHitLetterLetter>().tagetStart = textStatTaget;
        }

        public void LetterStart()
        {
            myText.gameObject.GetComponent<CarHitLetterLetter>().StartComeToTaget();
        }

        public string GetMyText()
        {
            return myText.text;
        }
    }
}
