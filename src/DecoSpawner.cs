/*
 * Instantiates decoration, rock, fork-road, obstacle and star prefabs at a given position under a
 * parent. Each call picks one prefab at random from the matching inspector list and keeps that
 * prefab's own rotation. SpawnDeco maps a group value to one of the four decoration lists, and
 * each other spawn method uses a fixed list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecoSpawner : MonoBehaviour
{
    public List<GameObject> mListDeco_1; //deco group 1
    public List<GameObject> mListDeco_2; //deco group 2
    public List<GameObject> mListDeco_3; //deco group 3
    public List<GameObject> mListDeco_4; //deco group 4
    public List<GameObject> mListRockDeco; //rock
    public List<GameObject> mListForkRoadDeco; //fork road
    public List<GameObject> mListObstacle; //obstacle
    public List<GameObject> mListStar; //star

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public GameObject SpawnDeco(eDecoGroup group, Vector3 pos, Transform parent) {
        GameObject decoObj = null;
        // A group value with no case here leaves decoObj null, so the caller gets null and nothing
        // is spawned.
        switch (group) {
            case eDecoGroup.E_DECO_GROUP_1: {
                    decoObj = SpawnDecoByGroup(mListDeco_1, pos, parent);
                }
                break;
            case eDecoGroup.E_DECO_GROUP_2: {
                    decoObj = SpawnDecoByGroup(mListDeco_2, pos, parent);
                }
                break;
            case eDecoGroup.E_DECO_GROUP_3: {
                    decoObj = SpawnDecoByGroup(mListDeco_3, pos, parent);
                }
                break;
            case eDecoGroup.E_DECO_GROUP_4: {
                    decoObj = SpawnDecoByGroup(mListDeco_4, pos, parent);
                }
                break;
        }
        return decoObj;
    }

    public GameObject SpawnRockDeco(Vector3 pos, Transform parent) {
        return SpawnDecoByGroup(mListRockDeco, pos, parent);
    }


    public GameObject SpawnForkRoadDeco(Vector3 pos, Transform parent) {
        return SpawnDecoByGroup(mListForkRoadDeco, pos, parent);
    }

    GameObject SpawnDecoByGroup(List<GameObject> listDeco, Vector3 pos, Transform parent) {
        // The int overload of Random.Range excludes its upper bound, so with three prefabs the
        // index is 0, 1 or 2. An empty list gives 0, and the indexing throws.
        int ranIndex = UnityEngine.Random.Range(0, listDeco.Count);
        return GameObject.Instantiate(listDeco[ranIndex], pos, listDeco[ranIndex].transform.rotation, parent);
    }

    public GameObject SpawnObstacle(Vector3 pos, Transform parent) {
        // Same random pick as SpawnDecoByGroup, written inline for the obstacle list.
        int ranIndex = UnityEngine.Random.Range(0, mListObstacle.Count);
        return GameObject.Instantiate(mListObstacle[ranIndex], pos, mListObstacle[ranIndex].transform.rotation, parent);
    }

    public GameObject SpawnStarList(Vector3 pos, Transform parent) {
        int ranIndex = UnityEngine.Random.Range(0, mListStar.Count);
        return GameObject.Instantiate(mListStar[ranIndex], pos, mListStar[ranIndex].transform.rotation, parent);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
