/*
 * Drives a belt through a SurfaceEffector2D and starts or stops its sound and animation only when
 * the speed crosses between stopped and moving.
 */
using UnityEngine;

namespace PaymentGame
{
    public class Conveyor : MonoBehaviour
    {
        private Animator animator;
        private SurfaceEffector2D surfaceEffector;

        [SerializeField]
        public GameObject spawnItem;
        public float moveSpeed;

        private void Awake()
        {
            animator = GetComponent<Animator>();
            surfaceEffector = GetComponent<SurfaceEffector2D>();
            moveSpeed = 0.0f;
        }

        private void Start()
        {
        }
        // Update is called once per frame
        void Update()
        {
        }

        public void SetSliderSpeed(float speed)
        {
            if (surfaceEffector)
            {
                surfaceEffector.speed = speed;
                // moveSpeed holds the previous speed. From 0 to 2 starts the audio and
                // moveForward, 2 to 3 only changes the belt speed, and 3 to 0 pauses the audio and
                // triggers idle.
                if (speed > 0.0f && moveSpeed == 0.0f)
                {
                    GetComponent<AudioSource>().Play();
                    animator.SetTrigger("moveForward");
                }
                else if (speed <= 0.0f && moveSpeed > 0.0f)
                {
                    GetComponent<AudioSource>().Pause();
                    animator.SetTrigger("idle");
                }
                moveSpeed = speed;
            }
        }
    }
}
