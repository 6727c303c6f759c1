/*
 * Throws a test exception from Update on the first frame, then once every 61 frames: the counter
 * resets to 60 and counts down to zero before the next throw.
 */
using UnityEngine;

public class CrashlyticsTester : MonoBehaviour
{
    private int updatesBeforeException;

    void Start()
    {
        updatesBeforeException = 0;
    }

    void Update()
    {
        throwExceptionEvery60Updates();
    }

    private void throwExceptionEvery60Updates()
    {
        if (updatesBeforeException > 0)
        {
            --updatesBeforeException;
        }
        else
        {
            updatesBeforeException = 60;
            throw new System.Exception("test exception please ignore");
        }
    }
}
