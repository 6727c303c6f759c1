/*
 * Pulses the object's scale between 0.92 and 1.02 on x and y while enabled, using two 0.8-second
 * linear DOTween tweens that start each other on completion. Only while the object is still active
 * does one start the other. A UniformModifier's Radius falls by 0.75 every 0.05 s while growing
 * and rises the same way while shrinking.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class EffectLeson : MonoBehaviour
{
    private void OnEnable()
    {
        // A zero-duration tween snaps the scale, and Radius is reset to 36, so each enable starts
        // from the same state.
        transform.DOScale(new Vector3(0.92f, 0.92f, 1f), 0);
        GetComponent<UniformModifier>().Radius = 36;
        StartCoroutine(zoomOut());
    }

    IEnumerator zoomOut()
    {
        var _zoom = this.transform.DOScale(new Vector3(1.02f, 1.02f, 1f), 0.8f).SetEase(Ease.Linear).OnComplete(
            () =>
        {
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(zoomIn());
            }
        });
        while (_zoom.IsActive())
        {
            GetComponent<UniformModifier>().Radius -= 0.75f;
            yield return new WaitForSeconds(0.05f);
        }
    }
    IEnumerator zoomIn()
    {
        var _zoom = this.transform.DOScale(new Vector3(0.92f, 0.92f, 1f), 0.8f).SetEase(Ease.Linear).OnComplete(
            () =>
        {
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(zoomOut());
            }
        });

        while (_zoom.IsActive())
        {
            GetComponent<UniformModifier>().Radius += 0.75f;
            yield return new WaitForSeconds(0.05f);
        }
    }
}
