using UnityEngine;
using UnityEngine.UI;

namespace deliveryGame
{
    public class ScrollBg : MonoBehaviour
    {
        private RawImage m_rawImage;

        private float m_scrollSpeed;

        private float m_speed;

        private void Awake()
        {
            m_rawImage = GetComponent<RawImage>();
            m_scrollSpeed = 0.105f;
            // Starts with zero speed; scrolling begins only on OnPlayerMove.
            OnPlayerStop();
        }

        private void Start()
        {

        }

        private void Update()
        {
            // 設置背景平移量
            // 背景平移動畫
            m_rawImage.uvRect = new Rect(new Vector2(m_rawImage.uvRect.position.x + m_speed * Time.deltaTime, m_rawImage.uvRect.position.y), m_rawImage.uvRect.size);
        }

        /// <summary>
        /// 輪班條的平移
        /// 
        /// ScrollBg.cs 設定輪班條平移
        /// StoreController.cs 設定對話泡泡與商店移動
        /// Vehicle.cs 設定障礙物車移動
        /// Customer.cs 禁用待機動畫
        /// </summary>
        public void OnPlayerStop()
        {
            m_speed = 0.0f;
        }

        /// <summary>
        /// 輪班條的平移
        /// 
        /// ScrollBg.cs 設定輪班條平移
        /// StoreController.cs 設定對話泡泡與商店移動
        /// Vehicle.cs 設定障礙物車移動
        /// Customer.cs 禁用待機動畫
        /// </summary>
        public void OnPlayerMove()
        {
            m_speed = m_scrollSpeed;
        }
    }
}
