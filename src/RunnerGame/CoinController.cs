/*
 * Runs one pooled coin group. It sits at its container's origin, reveals its child coins one by
 * one after each reset, scrolls left with the background while the clouds move, and disables
 * itself once it passes outActivePos. The indices of myCoinSoon and originCoinsPos line up, and
 * ResetStatus relies on this to put each coin back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RunnerGame
{
    public class CoinController : MonoBehaviour
    {
        RectTransform myRect;
        [SerializeField]
        float outActivePos;

        public BackgroundManager backgroundManager; 
        [SerializeField]
        List<RectTransform> myCoinSoon; 

        [SerializeField]
        List<Vector3> originCoinsPos;

        public bool onPlatform;
        void Start()
        {
            ResetStatus();
        }

        private void Awake()
        {
            // Awake collects the child coins tagged "JalnenixCoin" and their start positions so
            // ResetStatus can restore them on reuse from the pool.
            backgroundManager = GetComponentInParent<BackgroundManager>();
            myRect = GetComponent<RectTransform>();
            foreach (RectTransform child in transform)
            {
                if (child.gameObject.CompareTag("JalnenixCoin"))
                {
                    myCoinSoon.Add(child);
                }
            }

            for (int i = 0; i < myCoinSoon.Count; i++)
            {
                originCoinsPos.Add(myCoinSoon[i].anchoredPosition3D);
            }
        }

        public void ResetStatus()
        {
            // Every coin is hidden and its scale and start position are restored first, so
            // DelayActiveCoin can bring them back in order.
            transform.localPosition = Vector3.zero;
            for (int i = 0; i < myCoinSoon.Count; i++)
            {
                myCoinSoon[i].gameObject.SetActive(false);
                myCoinSoon[i].transform.localScale = Vector3.one;
                myCoinSoon[i].anchoredPosition3D = originCoinsPos[i];
            }

            StartCoroutine(DelayActiveCoin());
        }

         /// <summary>
         /// Reveals one coin every 0.25 s, so a group of four is fully shown after 1 s.
         /// </summary>
         IEnumerator DelayActiveCoin()
         {
            for(int i = 0; i < myCoinSoon.Count; i++)
            {
                yield return new WaitForSeconds(0.25f);
                myCoinSoon[i].gameObject.SetActive(true);
            }
         }

        private void Update()
        {
            if (gameObject.active)
                if (myRect.anchoredPosition.x < outActivePos)
                {
                    gameObject.SetActive(false);
                }
            
            // Coins with onPlatform set are not moved here. Platform pieces reset such a child
            // group in GroundObjControler. Other groups move left at cloudSpeed with y forced to
            // 0.
            if (enabled)
                if (!onPlatform)
                    if (backgroundManager.cloudMove)
                    {
                        myRect.anchoredPosition3D = new Vector3(myRect.anchoredPosition.x - backgroundManager.cloudSpeed * Time.deltaTime, 0, 0);
                    }
        }
    }
}
