using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelAddSticker : MonoBehaviour
{
    public GameObject Nap;
    public GameObject HopQua;
    public GameObject StickerPrefab;
    public GameObject HopParrent;
    private GameObject pSticker;
    public GameObject btnSticker;
    public Sprite[] listGirl;
    public Sprite[] listBoy;
    public GameObject GroupChon1;
    public GameObject ImageFake;
    public GameObject ChosseGril;
    public GameObject ChosseBoy;

    public Image mBg;
    public Sprite mMidAutumBg;
    public Color mDefaultBgColor;
    public GameObject mStickerBox;
    public GameObject mStickerImg;

    public GameObject mListConfestiVFX;

    private int mUnclockedStickerId = -1;
    public AudioClip mCongraAudio;
    // Start is called before the first frame update
    void Start()
    {
        mStickerImg.gameObject.SetActive(false);
        StartCoroutine(UnlockSticker());
    }

    private IEnumerator UnlockSticker()
    {
        yield return new WaitForSeconds(1.5f);
        mStickerBox.GetComponent<Animator>().SetTrigger("break");
        SoundManager.instance.PlayClip(mCongraAudio);
        yield return new WaitForSeconds(0.65f);
        mStickerImg.gameObject.SetActive(true);
        var id = LocalStickerProfile.Instance.mUnpinedSticker;
        var stickerInfo = StickerManager.Instance.GetStickerDefById(id);


        bool hasSticker = false;
        if (id != -1)
        {
            var buyStickerURL = StickerManager.Instance.GetStickerUrlById(id);
            if (buyStickerURL != null)
            {
                HomeManager.instance.LoadImage(buyStickerURL, mStickerImg.gameObject);
                hasSticker = true;
            }
            else
            {
                Debug.Log("not has sticker");
            }
        }

        mStickerImg.SetActive(true);

        int cnt = mListConfestiVFX.transform.childCount;
        for (int i = 0; i < cnt; i++)
        {
            mListConfestiVFX.transform.GetChild(i).GetComponent<ParticleSystem>().Play();
        }


        yield return new WaitForSeconds(5f);
#if !UNITY_EDITOR
        HomeManager.instance.OnClickButtonSticker(false);
#endif
    }
}
