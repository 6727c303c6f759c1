using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// Target that a TetUnpinSticker is dragged onto; UpdateState runs when a drop lands close enough.
/// </summary>
public class TetStickerCtrl : MonoBehaviour
{
    public Material mGrayMat;

    public int mStickerID;
    private bool mIsunlocked;

    public void SetUnlock(bool unlock)
    {
        mIsunlocked = unlock;
    }

    public void UpdateState()
    {

    }

    public void PinSticker()
    {

    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
