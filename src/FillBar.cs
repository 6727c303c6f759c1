/*
 * Keeps a countdown value that starts at its maximum. Start creates the private UnityEvent when it
 * is null, registers OnProgressToZero on it, and then fills timeRemaining from timeMax.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FillBar : MonoBehaviour
{
    private bool stop = true;

    private UnityEvent onProgressToZero;

    [HideInInspector]
    public float timeRemaining;

    /// <summary>
    /// Protected so subclasses can set it, as DemoChildClass does through TimeMax.
    /// </summary>
    protected float timeMax;
    public GameObject progress;
    
    void Start()
    {
        if (onProgressToZero == null)
            onProgressToZero = new UnityEvent();

        onProgressToZero.AddListener(OnProgressToZero);
        // Copies whatever timeMax holds when Start runs, so the maximum must be set before then.
        SetTimeToMax();
    }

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
        Debug.Log("");
    }
}
