/*
 * Drives one item on the stall shelf: InitItemSell stores its sprite and plate need, Start applies
 * them to the Image and the sibling plate, and Stall polls the selected flag that a button release
 * sets. Stall also starts the hint and buy-failed animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ItemSelling : MonoBehaviour
{
    private Sprite sp;
    Animator animator;

    private bool isSelected;

    private bool isNeedPlate;

    private bool isBuyFailed;

    private bool isHint;

    public void SetSprite(Sprite sp)
    {
        this.sp = sp;
    }

    public string GetSpriteName()
    {
        return sp.name;
    }

    public void SetName(string name)
    {
        gameObject.name = name;
    }

    public string GetName()
    {
        return gameObject.name;
    }

    public void SetSelected(bool isSelected)
    {
        this.isSelected = isSelected;
    }

    public bool IsSelected()
    {
        return isSelected;
    }

    private bool IsNeedPlate()
    {
        return isNeedPlate;
    }

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        // Stall instantiates the prefab and calls InitItemSell in the same call, so this runs
        // later with the sprite and plate flag already set.
        SetupGUI();
        isHint = false;

        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitItemSell(BuyItemConfig item)
    {
        sp = item.sprite;
        gameObject.name = item.sprite.name;
        isNeedPlate = item.isNeedPlate;
    }

    private void SetupGUI()
    {
        gameObject.GetComponent<Image>().sprite = sp;
        // The plate is looked up on the parent, so it is a sibling of this object; items that need
        // a plate leave it as it is.
        var plate = transform.parent.Find("plate");
        if(plate != null)
        {
            if(!IsNeedPlate())
            {
                plate.gameObject.SetActive(false);
            }
        }
    }

    public void OnButtonReleased()
    {
        isSelected = true;
    }

    public void ShowHint()
    {
        StartCoroutine(PlayAnimationHint());
    }

    IEnumerator PlayAnimationHint()
    {
        // The flag stops a new hint from starting while one runs, since Stall requests hints every
        // frame once its timer runs out; one cycle lasts 0.7 seconds.
        if (!isHint)
        {
            isHint = true;
            transform.DOScale(1.3f, 0.5f);
            yield return new WaitForSeconds(0.5f);
            transform.DOScale(1f, 0.2f);
            yield return new WaitForSeconds(0.2f);
            isHint = false;
        }
    }

    public void PlayAnimationBuyFailed()
    {
        animator.SetTrigger("buyFailed");
    }
}
