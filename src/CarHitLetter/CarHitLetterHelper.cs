/*
 * Shows a hint image that loops from the car toward a target object. ShowGuiding snaps the image
 * to the car, and after timeDelayMove the guiding flag lets Update move it. Once the image is
 * within 0.5 units of the target, it jumps back to the car and waits again. This repeats until
 * HideGuiding hides the image and clears the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CarHitLetter
{
    public class CarHitLetterHelper : MonoBehaviour
    {
        public CarHitLetterMaster gm;
        public GameObject car;
        public GameObject correctAnswear;

        public float speedMove = 1f;
        public float timeDelayMove = 1.5f;
        public Image renderer;
        bool guiding = false;

        void Start()
        {
            renderer.enabled = false;
        }

        private IEnumerator DelayMoving(float time)
        {
            guiding = false;
            yield return new WaitForSeconds(time);
            guiding = true;
        }

        public void ShowGuiding(GameObject obj)
        {
            if (this.gameObject.activeSelf)
            {
                this.correctAnswear = obj;
                renderer.enabled = true;
                StartCoroutine(DelayMoving(this.timeDelayMove));
                this.transform.position = this.car.transform.position;
            }
        }

        public void HideGuiding()
        {
            if (this.gameObject.activeSelf)
            {
                renderer.enabled = false;
                guiding = false;
            }
        }

        void Update()
        {
            if (guiding)
            {
                if (Vector2.Distance(this.transform.position, this.correctAnswear.transform.position) > 0.5f)
                {
                    // Lerping by deltaTime times speedMove covers a fixed fraction of the
                    // remaining gap each frame, so the motion eases out; e.g. with speedMove 1 at
                    // 60 fps it moves about 1/60 of the distance per frame.
                    this.transform.position = Vector2.Lerp(this.transform.position, this.correctAnswear.transform.position, Time.deltaTime * this.speedMove);
                }
                else
                {
                    this.transform.position = this.car.transform.position;
                    StartCoroutine(DelayMoving(this.timeDelayMove));
                }
            }
        }
    }
}
