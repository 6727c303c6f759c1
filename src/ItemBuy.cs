/*
 * Holds one shopping-list entry: its sprite, display text, sound and bought flag, with the sprite
 * shown on a child Image named "item". InitItemBuy fills these in; callers then set the bought
 * flag, play the particle burst on a correct purchase, and pulse the entry with ShowInChecklist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ItemBuy : MonoBehaviour
{
    private Sprite sp;
    private bool isBought;

    private ParticleSystem buyItemEffect;

    private string textName;

    public AudioClip sound { get; private set; }

    public void SetSprite(Sprite sp)
    {
        this.sp = sp;
    }

    public Sprite GetSprite()
    {
        return sp;
    }

    public string GetSpriteNameItemBuy()
    {
        return sp.name;
    }

    public void SetName(string name)
    {
        gameObject.name = name;
    }

    public string GetTxtName()
    {
        return textName;
    }

    public void SetBought(bool value)
    {
        isBought = value;
    }

    public bool IsBought()
    {
        return isBought;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// The object takes the sprite name, which Stall compares with ItemSelling names, so the sprite
    /// name acts as the item key.
    /// </summary>
    public void InitItemBuy(Sprite sp, AudioClip a, string name)
    {
        SetSpriteItemBuy(sp);
        gameObject.name = sp.name;
        this.sound = a;

        textName = name;
    }

    public void SetSpriteItemBuy(Sprite sp)
    {
        // Only a child named "item" gets the sprite; without one, neither the stored sprite nor
        // the object name changes here.
        foreach (Transform item in transform)
        {
            if (item.gameObject.name == "item")
            {
                gameObject.name = sp.name;
                this.sp = sp;
                item.gameObject.GetComponent<Image>().sprite = sp;
            }
        }
    }

    private void Awake()
    {
        buyItemEffect = GetComponent<ParticleSystem>();
        // Stopped at once so the effect shows only when PlayBuyCorrectItemAnimation starts it.
        buyItemEffect.Stop();
    }

    public void PlayBuyCorrectItemAnimation()
    {
        if (buyItemEffect)
        {
            buyItemEffect.Play();
        }
    }

    public void ShowInChecklist()
    {
        StartCoroutine(ScaleItemInChecklist());
    }

    IEnumerator ScaleItemInChecklist()
    {
        // The base scale is captured first so the second tween returns to it, e.g. 1 → 1.2 → 1
        // over one second in total.
        var baseScale = transform.localScale;
        transform.DOScale(transform.localScale * 1.2f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        transform.DOScale(baseScale, 0.5f);
        yield return new WaitForSeconds(0.5f);
    }
}
