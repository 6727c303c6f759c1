/*
 * Switches the assigned Rigidbody2D to Dynamic when the "Play" input button is pressed.
 */
using UnityEngine;

public class Player : MonoBehaviour {
    public Rigidbody2D rb;

    private void Update() {
        if (Input.GetButtonDown("Play")) {
            rb.bodyType = RigidbodyType2D.Dynamic;
        }
    }
}
