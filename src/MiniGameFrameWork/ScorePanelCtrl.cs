/*
 * Shows and animates the score for an EduMiniGame found on the parent object. Start registers
 * PlayerAnswerCallback, which runs DoAnim on each correct answer. DoAnim spawns a short-lived
 * score prefab, waits mWaitTimeDoAnim and plays the particle. It then counts the displayed number
 * up by mScoreForEachCorrectAnswer over 0.25 seconds and triggers the image animator.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;
using DG.Tweening;

namespace MiniGameFrameWork
{
    public class ScorePanelCtrl : MonoBehaviour
    {
        public TextMeshProUGUI mScoreTxt;
        public GameObject mScoreImage;
        public int mScoreForEachCorrectAnswer;
        private int mCurrentScore;
        public float SpawnedScoreLifeTime = 0.5f;
        public float mWaitTimeDoAnim = 1f;
        public GameObject SpawnedScorePref;
        public Transform SpawnedPosition;
        private EduMiniGame mMiniGameObj;
        public GameObject mParticleVFX; 

        // Start is called before the first frame update
        void Start()
        {
            mMiniGameObj = gameObject.transform.parent.gameObject.GetComponent<EduMiniGame>();
            mScoreTxt.text = mCurrentScore + "" ;
            if (mMiniGameObj != null)
                mMiniGameObj.RegisterAnswerCallback(PlayerAnswerCallback);
            else Debug.Log("WARNING!!!! can not get minigame Object");
        }


        public void PlayerAnswerCallback(bool isCorrect, Vector3 pos)
        {
            if (isCorrect)
                StartCoroutine(DoAnim());
        }

        IEnumerator DoAnim()
        {
            if (SpawnedScorePref != null)
            {
                // The spawned copy is parented under the mini game object and keeps the prefab's
                // own rotation.
                GameObject tmp = Instantiate(SpawnedScorePref, SpawnedPosition.position, SpawnedScorePref.transform.rotation, mMiniGameObj.transform);
                Destroy(tmp, SpawnedScoreLifeTime);                
            }
            yield return new WaitForSeconds(mWaitTimeDoAnim);
            if (mParticleVFX != null)
                mParticleVFX.GetComponent<ParticleSystem>().Play();
            // The tween starts from the old mCurrentScore, which is raised only after this call;
            // e.g. with 20 plus 10 the display counts from 20 to 30, while the stored score
            // becomes 30 at once.
            DOVirtual.Float(mCurrentScore, mCurrentScore + mScoreForEachCorrectAnswer, 0.25f, (float f) =>
            {
                mScoreTxt.text = "" + (int)f;
            })
            .OnComplete(() =>
            {
            });
            mCurrentScore += mScoreForEachCorrectAnswer;
            Animator imageAnim = mScoreImage.GetComponent<Animator>();
            if (imageAnim != null)
                imageAnim.SetTrigger("scoreAnim");
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
