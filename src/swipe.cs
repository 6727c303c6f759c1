/*
 * Snap scroller: each child of this object gets an evenly spaced slot on a 0..1 scrollbar, and the
 * scrollbar eases toward whichever slot scroll_pos falls in. That slot's child and its matching
 * imageContent child grow and turn white, while the others shrink and turn grey. Start opens on
 * DataManager's level minus one, and WhichBtnClicked sets runIt so that Update moves toward the
 * clicked button for about a second.
 */
using UnityEngine;
using UnityEngine.UI;
public class swipe : MonoBehaviour
{
    public Color[] colors;
    public GameObject scrollbar;
    public GameObject imageContent;
    private float scroll_pos = 0;
    private float[] pos;
    private bool runIt;
    private float time;
    private Button takeTheBtn;
    private int btnNumber;
    public Sprite buttonWhite;

    void Start()
    {
        // Any exception during setup, such as a level beyond the child count, is swallowed, and
        // the fields keep their defaults.
        try
        {
            btnNumber = DataManager.Instance.getLevel() - 1;
            takeTheBtn = imageContent.transform.GetChild(btnNumber).GetComponent<Button>();
            pos = new float[transform.childCount];
            // Slots are 1/(n-1) apart, so the first sits at 0 and the last at 1; for example, 5
            // children give 0, 0.25, 0.5, 0.75 and 1.
            float distance = 1f / (pos.Length - 1f);
            for (int i = 0; i < pos.Length; i++)
            {
                pos[i] = distance * i;
            }

            time = 0;
            scroll_pos = pos[btnNumber];
            EditDelay(distance, pos, takeTheBtn);
            time += Time.deltaTime;
        }
        catch (System.Exception)
        {
        }

    }

    void Update()
    {
        // pos is rebuilt every frame from the current child count, so added or removed children
        // are picked up.
        pos = new float[transform.childCount];
        float distance = 1f / (pos.Length - 1f);

        if (runIt)
        {
            EditDelay(distance, pos, takeTheBtn);
            time += Time.deltaTime;
            if (time > 1)
            {
                time = 0;
                runIt = false;
            }

        }
        for (int i = 0; i < pos.Length; i++)
        {
            pos[i] = distance * i;
        }

        if (Input.GetMouseButton(0))
        {
            // While the button is held, scroll_pos follows the dragged scrollbar. After release it
            // stays put, and the scrollbar moves 10% of the remaining gap per frame toward its
            // slot.
            scroll_pos = scrollbar.GetComponent<Scrollbar>().value;
        }
        else
        {

            for (int i = 0; i < pos.Length; i++)
            {
                if (scroll_pos < pos[i] + (distance / 2) && scroll_pos > pos[i] - (distance / 2))
                {
                    scrollbar.GetComponent<Scrollbar>().value = Mathf.Lerp(scrollbar.GetComponent<Scrollbar>().value, pos[i], 0.1f);
                }
            }
        }
        for (int i = 0; i < pos.Length; i++)
        {
            // A slot counts as selected when scroll_pos is strictly within half a spacing of it;
            // with spacing 0.25, a scroll_pos of 0.3 selects slot 1.
            if (scroll_pos < pos[i] + (distance / 2) && scroll_pos > pos[i] - (distance / 2))
            {

                Debug.LogWarning("Current Selected Level" + i);
                transform.GetChild(i).localScale = Vector2.Lerp(transform.GetChild(i).localScale, new Vector2(1.15f, 1.15f), 0.1f);
                imageContent.transform.GetChild(i).localScale = Vector2.Lerp(imageContent.transform.GetChild(i).localScale, new Vector2(1.8f, 1.8f), 0.1f);
                imageContent.transform.GetChild(i).GetComponent<Image>().color = Color.white;

                for (int a = 0; a < pos.Length; a++)
                {
                    if (a != i)
                    {
                        imageContent.transform.GetChild(a).GetComponent<Image>().color = Color.grey;
                        imageContent.transform.GetChild(a).localScale = Vector2.Lerp(imageContent.transform.GetChild(a).localScale, new Vector2(1f, 1f), 0.1f);
                        transform.GetChild(a).localScale = Vector2.Lerp(transform.GetChild(a).localScale, new Vector2(1f, 1f), 0.1f);

                    }
                }


            }
        }
    }
    void EditDelay(float distance, float[] pos, Button btn)
    {
        // Eases the scrollbar toward pos[btnNumber] only while scroll_pos sits inside some slot.
        // It then renames the button to '.', which clears the 'clicked' marker that
        // WhichBtnClicked sets.
        for (int i = 0; i < pos.Length; i++)
        {
            if (scroll_pos < pos[i] + (distance / 2) && scroll_pos > pos[i] - (distance / 2))
            {
                scrollbar.GetComponent<Scrollbar>().value = Mathf.Lerp(scrollbar.GetComponent<Scrollbar>().value, pos[btnNumber], 1f * Time.deltaTime);
            }
        }
        for (int j = 0; j < btn.transform.parent.transform.childCount; j++)
        {
            btn.transform.name = ".";
        }
    }

    public void WhichBtnClicked(Button btn)
    {
        btn.transform.name = "clicked";

        // Finds the button's sibling index by its 'clicked' name and uses it as the slot index, so
        // the buttons must line up one-to-one with this object's children.
        for (int k = 0; k < btn.transform.parent.transform.childCount; k++)
        {
            if (btn.transform.parent.transform.GetChild(k).transform.name == "clicked")
            {
                btnNumber = k;
                takeTheBtn = btn;
                time = 0;
                scroll_pos = pos[btnNumber];
                runIt = true;
            }
        }
    }

}
