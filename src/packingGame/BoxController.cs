/*
 * Singleton that owns the row of box slots. At Start it records each child's local position as a
 * slot and gives each child a random item name, that item's holder sprite, and its child index as
 * ID. The last child then gets a second random draw and becomes the guiding box for the demo. When
 * a Box jumps away, SpawnNewBoxForID waits, takes a box from ObjectPooling, places it at the
 * recorded slot and draws a new shape for it.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace packingGame{
    public class BoxController : MonoBehaviour
    {
        public static BoxController Instance{get; private set;} 

        [SerializeField] GameObject boxPrefab;
        List<Vector3> boxOriginalPos;
        Transform guidingBox;

        const int m_maxBoxAmount = 4;

        // Awake is called when the script instance is being loaded.
        void Awake()
        {
            // A duplicate removes only this component, so the first instance stays as Instance.
            if(Instance != null && Instance != this){
                Destroy(this);
            }else
                Instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            if(boxOriginalPos != null) 
                boxOriginalPos.Clear();
            else
                boxOriginalPos = new List<Vector3>();


            for(int i = 0; i < transform.childCount; i++){
                Transform boxChild = transform.GetChild(i);
                // Slots are stored in child order, and ElementAt(id) later reads them back by that
                // index, so a box's ID must stay a valid child index.
                boxOriginalPos.Add(new Vector3(boxChild.localPosition.x, boxChild.localPosition.y, boxChild.localPosition.z));
                SetRandomPriteToBox(boxChild, i);
            }

     
            if(transform.childCount > 0){
                // The last child is used as the target for the guiding-hand demo; it gets a new
                // shape and the name that matches it.
                guidingBox = transform.GetChild(transform.childCount - 1);
                KeyValuePair<string, Sprite> keyValuePair = GetRandomNameAndSprite();
                guidingBox.name = keyValuePair.Key;
                guidingBox.GetComponent<Box>().SetShape(keyValuePair.Value);
            }
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        public void SetRandomPriteToBox(Transform box, int id){
            KeyValuePair<string, Sprite> keyValuePair = GetRandomNameAndSprite();
            // The box's name becomes the item name, because Item decides a match by comparing
            // names.
            box.name = keyValuePair.Key;
            box.GetComponent<Box>().SetShape(keyValuePair.Value);
            box.GetComponent<Box>().SetID(id);
        }

        KeyValuePair<string, Sprite> GetRandomNameAndSprite(){
            // The integer Range excludes its maximum, so the index falls in [0, Count). With an
            // empty list Range returns 0 and the indexer throws.
            int index = UnityEngine.Random.Range(0, Packing.Instance.m_packingItemList.Count);

            PackingItem packingItem = Packing.Instance.m_packingItemList[index];
            return new KeyValuePair<string, Sprite>(packingItem.m_itemName, packingItem.m_itemHolderSripte);
        }
    
        public async UniTask SpawnNewBoxForID(int id, float delay){
            // The wait is the delay plus half a second, e.g. a delay of 0.5 s gives 1000 ms.
            await UniTask.Delay((int)(delay * 1000 + 500));
            if(ObjectPooling.Instance){
                GameObject boxClone = ObjectPooling.Instance.getObjectFromPool(boxPrefab, transform);
                boxClone.transform.localPosition = boxOriginalPos.ElementAt(id);
                SetRandomPriteToBox(boxClone.transform, id);
            }
        }
    
        public Transform GetGuidingBox(){
            return guidingBox;
        }
    }
}
