/*
 * Counts down from ten seconds while running and shows the remaining fraction on two sliders under
 * progress. When the time reaches zero, it fires a private event that calls
 * controller.BindFromOtherScript, stops the countdown and hides progress. The countdown starts
 * stopped. Callers start it with SetValueRun(false) and refill it with SetTimeToMax.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FillBar_12 : MonoBehaviour
{
    public BindingDatasGame12 controller;
    private UnityEvent onProgressToZero;
    [HideInInspector]
    public float timeRemaining;
    private const float timeMax = 10f;
    /// <summary>
    /// Starts true, so Update does nothing until SetValueRun(false) is called.
    /// </summary>
    private bool stop = true;
    public GameObject progress;

    #region Unity cycle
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
            // Children 0 and 1 of progress must each hold a Slider; with 2.5 s left, both get
            // 0.25.
            progress.transform.GetChild(0).GetComponent<Slider>().value = CalculateSliderValue();
            progress.transform.GetChild(1).GetComponent<Slider>().value = CalculateSliderValue();
            if (timeRemaining <= 0)
            {
                // The subtraction can overshoot, e.g. 0.1 minus a 0.3 s frame gives -0.2, so it is
                // clamped to zero here.
                timeRemaining = 0;
                onProgressToZero.Invoke();
                stop = true;
                progress.SetActive(false);
            }
            else if (timeRemaining > 0)
            {
                timeRemaining -= Time.deltaTime;
            }
        }
    }
    #endregion

    #region Methods

    private float CalculateSliderValue()
    {
        return timeRemaining / timeMax;
    }

    public void SetTimeToMax()
    {
        timeRemaining = timeMax;
    }

    public void SetValueRun(bool status)
    {
        stop = status;
    }

    private void OnProgressToZero()
    {
        controller.BindFromOtherScript();
    }
    #endregion

}
