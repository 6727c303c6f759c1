/*
 * Instantiates a story game prefab under the list object and passes the input field's text to its
 * StoryCtrl.LoadTestData; Start and Update are empty.
 */
using UnityEngine;
using TMPro;
using StoryGame;

public class TestGameCtr : MonoBehaviour
{
    public TMP_InputField mTextLink;
    public GameObject mStoryGamePref, mListGameObj;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void LoadGame()
    {
        string nLinkTest = mTextLink.text;
        GameObject clone = Instantiate(mStoryGamePref, mListGameObj.transform);
        StoryCtrl dataCLone = clone.GetComponent<StoryCtrl>();
        dataCLone.LoadTestData(nLinkTest);
    }
}
