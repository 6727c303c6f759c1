using System.Collections;
using UnityEngine;

/// <summary>
/// The star reward effect. The caller sets ea, the number of stars to show (1 to 3), before the
/// effect starts; the stars appear one after another, delay seconds apart, and isEnd turns true
/// once the last one is shown, which the callers wait for.
/// </summary>
public class starFxController : MonoBehaviour
{
    public int ea;
    public float delay = 0.5f;
    public bool isEnd;

    private void Start()
    {
        StartCoroutine(PlayStars());
    }

    private IEnumerator PlayStars()
    {
        isEnd = false;
        for (int i = 0; i < ea; i++)
        {
            yield return new WaitForSeconds(delay);
        }
        isEnd = true;
    }
}
