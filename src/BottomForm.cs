/*
 * Highlights the current profile level in two parallel lists: one recolors the labels, the other
 * shows only the matching line image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.ProceduralImage;

public class BottomForm : MonoBehaviour
{
    public List<ProceduralImage> label;
    public List<Image> level;

    /// <summary>
    /// levelProfile is 1-based, so level 2 highlights index 1 and resets the rest. A value of 0, or
    /// one beyond the list, leaves every label in the default color.
    /// </summary>
    public void SetColorForLevel(int levelProfile)
    {
        for (int i = 0; i < this.label.Count; i++)
        {
            if (i == levelProfile - 1)
            {
                this.label[i].color = ColorChange.ToColor("00C4FB");
            }
            else
            {
                this.label[i].color = ColorChange.ToColor("E1E8ED");
            }
        }
    }

    /// <summary>
    /// Uses the same 1-based mapping as SetColorForLevel and hides every other line image.
    /// </summary>
    public void SetLineForLevel(int levelProfile)
    {
        for (int i = 0; i < this.level.Count; i++)
        {
            if (i == levelProfile - 1)
            {
                this.level[i].gameObject.SetActive(true);
            }
            else
            {
                this.level[i].gameObject.SetActive(false);
            }
        }
    }
}
