/*
 * Destroys its parent object when its 2D trigger touches a collider tagged "Conveyor".
 */
using UnityEngine;

public class StoreLastPoint : MonoBehaviour
{
    void Start()
    {
        
    }


    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Conveyor"))
        {
            Destroy(transform.parent.gameObject);
        }
    }
}
