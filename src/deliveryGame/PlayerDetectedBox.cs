/*
 * Runs the delivery sequence when the player's detection box enters a collider tagged "Finish". It
 * tells Delivery the delivery has started, waits for the player's throw, then the thank-you sound
 * plus 200 ms, then the store's reaction, and finally reports the finish.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

namespace deliveryGame
{
    public class PlayerDetectedBox : MonoBehaviour
    {
        private void Start()
        {
        }

        private void Update()
        {
        }

        private async void OnTriggerEnter2D(Collider2D collision)
        {
            // 當角色碰到customer會產生送東西的動畫
            if(collision.gameObject.CompareTag("Finish"))
            {
                Delivery.Instance.OnPlayerDelivery();
                await transform.parent.GetComponent<Player>().PlayDeliveryAnimationAsync(collision.gameObject);
                AudioManager.Instance.Play("thank_you");
                // Waits the clip length plus 200 ms; for example, a 1.5 s clip gives 1700 ms.
                await UniTask.Delay((int)(1000 * AudioManager.Instance.GetSoundLength("thank_you") + 200));
                await collision.transform.parent.GetComponent<Store>().PlayReceivedProductAnimationAsync();
                Delivery.Instance.OnPlayerDeliveringFinished();
            }
        }
    }
}
