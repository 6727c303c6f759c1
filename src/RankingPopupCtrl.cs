using UnityEngine;
using UnityEngine.UI;

public class RankingPopupCtrl : MonoBehaviour
{
    public GameObject mRankingPanel; //ranking panel

    public Sprite mBunny; //player icon
    public Sprite mHippo; //hippo player
    public Sprite mLucy; //lucy player
    public Sprite mTom; //tom player
    int fakeRankCounter; //fake player

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// on enter ranking panel
    /// </summary>
    /// <param name="rank">player rank</param>
    /// <param name="star">player star</param>
    public void OnEnter( int rank, int star)
    {       
        int totalItemInRanking = mRankingPanel.transform.childCount;
        fakeRankCounter = 0;
        // Rows start at child 1 and row i shows rank i. Child 0 is never changed.
        for (int i = 1; i < totalItemInRanking; i++)
        {
            var _goItem = mRankingPanel.gameObject.transform.GetChild(i).gameObject;
            // A rank below 1, or at least childCount, matches no row, so no row shows the player.
            if (rank == i)
            {
                //udpate player rank
                _goItem.transform.Find("RankTxt").gameObject.GetComponent<Text>().text = rank + "";
                _goItem.transform.Find("RankTxt").gameObject.GetComponent<Text>().color = Color.blue;

                //update player icon
                _goItem.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = mBunny;

                //update player name
                _goItem.transform.Find("NameTxt").gameObject.GetComponent<Text>().text = "You";
                _goItem.transform.Find("NameTxt").gameObject.GetComponent<Text>().color = Color.blue;

                //update star
                _goItem.transform.Find("starTxt").gameObject.GetComponent<Text>().text = star+"";
                
            }
            else {
                //ranking text
                _goItem.transform.Find("RankTxt").gameObject.GetComponent<Text>().text = i+"";
                _goItem.transform.Find("RankTxt").gameObject.GetComponent<Text>().color = Color.white;

                //update icon
                switch (fakeRankCounter % 3) {
                    // fakeRankCounter restarts at 0 on each enter, and rival rows cycle
                    // through the three rivals, so every rival row gets a name and icon.
                    case 0: {
                            //update icon
                            _goItem.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = mHippo;

                            //update player name
                            _goItem.transform.Find("NameTxt").gameObject.GetComponent<Text>().text = "Hippo";
                        }
                        break;
                    case 1: {
                            //update icon
                            _goItem.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = mLucy;

                            //update player name
                            _goItem.transform.Find("NameTxt").gameObject.GetComponent<Text>().text = "Lucy";
                        }
                        break;
                    case 2: {
                            //update icon
                            _goItem.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = mTom;

                            //update player name
                            _goItem.transform.Find("NameTxt").gameObject.GetComponent<Text>().text = "Tom";
                        }
                        break;
                }
                _goItem.transform.Find("NameTxt").gameObject.GetComponent<Text>().color = Color.white;

                // Rivals above the player get 7 more stars per place and those below get 7 fewer.
                // Rank 3 with 20 stars gives rows 1, 2 and 4 as 34, 27 and 13.
                int fakeStar = star + (7 * (rank-i));
                //star
                _goItem.transform.Find("starTxt").gameObject.GetComponent<Text>().text = fakeStar + "";

                //gameitem
                _goItem.GetComponent<Image>().enabled = false;

                //update fake rank
                fakeRankCounter++;
            }
        }

        //display
        gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
