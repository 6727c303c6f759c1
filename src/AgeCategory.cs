/*
 * One selectable age option in a list. Clicking forwards its age to the shared controller, which
 * then calls SelectAge or UnSelectAge here to swap the background sprite and the text color.
 */
using UnityEngine;

using UnityEngine.UI;
using TMPro;
public class AgeCategory : MonoBehaviour
{
    [SerializeField] private Image Background;
    [SerializeField] private TextMeshProUGUI textAge;
    public int age;
    public AgeCategoryController categoryController;
    /// <summary>
    /// Wired to the button. The controller decides which option is highlighted, so this method
    /// changes no visuals itself.
    /// </summary>
    public void AgeSelect()
    {
        categoryController.SelectAge(age);
    }
    public void SelectAge()
    {
        Debug.Log("Select age: " + age);
        Background.sprite = categoryController.BackgroundSelect;
        textAge.color = new Color32(255, 255, 255, 255);
    }
    public void UnSelectAge()
    {
        Background.sprite = categoryController.BackgroundUnSelect;
        textAge.color = new Color32(53, 74, 84, 255);
    }
}
