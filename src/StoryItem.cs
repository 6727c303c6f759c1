/*
 * Handles one pooled story tile. StoryListManger fills it through Init, and while the tile is
 * enabled a click stores its story as selected and opens the detail panel if the current level
 * still lists that story id.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

    /**
     * Story Item is attached to each story prefab in story list.
     */
    public class StoryItem : MonoBehaviour
    {
        private int storyIndex;
        [SerializeField] private GameObject vipIndicator;
        [SerializeField] private GameObject finishedIndicator;
        private int ctgType = -1;
        public int idStory;

        private void OnEnable()
        {
            GetComponent<Button>().onClick.AddListener(ShowDetailPanel);
        }

        private void OnDisable()
        {
            GetComponent<Button>().onClick.RemoveListener(ShowDetailPanel);
        }

        /// <summary>
        /// id is the tile's position on the current page, and idServer is the story id that is
        /// compared with the selection.
        /// </summary>
        public void Init(int id, int idServer,int type, string storyName,bool isVIP,bool isFinished)
        {
            idStory = idServer;
            storyIndex = id;
            ctgType = type;
            vipIndicator.SetActive(isVIP);
            finishedIndicator.SetActive(isFinished);
        }

        public void ShowDetailPanel()
        {
                DataManager.Instance.jalnenixCategoryConfig.idStorySelected=idStory;
                StoryListManger.instance.CurrentStory = storyIndex;
                UsingFirebaseAnalytic.instance.TrackingOnClickStory();
                bool hasData =
                    APIRequest.instance.dataCategories.data[StoryListManger.instance.dataIndex].items[StoryListManger.instance.CurrentLevel].items.
                        Any(x=>x.id==idStory);

                // SetActive(true) on a panel that is already active does not run its OnEnable
                // again, so the panel content refreshes only if it was hidden.
                StoryListManger.instance.storyDetailPanel.SetActive(hasData);
            
        }
        
        
    }
