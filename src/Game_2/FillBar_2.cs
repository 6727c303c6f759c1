/*
 * Runs a four-second countdown that drives two sliders under the progress object and, when time
 * runs out, calls back into the controller once. The bar starts paused: SetValueRun(false) starts
 * it and SetTimeToMax refills the time. On reaching zero it fires its own UnityEvent, whose only
 * listener forwards to controller.BindFromOtherScript, then pauses itself and hides the progress
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Game_2
{
    public class FillBar_2 : MonoBehaviour
    {
        /// <summary>
        /// Receives the BindFromOtherScript call each time the countdown hits zero.
        /// </summary>
        public BindingDatasGame2 controller;

        private UnityEvent onProgressToZero;
        /// <summary>
        /// True means paused, so nothing counts down until SetValueRun(false) is called.
        /// </summary>
        private bool stop = true;
        [HideInInspector]
        public float timeRemaining;
        private const float timeMax = 4f;
        public GameObject progress;

        void Start()
        {
            if (onProgressToZero == null)
            {
                onProgressToZero = new UnityEvent();
            }

            onProgressToZero.AddListener(OnProgressToZero);

            SetTimeToMax();
        }

        void Update()
        {
            if (!stop)
            {
                // Both child sliders show the same fraction of the four seconds; with 2 seconds
                // left each is set to 2 / 4 = 0.5.
                progress.transform.GetChild(0).GetComponent<Slider>().value = CalculateSliderValue();
                progress.transform.GetChild(1).GetComponent<Slider>().value = CalculateSliderValue();

                // The decrement below runs after this check, so the time can dip below zero for
                // one frame before it is clamped here and the event fires.
                if (timeRemaining <= 0)
                {
                    timeRemaining = 0;
                    // Perform action when time reaches zero
                    onProgressToZero.Invoke();
                    stop = true;
                    progress.SetActive(false);
                }

                if (timeRemaining > 0)
                {
                    timeRemaining -= Time.deltaTime;
                }
            }
        }

        private float CalculateSliderValue()
        {
            float sliderValue = timeRemaining / timeMax; // Assuming maximum time remaining is 4 seconds

            return sliderValue;
        }

        public void SetTimeToMax()
        {
            timeRemaining = 4f;
        }

        public void SetValueRun(bool status)
        {
            stop = status;
        }

        private void OnProgressToZero()
        {
            controller.BindFromOtherScript();
        }
    }
}
