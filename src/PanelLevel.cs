/*
 * Drives the level screen: on start it shows Loading, fills unit items from APIRequest.dataUnit,
 * writes each level's vocabulary and sentence counts from dataHome into the Home_Level components,
 * and opens the detail view for the current level id. SetValue copies the counts shown on the five
 * level buttons into the summary text arrays and runs again on each panel switch. OnEnable, which
 * Unity runs before Start on first activation, resets the view to the detail panel, and the back
 * handlers switch panels or load the home scene.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Newtonsoft.Json;

public class PanelLevel : MonoBehaviour
{
    /// <summary>
    /// Needs at least as many entries as dataHome.data, since InitLevel indexes it with the same i.
    /// </summary>
    public List<GameObject> listLevel = new List<GameObject>();
    public List<GameObject> listLevelDetail = new List<GameObject>();
    public GameObject PanelLevelDetail;
    public GameObject PanelListLevel;
    public GameObject[] listbuttonLevel;
    public TMP_Text[] lvBaihat;
    public TMP_Text[] lvTuvung;
    public TMP_Text[] lvPercent;
    [SerializeField] private GameObject ItemListLevelPrefab;
    [SerializeField] private Transform ItemListLevelTransform;
    [SerializeField] private GameObject Loading;

    void Start()
    {
        WaitingCycle.HideCycle();

        // Loading stays visible until the delayed callback scheduled in InitLevelDetail hides it
        // about 0.5 seconds later.
        Loading.SetActive(true);
        InitLevelDetail();
        InitLevel();
    }

    private void InitLevel()
    {
        if(APIRequest.instance.dataHome.data == null)
        {
            Debug.Log("nullll 11111111111111111111111");
        }
        else
        {
            Debug.Log("data: " + JsonConvert.SerializeObject(APIRequest.instance.dataHome.data));
        }
        // The null check sits in the loop condition, so missing data skips the filling while level
        // selection and SetValue still run.
        for (int i = 0; APIRequest.instance.dataHome.data != null && i < APIRequest.instance.dataHome.data.Count; i++)
        {
            Home_Level _level = listLevel[i].GetComponent<Home_Level>();
            _level.id = APIRequest.instance.dataHome.data[i].id;
            _level.levelId = APIRequest.instance.dataHome.data[i].levelId;
            _level.numberVoca.text = APIRequest.instance.dataHome.data[i].vocabulary;
            _level.numberVocaInDetail.text = _level.numberVoca.text;
            _level.numberSten.text = APIRequest.instance.dataHome.data[i].spSentences;
            _level.numberStenInDetail.text = _level.numberSten.text;
        }
        Debug.Log("Id Level: " +DataManager.Instance.getIdLevel());
        // Server level ids map to local levels 24 to 1, 25 to 2, 30 to 3, 53 to 4 and 57 to 5,
        // activating the matching detail object; any other id activates none and leaves
        // jalnenixKeyInt.level unchanged.
        if(DataManager.Instance.getIdLevel() == 24)
        {
            listLevelDetail[0].SetActive(true);
            DataManager.Instance.jalnenixKeyInt.level = 1;
        }
        else if(DataManager.Instance.getIdLevel() == 25)
        {
            listLevelDetail[1].SetActive(true);
            DataManager.Instance.jalnenixKeyInt.level = 2;
        }
        else if(DataManager.Instance.getIdLevel() == 30)
        {
            listLevelDetail[2].SetActive(true);
            DataManager.Instance.jalnenixKeyInt.level = 3;
        }
        else if(DataManager.Instance.getIdLevel() == 53)
        {
            listLevelDetail[3].SetActive(true);
            DataManager.Instance.jalnenixKeyInt.level = 4;
        }
        else if(DataManager.Instance.getIdLevel() == 57)
        {
            listLevelDetail[4].SetActive(true);
            DataManager.Instance.jalnenixKeyInt.level = 5;
        }

        SetValue();
    }

    private void InitLevelDetail()
    {
        if (APIRequest.instance.dataHome.data == null)
        {
            Debug.Log("nullll 222222222");
        }
        else
        {
            Debug.Log("data 2: " + JsonConvert.SerializeObject(APIRequest.instance.dataHome.data));
        }
        // One ItemLevel per unit in dataUnit; Vietnam builds use description and others descEn for
        // the content text.
        for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++)
        {
            var item = Instantiate(ItemListLevelPrefab, ItemListLevelTransform).GetComponent<ItemLevel>();
            item.textTitle.text = APIRequest.instance.dataUnit.data[i].info.name;
            if (Define.isVietNamVersion())
            {
                item.textContent.text = APIRequest.instance.dataUnit.data[i].info.description;
            }
            else
            {
                item.textContent.text = APIRequest.instance.dataUnit.data[i].info.descEn;
            }

        }

        TaskUtil.Delay(this, () => { Loading.SetActive(false); }, 0.5f);
    }

    void SetValue()
    {
        // Five levels are fixed, so listbuttonLevel, lvBaihat and lvTuvung each need five entries;
        // the first child of button child 3 feeds lvBaihat and the first child of child 2 feeds
        // lvTuvung.
        int csNumberlevel = 5;
        for (int i = 0; i < csNumberlevel; i++)
        {
            lvBaihat[i].text = listbuttonLevel[i].transform.GetChild(3).GetChild(0).GetComponent<TMP_Text>().text;
            lvTuvung[i].text = listbuttonLevel[i].transform.GetChild(2).GetChild(0).GetComponent<TMP_Text>().text;
        }
    }

    /// <summary>
    /// On first activation this runs before Start, so its SetValue copies button texts before
    /// InitLevel writes data; InitLevel calls SetValue again afterwards.
    /// </summary>
    private void OnEnable() {
        Debug.Log("aaa");
        PanelLevelDetail.SetActive(true);
        SetValue();
        PanelListLevel.SetActive(false);
    }

    public void OnclickDoiTuongHoc()
    {
        SetValue();
        PanelLevelDetail.SetActive(false);
        PanelListLevel.SetActive(true);
    }

    public void OnBackToLevelDetails()
    {
        PanelListLevel.SetActive(false);
        PanelLevelDetail.SetActive(true);
    }
    /// <summary>
    /// SetValue runs once more just before the home scene loads.
    /// </summary>
    public void OnBackToHome()
    {
        SetValue();
        Define.loadScene(Define.SCENE_HOME);
    }

}
