/*
 * Holds references to the form's UI roots and routes up to four button clicks to callbacks
 * supplied at runtime. Initialize hides every button in btn and disables its Button component. It
 * then shows only the buttons whose callback argument is non-null and stores that callback. The
 * public OnClickButton_ methods invoke the matching stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Game12Form : MonoBehaviour
{
    public GameObject bg;
    public GameObject videoRoot;
    public GameObject selectionRoot;
    public GameObject characterRoot;
    public GameObject itemRoot;
    public GameObject maxIndexRoot;
    public GameObject prefabSelection;
    public TMP_Text questsCount;
    public FillBar_12 fillbar;
    public GameHelper helper;
    public List<Image> image;
    public List<Button> btn;
    private Action ClickButton_0;
    private Action ClickButton_1;
    private Action ClickButton_2;
    private Action ClickButton_3;

    /// <summary>
    /// Passing a callback for index i requires btn to have more than i entries; passing only
    /// ClickButton_2 shows btn[2] and leaves the others hidden.
    /// </summary>
    public void Initialize(Action ClickButton_0 = null, Action ClickButton_1 = null, Action ClickButton_2 = null, Action ClickButton_3 = null)
    {
        for (int i = 0; i < btn.Count; i++)
        {
            btn[i].gameObject.SetActive(false);
            btn[i].enabled = false;
        }

        // A null argument skips this block, so a callback stored by an earlier Initialize call
        // stays in the field.
        if (ClickButton_0 != null)
        {
            btn[0].gameObject.SetActive(true);
            this.ClickButton_0 = ClickButton_0;
        }

        if (ClickButton_1 != null)
        {
            btn[1].gameObject.SetActive(true);
            this.ClickButton_1 = ClickButton_1;
        }

        if (ClickButton_2 != null)
        {
            btn[2].gameObject.SetActive(true);
            this.ClickButton_2 = ClickButton_2;
        }

        if (ClickButton_3 != null)
        {
            btn[3].gameObject.SetActive(true);
            this.ClickButton_3 = ClickButton_3;
        }
    }

    public void OnClickButton_0()
    {
        // The null-conditional call makes a click do nothing when no callback has ever been stored
        // for this button.
        ClickButton_0?.Invoke();
    }

    public void OnClickButton_1()
    {
        ClickButton_1?.Invoke();
    }

    public void OnClickButton_2()
    {
        ClickButton_2?.Invoke();
    }

    public void OnClickButton_3()
    {
        ClickButton_3?.Invoke();
    }
}
