/*
 * Builds the game tab. InitItem logs an analytics event and destroys old rows. It then reads the
 * category at index in APIRequest data and spawns one CategoryGameList row per group, titled with
 * the group name and filled with its games.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameListScrollView : MonoBehaviour, ICategory
{
    public GameObject scrollPrefab;
    [SerializeField]
    private GameObject content;

    public void InitItem(int type, int index)
    {
        ClearOldItems();
        UsingFirebaseAnalytic.instance.JalnenixCategoryOpenTopicGame();

        List<CategoryTypeGroup> list = APIRequest.instance.dataCategories.data[index].items;
        if (list.Count>0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Groups without games get no row.
                if (list[i].items.Count > 0)
                {
                    CategoryGameList kgl = Instantiate(scrollPrefab, content.transform).GetComponent<CategoryGameList>();
                    kgl.title.text = list[i].categoryName;
                    kgl.InitGameList(list[i]);
                }
            }
        }
    }

    void ClearOldItems()
    {
        if (content.transform.childCount > 0)
        {
            foreach (Transform child in content.transform)
            {
                // Destroy takes effect at the end of the frame, so old rows remain as children
                // until then.
                Destroy(child.gameObject);
            }
        }
    }
    public void OnClickBackBtn()
    {
        this.gameObject.SetActive(false);
    }
}
