/*
 * Runs an action after a given number of seconds, as a coroutine on the given MonoBehaviour. A
 * null action is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class TaskUtil
{
    public static Coroutine Delay(MonoBehaviour mon, Action action, float time)
    {
        return mon.StartCoroutine(IEDelay(time, action));
    }

    public static IEnumerator IEDelay(float time, Action action)
    {
        yield return new WaitForSeconds(time);

        action?.Invoke();
    }
}
