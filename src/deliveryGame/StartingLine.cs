/*
 * Moves left every physics step at 4.4 units per second times StoreController's game speed, so it
 * stops when the game speed is 0. It destroys itself on touching a collider tagged "Conveyor".
 */
using UnityEngine;

namespace deliveryGame
{
    public class StartingLine : MonoBehaviour
    {
        private float m_fFactorSpeed = 4.4f;

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void FixedUpdate()
        {
            transform.position = new Vector2(
                transform.position.x - (Time.deltaTime * m_fFactorSpeed * StoreController.Instance.m_gameSpeed),
                transform.position.y
            );
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Conveyor"))
            {
                Destroy(gameObject);
            }
        }
    }
}
