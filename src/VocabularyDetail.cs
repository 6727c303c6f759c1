/*
 * Lists the selected story's vocabulary words beside their translations, one prefab instance per
 * pair, and sets a count label built from the start and end strings. On every enable the previous
 * pairs are destroyed, both arrays are cleared, the story is looked up again and the list is
 * rebuilt.
 */
using System.Linq;
using TMPro;
using UnityEngine;
public class VocabularyDetail : MonoBehaviour
{
    [SerializeField] private GameObject vocabPairPrefab;
    [SerializeField] private TextMeshProUGUI vocabulariesCount;
    [SerializeField] private Transform vocabPairsParent;
    private readonly char[] seperator = "#".ToCharArray();
    public string start="Từ vựng (";
    public string end= " từ):";
    
    private string[] vocabularies;
    private string[] translation;
    
    /// <summary>
    /// True when either array is missing or empty; no pairs are spawned then.
    /// </summary>
    private bool NoData => vocabularies == null || vocabularies.Length == 0 || translation == null ||
                           translation.Length == 0;

    private void OnEnable()
    { 
        vocabularies = null;
        translation = null;
        if (vocabPairsParent.transform.childCount > 0)
        {
            for (int i = vocabPairsParent.childCount - 1; i > -1; i--)
            {
                Debug.Log("destroy");
                Destroy(vocabPairsParent.GetChild(i).gameObject);
            }
        }

        GetVocab();
        ReloadVocab();
        UsingFirebaseAnalytic.instance.TrackingOnClickViewDetail();
    }

    private void ReloadVocab()
    {
        int index = 0;
        if (NoData)
        {
            GetVocab();
        }

        if (NoData)
        {
            return;
        }
        // Each word takes the translation at the same position, so storyVocabularyVi needs at
        // least as many '#' parts as storyVocabulary.
        foreach (var vocab in vocabularies)
        {
            var go = Instantiate(vocabPairPrefab, vocabPairsParent);
            go.transform.GetChild(0).GetComponent<TMPro.TMP_Text>().text = vocab;
            go.transform.GetChild(1).GetComponent<TMPro.TMP_Text>().text = translation[index];
            index++;
        }
    }

    private void GetVocab()
    {
        var vocabData = APIRequest.instance.dataCategories.data[StoryListManger.instance.dataIndex].items[
            StoryListManger.instance.CurrentLevel].items.FirstOrDefault(x =>
            x.id == DataManager.Instance.jalnenixCategoryConfig.idStorySelected);
        // "cat#dog" gives two words and a count of start + "2" + end; an empty translation field
        // resets the count to 0 even when words exist.
        if (string.IsNullOrEmpty(vocabData.storyVocabulary))
        {
            vocabulariesCount.text = start+"0"+end;
        }
        else
        {
            vocabularies = vocabData.storyVocabulary.Split(seperator);
            vocabulariesCount.text = start + vocabularies.Length.ToString()+end;   
        }

        if (string.IsNullOrEmpty(vocabData.storyVocabularyVi) )
        {
            vocabulariesCount.text =start+"0"+end;
        }
        else
        {
            translation = vocabData.storyVocabularyVi.Split(seperator);
        }
       
    }
}
