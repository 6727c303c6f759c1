/*
 * Shows the end-of-run leaderboard. The player's row starts in the last slot, below rows with fake
 * scores that drop at random. It then animates up two places, with a sound on each step. Slot
 * positions are read once in Awake from the rows' own anchored positions, so the order of
 * playerStart defines the slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace RunnerGame
{
    public class GameEnding : MonoBehaviour
    {
        public EndingPlayerInfo[] playerStart;
        public RunnerGameManager gameManager;

        [SerializeField]
        private float delayChangeLeaderboadRank = .5f;

        [SerializeField] AudioClip rankUpAudioClip, rankEndAudioClip;

        public Text[] listAnswearCollect;

        public int myCoin;
        Vector3[] leaderboardRects;

        [SerializeField]
        GameObject blackCoverPanel;
        private void Awake()
        {
            blackCoverPanel.SetActive(false);
            List<Vector3> coinRects = new List<Vector3>();
            for (int i = 0; i < playerStart.Length; i++)
            {
                coinRects.Add(playerStart[i].gameObject.GetComponent<RectTransform>().anchoredPosition);
            }

            leaderboardRects = coinRects.ToArray();
        }

        public void ShowLeaderboard(int coin, int[] listCollect, RunnerGameManager gm)
        {
            myCoin = coin;
            // listAnswearCollect needs at least as many entries as listCollect. Each label shows
            // "x" plus the count, for example "x3".
            for(int i = 0; i < listCollect.Length; i++)
            {
                listAnswearCollect[i].text = "x" + listCollect[i].ToString();
            }
            StartCoroutine(EndGameAction());
        }

        IEnumerator EndGameAction()
        {
            blackCoverPanel.SetActive(true);
            // A zero-duration tween snaps the panel to scale 0, and then it grows back to full
            // size over one second.
            transform.DOScale(Vector3.zero, 0);
            transform.DOScale(Vector3.one, 1);
            playerStart[0].myRect.anchoredPosition = leaderboardRects[playerStart.Length - 1];
            playerStart[0].coinText.text = myCoin.ToString();
            int myCoinFake = myCoin;
            // Each other row takes the slot above its own index. Its score is 1 to 4 lower than
            // the previous one unless that would reach 0, so with 10 coins and draws of 3 and 2,
            // rows 1 and 2 show 7 and 5.
            for (int i = 1; i < playerStart.Length; i++)
            {
                int ran = Random.Range(1,5);
                if(myCoinFake - ran > 0)
                {
                    myCoinFake -= ran;
                }

                playerStart[i].myRect.anchoredPosition = leaderboardRects[i - 1];
                playerStart[i].coinText.text = myCoinFake.ToString();
            }

                yield return new WaitForSeconds(1);
                // Swaps the player first with row 2 and then with row 1, so the player ends in
                // slot 0 whatever the scores. Indices 0 to 2 require at least three rows.
                playerStart[0].myRect.DOAnchorPos(leaderboardRects[1], delayChangeLeaderboadRank);
                playerStart[2].myRect.DOAnchorPos(leaderboardRects[2], delayChangeLeaderboadRank);
                yield return new WaitForSeconds(delayChangeLeaderboadRank);
                gameManager.effectAudioSource.PlayOneShot(rankUpAudioClip);
                playerStart[0].myRect.DOAnchorPos(leaderboardRects[0], delayChangeLeaderboadRank);
                playerStart[1].myRect.DOAnchorPos(leaderboardRects[1], delayChangeLeaderboadRank);
                yield return new WaitForSeconds(delayChangeLeaderboadRank);
                gameManager.effectAudioSource.PlayOneShot(rankUpAudioClip);
                yield return new WaitForSeconds(delayChangeLeaderboadRank);
                gameManager.effectAudioSource.PlayOneShot(rankEndAudioClip);
        }
    }
}
