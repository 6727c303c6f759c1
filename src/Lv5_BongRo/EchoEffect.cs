/*
 * Moves this object from CurrentObjectPos toward Target as a guiding hand hint. The hint appears
 * after timeToShowGuilding seconds and is hidden at the first mouse press. Once the target is
 * reached, it waits half a second and snaps back to its start position.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Lv5_BongRo
{
    public class EchoEffect : MonoBehaviour
    {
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

        public System.Collections.Generic.List<Image> listArrow;
        private void Start()
        {
            _currentPosition = transform.position;
            DelayGuiding();
        }

        void OnEnable()
        {
            ShowAnimationArrow();
        }

        private void DelayGuiding()
        {
            // TaskUtil.Delay runs the callback after timeToShowGuilding seconds; until then Update
            // returns at once.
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

            // MoveTowards starts from CurrentObjectPos, not from this transform. If that is this
            // same transform, the hand advances speed units per second.
            transform.position = Vector3.MoveTowards(CurrentObjectPos.position, Target.position, step); // Метод перемещения

            // Once within 0.001 of the target, resetTime counts down from 0.5 s. Then the hand
            // returns to where it stood at Start and the countdown refills.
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

        private void ShowAnimationArrow()
        {
            for (int i = 0; i < listArrow.Count; i++)
            {
            }
        }
    }
}
