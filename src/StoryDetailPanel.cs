/*
 * Fills the story detail panel for the story whose id is selected in DataManager, looked up in the
 * category and level that StoryListManger currently shows. Each time the panel is enabled, SetUp
 * reads the story, loads its cached thumbnail, lays out the listen and speaking buttons and hands
 * the name, the split strings and a VIP flag to ShowStoryDetail. Disabling clears the button
 * listeners and cached references, so the next enable starts fresh. A button press records the
 * story type, then either asks LoadCategoryItem to load the story or opens the reject panel for a
 * VIP story when the profile has no VIP days left.
 */
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class StoryDetailPanel : MonoBehaviour
{
    [SerializeField] private Image thumbnailImage;
    [SerializeField] private TextMeshProUGUI storyNameText;
    [SerializeField] private TextMeshProUGUI storyTagsText;
    [SerializeField] private GameObject vipIndicator;
    [SerializeField] private TextMeshProUGUI vocabulariesCountText;
    [SerializeField] private Button listenButton;
    [SerializeField] private Button speakingButton;
    [SerializeField] private GameObject rejectPanel;
    [SerializeField] private TextMeshProUGUI vocabPrefab;
    [SerializeField] private Transform vocabulariesParent;
    [SerializeField] private GameObject arrow;
    private LoadCategoryItem loader;
    private CategoryChildItem data;
    private void OnEnable()
    {
        SetUp();
    }
    private void SetUp()
    {
        rejectPanel.SetActive(false);
        loader = FindObjectOfType<LoadCategoryItem>();
        // Searches the list at StoryListManger's dataIndex and CurrentLevel, so those must still
        // point at the list the selected story came from; Find yields null when no item has the
        // selected id.
        data = APIRequest.instance.dataCategories.data[StoryListManger.instance.dataIndex].items[StoryListManger.instance.CurrentLevel]
            .items.Find(x => x.id == DataManager.Instance.jalnenixCategoryConfig.idStorySelected);
        // With no matching story the panel keeps whatever it showed before, and no button
        // listeners are added.
        if (data == null)
        {
            return;
        }
        string[] vocabularies = null;
        // Both fields are split on '#' with empty parts kept, so "a##b" gives three entries; a
        // null field leaves its array null, which ShowStoryDetail treats like an empty one.
        if(data.storySubject != null)
            vocabularies = data.storySubject.Split(new string[] { "#" }, System.StringSplitOptions.None);
        
        string[] tags = null; 
        if(data.storyVocabulary != null)
            tags = data.storyVocabulary.Split(new string[] { "#" }, System.StringSplitOptions.None);
        
        
        
        // A 1x1 texture stands in when no cached file exists; LoadImage replaces its size and
        // pixels when the file is read.
        Texture2D thumbnail = new Texture2D(1, 1);
        // For other extensions CheckAndSetFileName returns an empty string, so only the persistent
        // data folder is tested, File.Exists is false for a folder and the placeholder stays.
        if (File.Exists(Application.persistentDataPath+CheckAndSetFileName(data.thumbnailPath,data.id)))
        {
            thumbnail.LoadImage(File.ReadAllBytes(Application.persistentDataPath+CheckAndSetFileName(data.thumbnailPath,data.id)));
        }
        
        // A zero storyIdIspeak means there is no speaking story: the speaking button and arrow are
        // hidden, and the listen button is centred with its pivot at mid-width and x at 0.
        if (data.storyIdIspeak == 0)
        {
            arrow.SetActive(false);
            speakingButton.gameObject.SetActive(false);
            var rect = listenButton.GetComponent<RectTransform>();
            rect.pivot = new Vector2(0.5f,rect.pivot.y);
            rect.anchoredPosition = new Vector2(0,rect.anchoredPosition.y);
        }
        else
        {
            speakingButton.gameObject.SetActive(true);
            arrow.SetActive(true);
            var rect = listenButton.GetComponent<RectTransform>();
            // With a speaking story, the listen button is pivoted on its right edge and placed at
            // x -80 from its anchor.
            rect.pivot = new Vector2(1,rect.pivot.y);
            rect.anchoredPosition = new Vector2(-80,rect.anchoredPosition.y);
            // Listeners are added on every SetUp, and OnDisable removes them all, so they do not
            // pile up across enables.
            speakingButton.onClick.AddListener(() =>
            {
                LoadIspeak();
            });
        }
        listenButton.onClick.AddListener(() =>
        {
            LoadGame();
        });
        // The storySubject parts go into the parameter ShowStoryDetail calls tags, and the
        // storyVocabulary parts go into its vocabularies. The VIP badge shows only for a story
        // marked "1" while vipDay is below 1.
        ShowStoryDetail(data.name, vocabularies, tags, thumbnail.ToSprite(),
            (!string.IsNullOrEmpty(data.storyVip) && data.storyVip=="1" && DataManager.Instance.jalnenixKeyProfile.vipDay<1));
    }
    private void LoadGame()
    {
        DataManager.Instance.jalnenixState.typeStoryCategory = TYPE_STORY.AUDIO;
        UsingFirebaseAnalytic.instance.TrackingOnClickAudio();
        // A story marked "1" loads only while vipDay is above 0; otherwise the reject panel opens.
        // Any other story always loads by its id.
        if (string.Equals(data.storyVip,"1"))
        {
            if (DataManager.Instance.jalnenixKeyProfile.vipDay>0)
            {
                loader.LoadItem(data.id);
            }
            else
            {
                rejectPanel.SetActive(true);
            }
        }
        else
        {
            loader.LoadItem(data.id);
        }
    }

    /// <summary>
    /// Uses the same VIP gate as LoadGame, but loads the story whose id is storyIdIspeak.
    /// </summary>
    private void LoadIspeak()
    {
        DataManager.Instance.jalnenixState.typeStoryCategory = TYPE_STORY.ISPEAK;
        UsingFirebaseAnalytic.instance.TrackingOnClickISpeak();
        if (string.Equals(data.storyVip,"1"))
        {
            if (DataManager.Instance.jalnenixKeyProfile.vipDay>0)
            {
                loader.LoadItem(data.storyIdIspeak);
            }
            else
            {
                rejectPanel.SetActive(true);
            }
        }
        else
        {
            loader.LoadItem(data.storyIdIspeak);
        }
    }
    /// <summary>
    /// Cuts the last five characters, then appends the id and the extension: "thumb0.png" with id
    /// 12 becomes "thumb12.png". Only lower-case ".png" and ".jpg" endings match; anything else
    /// gives an empty string.
    /// </summary>
    private string CheckAndSetFileName(string path, int id)
    {
        if (path.EndsWith(".png"))
        {
            return path.Substring(0, path.Length - 5) + id + ".png";
        }
        if (path.EndsWith(".jpg"))
        {
            return path.Substring(0, path.Length - 5) + id + ".jpg";
        }
        return  "";
    }
    private void OnDisable()
    {
        // Removing all listeners pairs with the AddListener calls in SetUp; data and loader are
        // looked up again on the next enable.
        listenButton.onClick.RemoveAllListeners();
        speakingButton.onClick.RemoveAllListeners();
        data = null;
        loader = null;
    }

    public void OnBack()
    {
        // Clears the selection that StoryListManger's UpdateContent compares tile ids against when
        // it reopens this panel.
        DataManager.Instance.jalnenixCategoryConfig.idStorySelected = -1;
        DataManager.Instance.jalnenixState.typeStoryCategory =TYPE_STORY.NONE;
        gameObject.SetActive(false);
    }
    
    private void ShowStoryDetail(
        string storyName, string[] tags, string[] vocabularies, Sprite thumbNail, bool isVIP)
    {
        vipIndicator.SetActive(isVIP);
        thumbnailImage.sprite = thumbNail;
        
        // Set count text count before set content
        if (vocabularies != null && vocabularies.Length != 0)
        {
            ChangeCountText(vocabularies.Length);
        }
        else
        {
            ChangeCountText(0);
        }
        // Joins the tags with ", " and ends with a full stop: ["a", "b"] gives "a, b.".
        int index = 0;
        storyNameText.text = storyName;
        if (tags != null && tags.Length != 0)
        {
            var strBuilder = new StringBuilder();
            foreach (var tag in tags)
            {
                strBuilder.Append(tag);
                if (index == tags.Length - 1)
                {
                    strBuilder.Append(".");
                }
                else
                {
                    strBuilder.Append(", ");
                }
                index += 1;
            }
            storyTagsText.text = strBuilder.ToString();
        }
        else
        {
            storyTagsText.text = "";
        }
        // Old word entries are removed even when the new list is empty, so a story without words
        // shows none.
        vocabulariesParent.DestroyAllChildren();
        if (vocabularies!=null &&vocabularies.Length != 0)
        {
            SpawnVocabulary(vocabularies);
        }
    }
    private void ChangeCountText(int newValue)
    {
        // 1 gives "Vocabulary(1 word):", 3 gives "Vocabulary(3 words):" and 0 gives "Vocabulary(0
        // word):".
        string plural = newValue > 1 ? "s):" : "):";
        vocabulariesCountText.text = "Vocabulary(" + newValue.ToString() + " word" + plural;
    }
    private void SpawnVocabulary(string[] vocabularies)
    {
        // Shows at most four words; with more than four, "..." is appended to the fourth, so 6
        // entries show the first four with "..." on the last.
        int spawnCount = Mathf.Min(4, vocabularies.Length);
        bool hasMore = vocabularies.Length > 4;
        for (int i = 0; i < spawnCount; i++)
        {
            var text = Instantiate(vocabPrefab, vocabulariesParent);
            if (i == 3 && hasMore)
            {
                text.text = vocabularies[i] + "...";
            }
            else
            {
                text.text = vocabularies[i];
            }
        }
    }
}
