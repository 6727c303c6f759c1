/*
 * Holds stall settings, a hint timer and lists for selling toys. Start creates the selected list
 * and then calls LoadListToySelling.
 */
using System.Collections.Generic;
using UnityEngine;
using buyToy;

namespace buyToy
{
    public class ToyStall : MonoBehaviour
    {
        [SerializeField] private int maxToyInRow = 10; // Số lượng tối đa 1 row
        [SerializeField] private GameObject toySellingPrefab;

        public CheckNote checkNote;
        
        private List<ToySelling> toySellingList = new List<ToySelling>();
        private List<ToySelling> toySelected;

        /// <summary>
        /// A 30-second hint delay, which timeRemainToHint starts from.
        /// </summary>
        public const float HINT_TIMER = 30.0f; // second
        private float timeRemainToHint = HINT_TIMER;

        private bool isShowHint;
        private bool canRunHint;
        
        void Start()
        {
            toySelected = new List<ToySelling>();
            LoadListToySelling();
        }

        // Update is called once per frame
        void Update()
        {
        }
        
        private void LoadListToySelling()
        {
            
        }
    }
}
