/*
 * Runs a ten second countdown shown on two sliders under progress. The countdown starts stopped
 * and runs after SetValueRun(false). When time reaches zero, it increments Counter, stops and
 * hides progress.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game_4
{
    public class FillBar_4 : MonoBehaviour
    { 
        public BindingDatasGame4 controller;

        [HideInInspector] public float timeRemaining;
        const float timeMax = 10;

        private int counter;
        public int Counter
        {
            get { return counter; }
            set { counter = value; }
        }

        /// <summary>
        /// True means paused, so nothing counts down until SetValueRun(false) is called.
        /// </summary>
        private bool stop = true;
        public GameObject progress;

        void Start()
        {
            SetTimeToMax();
        }

        void Update()
        {
            if (!stop)
            {
                // Each slider value is timeRemaining over timeMax, so 2.5 seconds left gives 0.25.
                // It is set before this frame's decrement, and progress needs at least two
                // children that have Sliders.
                progress.transform.GetChild(0).GetComponent<Slider>().value = CalculateSliderValue();
                progress.transform.GetChild(1).GetComponent<Slider>().value = CalculateSliderValue();
                
                if (timeRemaining <= 0)
                {
                    // Clamped because the last decrement can go below zero. If SetTimeToMax is not
                    // called before the next run, the first Update lands here again and counts a
                    // second expiry.
                    timeRemaining = 0;
                    counter++;
                    stop = true;
                    
                    progress.SetActive(false);
                }
                else if (timeRemaining > 0)
                {
                    timeRemaining -= Time.deltaTime;
                }
            }
            
        }

        //Calculate Slider Value up to Timemax
        float CalculateSliderValue()
        {
            return timeRemaining / timeMax;
        }

        //Set Timeremaining to 10f
        public void SetTimeToMax()
        {
            timeRemaining = timeMax;
        }

        public void SetValueRun(bool status)
        {
            stop = status;
        }
    }
}
