using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Each side slides to local y 0, swaps its sprite there, then slides back, so a change takes twice
/// mChangeDuration. The wrong-answer change leaves mBgIndex alone, so the next ChangeNextBg resumes
/// the sequence.
/// </summary>
public class BackGroundCtrl : MonoBehaviour
{
    public List<Sprite> mListBgLeft; //background list left
    public List<Sprite> mListBgRight; //background list right

    public Sprite mWrongBgSpriteLeft; //wrong background
    public Sprite mWrongBgSpriteRight; //wrong background

    public GameObject mLeftBg; //background left
    public GameObject mRightBg; //background right

    public GameObject mRainbowImg; //rainbow image

    public float mChangeDuration; //delay transition background

    private int mBgIndex;
    private float mDefaultPosY;

    // Start is called before the first frame update
    void Start()
    {
        // Both sides return to this y, which is taken from the left background only.
        mDefaultPosY = mLeftBg.GetComponent<RectTransform>().localPosition.y;
    }

    /// <summary>
    /// change next background
    /// </summary>
    public void ChangeNextBg()
    {
        // Incremented before use, so the first call shows index 1. With three sprites, calls show
        // 1, 2, 0, 1. mListBgRight needs at least as many entries as mListBgLeft.
        mBgIndex++;

        if (mBgIndex >= mListBgLeft.Count) { 
            mBgIndex = 0;
        }

        Sprite leftBg = mListBgLeft[mBgIndex];
        Sprite rightBg = mListBgRight[mBgIndex];

        //change left background
        mLeftBg.GetComponent<RectTransform>().DOLocalMoveY(0, mChangeDuration).OnComplete(() => { 
            mLeftBg.GetComponent<Image>().sprite = leftBg;

            mLeftBg.GetComponent<RectTransform>().DOLocalMoveY(mDefaultPosY, mChangeDuration); 
        });

        //change right background
        mRightBg.GetComponent<RectTransform>().DOLocalMoveY(0, mChangeDuration).OnComplete(() => {
            mRightBg.GetComponent<Image>().sprite = rightBg;

            mRightBg.GetComponent<RectTransform>().DOLocalMoveY(mDefaultPosY, mChangeDuration);
        });
    }

    /// <summary>
    /// change wrong background
    /// </summary>
    public void ChangeBgWrongAnwser() { 
        //change left background
        mLeftBg.GetComponent<RectTransform>().DOLocalMoveY(0, mChangeDuration).OnComplete(() => {
            mLeftBg.GetComponent<Image>().sprite = mWrongBgSpriteLeft;

            mLeftBg.GetComponent<RectTransform>().DOLocalMoveY(mDefaultPosY, mChangeDuration);
        });

        //change right background
        mRightBg.GetComponent<RectTransform>().DOLocalMoveY(0, mChangeDuration).OnComplete(() => {
            mRightBg.GetComponent<Image>().sprite = mWrongBgSpriteRight;

            mRightBg.GetComponent<RectTransform>().DOLocalMoveY(mDefaultPosY, mChangeDuration);
        });
    }

    /// <summary>
    /// The rainbow is shown at local y 180 and hidden at -10.
    /// </summary>
    public void ShowRainbow(bool isShow) {
        if (isShow) {
            //show rainbow
            mRainbowImg.GetComponent<RectTransform>().DOLocalMoveY(180, mChangeDuration).OnComplete(() => {
            });
        }
        else { 
            //hide rainbow
            mRainbowImg.GetComponent<RectTransform>().DOLocalMoveY(-10f, mChangeDuration).OnComplete(() => { 
                
            });
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    
}
