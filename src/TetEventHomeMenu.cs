/*
 * Routes taps on the event home screen: opening envelopes or the sticker list hides this menu and
 * shows the chosen one.
 */
using UnityEngine;
using DG.Tweening;

public class TetEventHomeMenu : MonoBehaviour
{
    public GameObject mStickerListMenu;
    public GameObject mListLixiMenu;
    public GameObject mOpenLixiBtn;
    public Sprite mActiveBtnSprite, mDeActiveBtnSprite;

    public AudioClip mAudio1, mAudio2, mAudio3;

    public GameObject mOwlAnim;
    void Start()
    {
       
    }

    public void OnEnable()
    {
        
    }
    public void OnclickOpenLixi()
    {
        this.gameObject.SetActive(false);
        mListLixiMenu.SetActive(true);
    }

    public void OnClickBack()
    {
        // Unlike the other buttons, this activates no other menu.
        this.gameObject.SetActive(false);
    }

    public void OnClickOpenStickerList()
    {
        
        this.gameObject.SetActive(false);
        mStickerListMenu.SetActive(true);
    }
}
