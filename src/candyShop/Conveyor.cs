using UnityEngine;

namespace candyShop
{
    /// <summary>
    /// Moves balls by setting the SurfaceEffector2D speed to the value CandyShop gives.
    /// </summary>
    public class Conveyor : MonoBehaviour
    {
        private SurfaceEffector2D surfaceEffector;

        // Start is called before the first frame update
        void Start()
        {
            this.surfaceEffector = GetComponent<SurfaceEffector2D>();
            SetSliderSpeed(CandyShop.Instance.conveyerSpeed);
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
            }
        }
    }
}
