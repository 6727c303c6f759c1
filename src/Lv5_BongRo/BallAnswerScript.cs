/*
 * Holds one basket's answer text and audio clip, shows that text, and plays the basket's hit or
 * miss animation and particles when the throw logic asks for them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Lv5_BongRo
{
    public class BallAnswerScript : MonoBehaviour
    {
        public string answer;

        [SerializeField] private GameObject coll;
        [SerializeField] private ParticleSystem playVFX;
        [SerializeField] private Text txtAnswer;

        public AudioClip clip;

        [SerializeField] private Animator animBox;

        public string getAnswer()
        {
            return this.answer;
        }

        public void ShowColl(bool isShow)
        {
            coll.SetActive(isShow);
        }

        public void ShowVfx()
        {
            playVFX.Play();
        }

        public void PlayThrowIn()
        {
            animBox.Play("basket_throw in");
        }
        public void PlayThrowOut()
        {
            animBox.Play("basket_throw _out");
        }

        /// <summary>
        /// The compared answer and the shown text come from the same string, so what the player
        /// reads is exactly what the throw logic matches.
        /// </summary>
        public void SetContent(string content, AudioClip clipAudio)
        {
            answer = content;
            txtAnswer.text = content;
            clip = clipAudio;
        }

        public void AnswerFade()
        {
            txtAnswer.CrossFadeAlpha(0, 1, false);
        }

        /// <summary>
        /// Fades the text toward alpha over one second, starting after timeappear seconds;
        /// AnswerFade instead fades it to 0 at once.
        /// </summary>
        public void AnswerAppear(float alpha, float timeappear)
        {
            TaskUtil.Delay(this, ()=>{
                txtAnswer.CrossFadeAlpha(alpha, 1, false);
            }, timeappear);
        }
    }
}
