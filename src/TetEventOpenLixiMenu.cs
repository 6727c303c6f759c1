/*
 * Plays the envelope-opening reveal each time it is enabled. The envelope animation runs, the
 * sticker drops in with an overshoot and a burst effect, and after a pause the album replaces this
 * menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class TetEventOpenLixiMenu : MonoBehaviour
{
    public int mUnlockedStickerID = 0;
    public GameObject mListStickerMenu;
    public GameObject mStickerImage;
    public GameObject mEffectObj;
    public GameObject mLixiAnim;
    public void SetUnlockedSticker(int id)
    {
        mUnlockedStickerID = id;
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnEnable()
    {
        mLixiAnim.SetActive(true);
        mStickerImage.SetActive(false);
        // Resetting to y 700 makes each reveal start from the same point, even after an earlier
        // one left the image at y -34.
        mStickerImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 700);
        mEffectObj.SetActive(false);
        StartCoroutine(DoUnlock());
    }

    IEnumerator DoUnlock()
    {
        // Timeline from enable: the sticker appears at 2.6 s, the effect at 2.8 s, and the menu
        // closes at 6.8 s.
        yield return new WaitForSeconds(2.6f);
        mStickerImage.SetActive(true);
        mStickerImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -34), 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.2f);
        mEffectObj.SetActive(true);
        mLixiAnim.SetActive(false);
        yield return new WaitForSeconds(4);
        this.gameObject.SetActive(false);
        mListStickerMenu.SetActive(true);
    }

    void Update()
    {

    }
}
