/*
 * Scrolls this background down at ManaSpace's speed and wraps it from -2350 back to 2350.
 */
using UnityEngine;

namespace Lv5_LaiVutru
{
    public class MoveBg : MonoBehaviour
    {
        private void Update()
        {
            if (transform.localPosition.y <= -2350)
            {
                transform.localPosition = new Vector3(0, 2350, 0);
            }
            transform.Translate(Vector2.down * Time.deltaTime * ManaSpace.instance.speed);

        }
    }
}
