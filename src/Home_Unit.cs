/*
 * Sets up one unit block on the home roadmap. InitData fills the texts, stores the unit id and car
 * type, records the unit's position when its name matches the selected level name, and widens the
 * car for long lesson lists. Start then swaps the car sprite for types 2, 3 and 4 when the current
 * theme event matches, so InitData must run before Start for the type to take effect. GetParent
 * returns the transform that holds the lesson buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class Home_Unit : MonoBehaviour
{
    public Text Name;
    public Text Des;

    public string idUnit;
    public Image[] Car;
    public bool isCar = false;

    [SerializeField] Transform tranListLessions;

    public int typeOfCar = -1;
    public Image mCarImage;

    void Start()
    {
        string tempCurrentTheme = HomeManager.GetThemeEvent();
        if (HomeManager.mCurrentThemeEvent.Equals(tempCurrentTheme))
        {
            switch (typeOfCar)
            {
                case 2:
                    var car_2_sprite = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.carFolder, ResourcesLocation.car_activity);
                    // Unity's implicit bool on the sprite skips the swap when loading returned
                    // nothing.
                    if (mCarImage != null && car_2_sprite)
                    {
                        mCarImage.sprite = car_2_sprite;
                    }
                    break;
                case 3:
                    var car_3_sprite = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.carFolder, ResourcesLocation.car_size_3);
                    if (mCarImage != null && car_3_sprite)
                    {
                        mCarImage.sprite = car_3_sprite;
                    }
                    break;
                case 4:
                    var car_4_sprite = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.carFolder, ResourcesLocation.car_size_4);
                    if (mCarImage != null && car_4_sprite)
                    {
                        mCarImage.sprite = car_4_sprite;
                    }
                    break;
            }
        }
    }

    public void InitData(int type, string name, string des,string id,int sizeLession)
    {
        typeOfCar = type;
        if (Name)
        {
            Name.text = name;
        }
        if (Define.isVietNamVersion() && Des)
        {
            Des.text = des;
        }
        // Only the stored name is upper-cased, so a match needs name to already be in upper case.
        // On a match, the unit's sibling index becomes indexMoveBackPart.
        if ( DataManager.Instance.jalnenixKeyString.nameLessonLevelSelected.ToUpper().Equals(name) )
        {
            DataManager.Instance.jalnenixKeyInt.indexMoveBackPart = this.gameObject.transform.GetSiblingIndex();
            Debug.LogError("Compareee: " + DataManager.Instance.jalnenixKeyInt.indexMoveBackPart + " ---: " + DataManager.Instance.jalnenixKeyString.nameLessonLevelSelected);
        }
        idUnit = id;
        ResizeCar(sizeLession);
    }

    public Transform GetParent()
    {
        return tranListLessions;
    }

    private void ResizeCar(int sizeLesssion)
    {
        // Five lessons fit the base width, and each extra lesson adds 260. Example: 7 lessons on a
        // car 1000 wide give 1520, and the unit becomes 1680 by 750.
        if (sizeLesssion > 5)
        {
            var remains = sizeLesssion - 5;
            RectTransform temp = this.mCarImage.GetComponent<RectTransform>();
            Vector2 sizeDelta = temp.sizeDelta;
            float newWidth = sizeDelta.x + (remains * 260);
            temp.sizeDelta = new Vector2(newWidth, sizeDelta.y);
            GetComponent<RectTransform>().sizeDelta = new Vector2(newWidth + 160, 750);
        }
    }
}
