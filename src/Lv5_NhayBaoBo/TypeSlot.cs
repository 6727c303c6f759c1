/*
 * One slot on the jumping path: at Start it shows or hides its reward marker and switches to the
 * mud sprite for MUD slots, and it offers the checks and effect toggles Player uses.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Lv5_NhayBaoBo
{
    public class TypeSlot : MonoBehaviour
    {
        public int id;
        [SerializeField] private Image background;
        [SerializeField] private GameObject reward;
        [SerializeField] private GameObject starEffect;
        [SerializeField] private GameObject pointEffect;
        public bool isReward;
        public TYPE_SLOT type;

        private void Start()
        {
            InitReward();
            InitType();
        }

        private void InitReward()
        {
            ShowReward(isReward);
        }

        private void InitType()
        {
            if (type == TYPE_SLOT.MUD)
            {
                background.sprite = GameController.instance.slotMudSprite;
            }

            // Runs for every type, resizing the image to its current sprite.
            background.SetNativeSize();
        }
        public void ShowReward(bool isShow)
        {
            reward.SetActive(isShow);
        }

        public bool isMud()
        {
            return type.Equals(TYPE_SLOT.MUD);
        }

        public void DisableMud()
        {
            // Deactivates the whole slot, not just a mud layer.
            gameObject.SetActive(false);
        }

        public void ShowStar()
        {
            // Effect objects are optional; an unassigned one is skipped.
            if (starEffect)
            {
                starEffect.SetActive(true);
            }
        }

        public void ShowEffect()
        {
            if (pointEffect)
            {
                pointEffect.SetActive(true);
            }
        }
    }
}
