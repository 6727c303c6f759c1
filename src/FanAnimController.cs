/*
 * Plays the named animator state after a random delay of 0 to 1 second on each enable.
 */
using UnityEngine;

public class FanAnimController : MonoBehaviour
{
    [SerializeField] string nameAnim;
    [SerializeField] Animator animator;

    private void OnEnable()
    {
        TaskUtil.Delay(this, () =>
        {
            animator.Play(nameAnim);
        }, Random.Range(0f, 1f));
    }
}
