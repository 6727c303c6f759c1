/*
 * Relays pointer press and release for one item color to the parent ControllerBoard;
 * ControllerBoard.Start assigns the color name and button sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace candyShop
{
    public class ControlButton : MonoBehaviour
    {
        private Image m_buttonImage;

        private ControllerBoard controllerBoard;

        private string m_color;

        private void Awake()
        {
            m_buttonImage = GetComponent<Image>();
            // The ControllerBoard must be on the direct parent, or pressing and releasing the
            // button throws.
            controllerBoard = transform.parent.GetComponent<ControllerBoard>();
        }

        void Start()
        {
        }

        void Update()
        {
            // While the game is done, every frame stops any coroutines running on this object's
            // Button component.
            if (CandyShop.Instance.m_bIsGameDone)
            {
                gameObject.GetComponent<Button>().StopAllCoroutines();
            }
        }

        public void SetColorName(string name)
        {
            m_color = name;
        }

        public void SetSprite(Sprite sprite)
        {
            m_buttonImage.sprite = sprite;
        }

        public void OnButtonPressed()
        {
            controllerBoard.OnButtonPressed(m_color);
        }

        public void OnButtonReleased()
        {
            controllerBoard.OnButtonReleased(m_color);
        }
    }
}
