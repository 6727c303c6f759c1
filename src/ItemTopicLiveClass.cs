/*
 * Holds one live class topic entry's UI references, stars, description, status, index, id and four
 * start and end time strings.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ItemTopicLiveClass : MonoBehaviour
{
    public GameObject Bg, ImgTitle, IconLive;

    public Text textTitle;
    public GameObject groupScore, groupTime, groupNotify;
    public GameObject[] listStar;

    public string description;
    public int status;
    public int liveIndex;

    public string idTopicLiveClass;

    public string timeStart1, timeStart2, timeEnd1, timeEnd2;
}
