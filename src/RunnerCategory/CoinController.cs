/*
 * Handles a group of coin children. Awake records each tagged direct child and its starting
 * position. ResetStatus puts the group back at its local origin, hides and restores each coin,
 * then reveals the coins one by one every 0.25 s. While BackgroundManager.cloudMove is set and
 * onPlatform is false, the group scrolls left at cloudSpeed. It deactivates itself once it passes
 * outActivePos, so the pool can reuse it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RunnerCategory
{

    public class CoinController : MonoBehaviour
    {
        RectTransform myRect;
        [SerializeField] float outActivePos;
        public BackgroundManager backgroundManager;
        /// <summary>
        /// Kept in the same order as originCoinsPos, so index i in one list matches index i in the
        /// other.
        /// </summary>
        [SerializeField] List<RectTransform> myCoinSoon;
        [SerializeField] List<Vector3> originCoinsPos;
        public bool onPlatform = false;

        /// <summary>
        /// Awake fills the lists first, so the first activation also gets the staggered reveal.
        /// </summary>
        private void Start()
        {
            ResetStatus();
        }
        private void Awake()
        {
            backgroundManager = GetComponentInParent<BackgroundManager>();
            myRect = GetComponent<RectTransform>();
            // Only direct children tagged JalnenixCoin are collected; their starting positions are
            // stored by index so ResetStatus can restore them.
            foreach (RectTransform item in transform)
            {
                if (item.gameObject.CompareTag("JalnenixCoin"))
                {
                    myCoinSoon.Add(item);
                }
            }
            for (int i = 0; i < myCoinSoon.Count; i++)
            {
                originCoinsPos.Add(myCoinSoon[i].anchoredPosition3D);
            }
        }

        public void ResetStatus()
        {
            transform.localPosition = Vector3.zero;
            for (int i = 0; i < myCoinSoon.Count; i++)
            {
                myCoinSoon[i].gameObject.SetActive(false);
                // Scale and position are restored so that each reuse starts from the recorded
                // layout.
                myCoinSoon[i].transform.localScale = Vector3.one;
                myCoinSoon[i].anchoredPosition3D = originCoinsPos[i];
            }
            // With four coins, the last one appears 1 second after the reset.
            StartCoroutine(DelayActiveCoin());
        }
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
            // outActivePos is the left cutoff where the group leaves the screen and goes back to
            // the pool.
            if (gameObject.activeInHierarchy && myRect.anchoredPosition.x < outActivePos)
            {
                gameObject.SetActive(false);
            }
            if (enabled && !onPlatform && backgroundManager.cloudMove)
            {
                // Y is forced to 0 every frame, so the group stays on its parent's baseline. While
                // onPlatform is set, the group does not scroll on its own.
                myRect.anchoredPosition3D = new Vector3(myRect.anchoredPosition.x - backgroundManager.cloudSpeed * Time.deltaTime, 0f, 0f);
            }
        }
    }
}
