using Cysharp.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace candyShop
{
    /// <summary>
    /// Shows the machine animation and plays the work sound while candies are spawned.
    /// </summary>
    public class CandyMachine : MonoBehaviour
    {
        private Animator animator;
        private Image machineImage;
        private float animationDuration = 1.0f;

        // Start is called before the first frame update
        void Start()
        {
            animator = GetComponent<Animator>();
            machineImage = GetComponent<Image>();

            AnimationClip[] clips = animator.runtimeAnimatorController.animationClips; // Lấy thông tin về các animation clip trong Animator Controller
            foreach (AnimationClip clip in clips)
            {
                // Each clip overwrites the value, so only the last clip's length is used.
                animationDuration = clip.length;
            }

            Debug.Log("Animation duration: " + animationDuration);

            StopAnimationAndSound();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void StopAnimationAndSound()
        {
            this.animator.enabled = false;
            AudioManager.Instance.Stop("machinework");
        }

        /// <summary>
        /// Called on every spawn step while a button is held. Each call starts another sound
        /// coroutine.
        /// </summary>
        public void OnSpawnCandy()
        {
            this.animator.enabled = true;
            StartCoroutine(PlayAnimationSound());
        }

        System.Collections.IEnumerator PlayAnimationSound()
        {
            AudioManager.Instance.Play("machinework");
            yield return new WaitForSeconds(animationDuration); // Đợi âm thanh kết thúc
            AudioManager.Instance.Stop("machinework");
        }
    }
}
