/*
 * Drives the conveyor belt. The SurfaceEffector2D speed moves the bodies on the belt, and the
 * child Animator speed makes the belt art scroll in step; both are set from Packing's
 * conveyerSpeed at Start.
 */
using UnityEngine;

namespace packingGame{
    public class Conveyor : MonoBehaviour
    {
        private SurfaceEffector2D surfaceEffector;
        private Animator conveyorAnimator;

        void Awake(){
            conveyorAnimator = GetComponentInChildren<Animator>();
        }

        // Start is called before the first frame update
        void Start()
        {
            surfaceEffector = GetComponent<SurfaceEffector2D>();
            SetSliderSpeed(Packing.Instance.conveyerSpeed);
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        public void SetSliderSpeed(float speed){
            if(conveyorAnimator){
                // The animator runs at 0.22 of the effector speed, e.g. a speed of 5 gives an
                // animator speed of 1.1.
                conveyorAnimator.speed = 0.22f * speed;
            }
            if(surfaceEffector){
                surfaceEffector.speed = speed;
            }

        }
    }
}
