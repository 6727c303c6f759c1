/*
 * Scrolls a UI element left at the parent DuaNguaCategoryManager's groundMovespeed and hides it
 * once its anchored x passes below outActivePos. When isCoin is set, Awake gathers the children
 * tagged JalnenixCoin and their start positions. ResetStatus then hides those coins, restores
 * their scale and position, and brings them back one by one. Without isCoin, ResetStatus only
 * restarts movement and clears rotation and scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DuaNguaCategory
{
    public class CoinControler : MonoBehaviour
    {
        private RectTransform myRect;
        [SerializeField] private float outActivePos;
        [SerializeField] private List<RectTransform> myCoinSoon;
        public DuaNguaCategoryManager myManager;
        [SerializeField] private List<Vector3> originCoinsPos;
        public bool isCoin = true;
        /// <summary>
        /// Only gates movement; the off-screen deactivation in Update applies either way.
        /// </summary>
        public bool moving = true;
        /// <summary>
        /// Written as the anchored y every frame, so vertical changes made elsewhere do not
        /// persist.
        /// </summary>
        public float yPos;

        // Start is called before the first frame update
        void Start()
        {
           
        }

        private void Awake()
        {
            myManager = GetComponentInParent<DuaNguaCategoryManager>();
            myRect = GetComponent<RectTransform>();
            // Only children tagged JalnenixCoin are collected, and their start positions are
            // stored in matching order for ResetStatus.
            if (isCoin)
            {
                foreach (RectTransform child in this.transform)
                {
                    if(child.gameObject.CompareTag("JalnenixCoin"))
                    myCoinSoon.Add(child);
                }
                for (int i = 0; i < myCoinSoon.Count; i++)
                {
                    originCoinsPos.Add(myCoinSoon[i].anchoredPosition3D);
                }
            }
        }
        public void ResetStatus()
        {
            if (isCoin)
            {
                for (int i = 0; i < myCoinSoon.Count; i++)
                {
                    myCoinSoon[i].gameObject.SetActive(false);
                    myCoinSoon[i].transform.localScale = Vector3.one;
                    myCoinSoon[i].anchoredPosition3D = originCoinsPos[i];
                }
                
                
                StartCoroutine(DelayActiveCoin());
            }    
            else 
            {
                moving = true;
                transform.rotation = Quaternion.EulerAngles(Vector3.zero);
                transform.localScale = Vector3.one;
            }    
             
        }
        /// <summary>
        /// Coins reappear one at a time: with three coins they show at 0.25, 0.5 and 0.75 s.
        /// </summary>
        IEnumerator DelayActiveCoin()
        {
            for (int i = 0; i < myCoinSoon.Count; i++)
            {
                yield return new WaitForSeconds(0.25f);
                myCoinSoon[i].gameObject.SetActive(true);
            }
            
        }    
        // Update is called once per frame
        void Update()
        {
            if (this.gameObject.active&&myRect.anchoredPosition.x <outActivePos)
            {           
                this.gameObject.SetActive(false);
            }    
            if (this.enabled && moving)
            {
                // Each frame x drops by groundMovespeed times frame time, e.g. 400 units/s at 60
                // fps moves about 6.7 units.
                myRect.anchoredPosition3D = new Vector3(myRect.anchoredPosition.x - myManager.groundMovespeed * Time.deltaTime, yPos, 0);
            }
        }
    }
}
