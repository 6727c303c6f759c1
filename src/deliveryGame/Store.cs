using Cysharp.Threading.Tasks;
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace deliveryGame
{
    /// <summary>
    /// Moves a spawned store left with the road and fills it with random content. StoreController
    /// sets m_bIsTopStore and then calls SetRandomComponent. When the player delivers,
    /// PlayReceivedProductAnimationAsync hands the reaction to the store's Customer child.
    /// </summary>
    public class Store : MonoBehaviour
    {
        private float m_fFactorSpeed;

        [HideInInspector]
        public bool m_bIsTopStore;

        private void Awake()
        {
            m_fFactorSpeed = 4.4f;
        }

        private void Start()
        {

        }

        private void Update()
        {
            // This uses the same 4.4 rate as StartingLine but runs per frame; at game speed 1 the
            // store moves 4.4 units per second, and at 0 it stands still.
            transform.position = new Vector2(
                transform.position.x - (Time.deltaTime * m_fFactorSpeed * StoreController.Instance.m_gameSpeed),
                transform.position.y
                );
        }

        private void FixedUpdate()
        {
        }

        /// <summary>
        /// 角色送到貨品後發送動畫
        /// </summary>
        /// <returns></returns>
        public async Task PlayReceivedProductAnimationAsync()
        {
            Customer customer = GetComponentInChildren<Customer>();

            // A store with no Customer child finishes at once, without an animation.
            if (customer != null)
            {
                await customer.PlayReceivedProductAnimationAsync();
            }
        }

        /// <summary>
        /// 亂數挑選做產生角色、商店與障礙物
        /// </summary>
        public void SetRandomComponent()
        {
            // Only top stores get a random store sprite; bottom stores keep the sprite their
            // prefab already has.
            if (m_bIsTopStore)
            {
                // 亂數決定店面樣式
                int rand = Random.Range(0, Delivery.Instance.m_storeList.Count);
                Image img = transform.Find("Store").GetComponent<Image>();
                Sprite targetImg = Delivery.Instance.m_storeList[rand].m_componentSprite;
                img.sprite = targetImg;

                // 亂數決定角色種類
                rand = Random.Range(0, Delivery.Instance.m_characterTopList.Count);
                GameObject objChar = Delivery.Instance.m_characterTopList[rand].m_characterPrefab;

                // 將角色掛在對應店面下
                Transform customer = transform.Find("Customer");
                GameObject customerChar = Instantiate(objChar, customer);
                // The same index picks the prefab and its idle and happy animation names, so they
                // always come from one list entry.
                customerChar.GetComponent<Customer>().SetAnimationName(Delivery.Instance.m_characterTopList[rand].m_characterIdleAnimName, Delivery.Instance.m_characterTopList[rand].m_characterHappyAnimName);
            }
            else
            {
                // 亂數決定角色種類
                int rand = Random.Range(0, Delivery.Instance.m_characterBottomList.Count);
                GameObject objChar = Delivery.Instance.m_characterBottomList[rand].m_characterPrefab;
                // 將角色掛在對應店面下
                Transform customer = transform.Find("Customer");
                GameObject customerChar = Instantiate(objChar, customer);
                customerChar.GetComponent<Customer>().SetAnimationName(Delivery.Instance.m_characterBottomList[rand].m_characterIdleAnimName, Delivery.Instance.m_characterBottomList[rand].m_characterHappyAnimName);
            }

            // 亂數決定障礙物種類
            foreach (Transform t in transform)
            {
                // Each child whose name contains "Barrier" gets its own random sprite, so barriers
                // on one store can differ.
                if (t.name.Contains("Barrier"))
                {
                    int rand = Random.Range(0, Delivery.Instance.m_barrierList.Count);
                    t.GetComponent<Image>().sprite = Delivery.Instance.m_barrierList[rand].m_componentSprite;
                }
            }
        }
    }
}
