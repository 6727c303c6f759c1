/*
 * Shows the end-of-run screen. ShowLeaderboard fills the collected answer images and texts, then
 * starts EndGameAction. EndGameAction scales the panel in and puts the player's row
 * (playerStart[0]) in the last slot. It fills the other rows with shrinking coin counts, then
 * animates the player up the slots with sounds. Slot positions come from the rows' starting
 * layout, read in Awake.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

namespace RunnerCategory
{
    public class GameEnding : MonoBehaviour
    {
        public EndingPlayerInfo[] playerStart;

        public RunnerCategoryManager gameManager;

        [SerializeField] AudioClip rankUpAudioClip;
        [SerializeField] AudioClip rankEndAudioClip;

        public Image[] listAnswearCollect;
        public Text[] listTextCollect;

        [SerializeField] float delayChangeLeaderboadRank = 0.5f;

        public int myCoin;
        /// <summary>
        /// Entry i is the starting anchored position of row i; index 0 is the top slot.
        /// </summary>
        Vector3[] leaderboardRects;
        [SerializeField] GameObject blackCoverPanel;

        void Awake()
        {
            blackCoverPanel.SetActive(false);
            List<Vector3> v3s = new List<Vector3>();
            for (int i = 0; i < playerStart.Length; i++)
            {
                v3s.Add(playerStart[i].gameObject.GetComponent<RectTransform>().anchoredPosition);
            }
            leaderboardRects = v3s.ToArray();
        }

        public void ShowLeaderboard(int coin, RunnerCategoryManager gm, Sprite[] collectedList, string[] contentList, List<bool> checkList)
        {
            myCoin = coin;
            // listAnswearCollect, listTextCollect, contentList and checkList must each have at
            // least collectedList.Length entries. An unchecked entry hides its image but still
            // sets its text.
            for (int i = 0; i < collectedList.Length; i++)
            {
                listAnswearCollect[i].sprite = collectedList[i];
                listAnswearCollect[i].SetNativeSize();
                listTextCollect[i].text = contentList[i];
                if (!checkList[i])
                {
                    listAnswearCollect[i].gameObject.SetActive(false);
                }
            }
            StartCoroutine(EndGameAction());
        }

        IEnumerator EndGameAction()
        {
            blackCoverPanel.SetActive(true);
            // A zero-duration tween snaps the scale to zero, and the next one grows it to full
            // size over 1 second.
            transform.DOScale(Vector3.zero, 0);
            transform.DOScale(Vector3.one, 1);
            playerStart[0].myRect.anchoredPosition = leaderboardRects[playerStart.Length - 1];
            playerStart[0].coinText.text = myCoin.ToString();
            int coin = myCoin;
            for (int i = 1; i < playerStart.Length; i++)
            {
                // Gives 1 to 4. A count only drops when the result stays above zero. For example,
                // with myCoin 10 and rolls of 3, 4 and 4, the rows show 7, 3 and 3.
                int rand = Random.Range(1, 5);
                if (coin - rand > 0)
                {
                    coin -= rand;
                }
                // Row i goes into slot i - 1, so the other rows shift up one place to make room
                // for the player at the bottom.
                playerStart[i].myRect.anchoredPosition = leaderboardRects[i - 1];
                playerStart[i].coinText.text = coin.ToString();
            }
            yield return new WaitForSeconds(1);

            //bat dau thay doi xep hang leaderboard
            playerStart[0].myRect.DOAnchorPos(leaderboardRects[1], delayChangeLeaderboadRank);
            // With three rows, row 2 sits in slot 1 at this point, so this tween and the one above
            // swap it with the player.
            playerStart[2].myRect.DOAnchorPos(leaderboardRects[2], delayChangeLeaderboadRank);
            yield return new WaitForSeconds(delayChangeLeaderboadRank);
            gameManager.effectAudioSource.PlayOneShot(rankUpAudioClip);

            // The second swap moves the player into the top slot and row 1 down into slot 1.
            playerStart[0].myRect.DOAnchorPos(leaderboardRects[0], delayChangeLeaderboadRank);
            playerStart[1].myRect.DOAnchorPos(leaderboardRects[1], delayChangeLeaderboadRank);
            yield return new WaitForSeconds(delayChangeLeaderboadRank);
            gameManager.effectAudioSource.PlayOneShot(rankUpAudioClip);

            yield return new WaitForSeconds(delayChangeLeaderboadRank);
            // The final clip plays one more delay after the last rank change.
            gameManager.effectAudioSource.PlayOneShot(rankEndAudioClip);
        }
    }
}
