/*
 * Moves a guiding hand from CurrentObjectPos toward Target, like EchoEffect, and also leaves
 * trailing echo clones. The hint appears after timeToShowGuilding seconds and stops at the first
 * mouse press. While it shows, each frame moves the hand one step and may spawn an echo at its
 * position. After reaching the target it pauses half a second, then snaps back to where it
 * started.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Lv5_BongRo
{
    public class HandHelping : MonoBehaviour
    {
        public Transform parent;
        public float speed = 1f;
        float resetTime = .5f;
        public Transform CurrentObjectPos;
        public Transform Target;

        Vector3 _currentPosition;

        public float timeToShowGuilding;

        bool isShowGuiding;

        public Image handGuilding;

        public GameObject echo;
        public GameObject guild;
        public float timeBtwSpawns;
        public float startTimeBtwSpawns;

        private void Start()
        {
            _currentPosition = transform.position;
            DelayGuiding();
        }


        private void DelayGuiding()
        {
            TaskUtil.Delay(this, () => { isShowGuiding = true; this.handGuilding.enabled = true; }, timeToShowGuilding);
        }

        private void Update()
        {
            if (isShowGuiding == false)
            {
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                isShowGuiding = false;
                this.handGuilding.enabled = false;
            }

            MoveGuilding();
        }

        public void MoveGuilding()
        {

            float step = speed * Time.deltaTime; // Количество преоразу Time.deltaTime

            // The step starts from CurrentObjectPos rather than this transform, so progress
            // depends on that object moving.
            transform.position = Vector3.MoveTowards(CurrentObjectPos.position, Target.position, step); // Метод перемещения
            EchoVFX();
            if (Vector3.Distance(CurrentObjectPos.position, Target.position) < 0.001f) // Дистанция
            {
                resetTime -= Time.deltaTime;
                if (resetTime <= 0f)
                {
                    transform.position = _currentPosition;
                    resetTime = 0.5f;
                }
            }
        }

        

        public void EchoVFX()
        {
            // Moves the echo template itself to (1, 0) on every call; clones still spawn at the
            // hand's position.
            echo.transform.position = new Vector2(1, 0);
            // Spawn timer: with startTimeBtwSpawns 0.2, a clone appears about every 0.2 s, is
            // turned 90 degrees on Z and is destroyed after 1.5 s.
            if (timeBtwSpawns <= 0)
            {
                var echoInstance = Instantiate(echo, transform.position, Quaternion.identity);
                echoInstance.transform.Rotate(0, 0, 90);
                timeBtwSpawns = startTimeBtwSpawns;
                Destroy(echoInstance, 1.5f);
            }
            else
            {
                timeBtwSpawns -= Time.deltaTime;
            }
        }
    }
}
