/*
 * Holds a reference to the ball action script and switches the guiding hand object on or off
 * through ShowAnimHand; the game manager hides it when the ending shows.
 */
using DG.Tweening;
using UnityEngine;

namespace Lv5_BongRo
{
    public class BasketAnim_Script : MonoBehaviour
    {
        [SerializeField] private BallAction_Script deactive;
        [SerializeField] private GameObject animHand;


        Vector2 defaultPos;
        public bool open;

        // Start is called before the first frame update
        void Start()
        {
            defaultPos = gameObject.transform.position;
        }

        public void ShowAnimHand(bool isShow)
        {
            animHand.SetActive(isShow);
        }
    }
}
