/*
 * Slides this object to a destination, eases back part way, returns, then snaps there and destroys
 * the destination object and this component. OpenScroll runs each leg and BounceBack chooses the
 * next one by iteration count.
 */
using UnityEngine;
using System.Collections;

public class ScrollAnimation : MonoBehaviour
{
    [SerializeField] private float duration = 2f;
    [SerializeField] private Transform destination;
    [SerializeField] private float bounceBackDuration;
    [SerializeField][Range(0, 1)] private float bounceBack;
    private float elapsedTime;
    
    private Vector3 startPosition;
    private Vector3 endPosition;
    int iteration;

    void Start()
    {
        startPosition = transform.position;
        endPosition = destination.position;
        StartCoroutine(OpenScroll());
    }

    IEnumerator OpenScroll()
    {
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            transform.position = Vector3.Lerp(startPosition, endPosition, elapsedTime / duration);
            yield return null;
        }
        iteration++; 
        BounceBack();
    }

    void BounceBack()
    {
        if (iteration == 1)
        {
            // Uses the old start before it is overwritten: start (0,0), destination (0,10) and
            // bounceBack 0.3 give (0,7), so the object moves back from 10 to 7.
            endPosition = Vector3.Lerp(startPosition, endPosition, 1 - bounceBack);
            startPosition = destination.position;
            elapsedTime = 0;
            duration = bounceBackDuration;
            StartCoroutine(OpenScroll());
        }
        else if (iteration == 2)
        {
            endPosition = destination.position;
            startPosition = transform.position;
            elapsedTime = 0;
            StartCoroutine(OpenScroll());
        }
        else if (iteration == 3)
        {   
            // Only the component is destroyed, so the object stays at the destination.
            transform.position = destination.position;
            Destroy(destination.gameObject);
            Destroy(this);
        }
    }
}
