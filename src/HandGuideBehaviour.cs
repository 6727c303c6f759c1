/*
 * Pulses the object's x and y scale back and forth between DesignedMinSize and DesignedMaxSize,
 * keeping the z scale it had at Start. ShowTutorial shows or hides the whole object.
 */
using UnityEngine;

public class HandGuideBehaviour : MonoBehaviour
{
    public float DesignedMaxSize = 12f;
    public float DesignedMinSize = 10f;
    public float ResizingSpeed = .5f;
    private float _step;
    private Vector3 _designedMaxSize;
    private Vector3 _designedMinSize;

    // Start is called before the first frame update
    void Start()
    {
        _designedMaxSize.x = DesignedMaxSize;
        _designedMaxSize.y = DesignedMaxSize;
        _designedMaxSize.z = transform.localScale.z;
        _designedMinSize.x = DesignedMinSize;
        _designedMinSize.y = DesignedMinSize;
        _designedMinSize.z = transform.localScale.z;
    }

    // Update is called once per frame
    void Update()
    {
        _step += ResizingSpeed * Time.deltaTime;
        // Lerp clamps the step at 1, so the scale lands on the current end. With a speed of 0.5,
        // each sweep takes about 2 seconds; then ChangeSize swaps the two ends and the step
        // restarts.
        transform.localScale = Vector3.Lerp(_designedMinSize, _designedMaxSize, _step);
        if (transform.localScale == _designedMaxSize)
        {
            ChangeSize(ref _designedMaxSize, ref _designedMinSize);
            _step = 0;
        }
        else if (transform.localScale == _designedMinSize)
        {
            ChangeSize(ref _designedMinSize, ref _designedMaxSize);
            _step = 0;
        }
    }

    private void ChangeSize(ref Vector3 original, ref Vector3 target)
    {
        Vector3 tmp = original;
        original = target;
        target = tmp;
    }

    public void ShowTutorial(bool value)
    {
        this.gameObject.SetActive(value);
    }
}
