/*
 * Runs the buy-toy round. It spawns the toys to buy into NoteBox/ToyBuy one at a time and keeps
 * selling toys scrolling along each child row of this object. Each Update spawns the next toy to
 * buy once the last one is bought, refills every row each spawnDelay divided by game speed, moves
 * selected sellers into toySelectedList and destroys sellers past the screen edges. After
 * HINT_TIMER seconds it hints the wanted toy. After every eight random seller spawns, the ninth is
 * forced to match the current toy to buy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace buyToy
{
    // Spawn Toy
    public class ToyController : MonoBehaviour
    {
        [SerializeField] private GameObject toyBuyPrefabs;
        [SerializeField] private GameObject toySellPrefabs;
        [SerializeField] private GameObject screenLeft;
        [SerializeField] private GameObject screenRight;
        /// <summary>
        /// Loaded in Start from BuyToysGame; both the random picks and the forced matches come from
        /// this list.
        /// </summary>
        private List<ToyConfig> toyConfigList;
        /// <summary>
        /// Time of the last seller spawn. SpawnToySell also sets it, so the initial rows in Start
        /// start the refill clock too.
        /// </summary>
        private float spawnTime;

        /// <summary>
        /// Toys to buy, in spawn order; only the last one is the current target, and the count
        /// stops at maxToyBuy.
        /// </summary>
        private List<GameObject> buyToyList = new List<GameObject>();
        
        /// <summary>
        /// Seconds between refills at speed 1; at speed 2 a row refills every 1.4 s.
        /// </summary>
        private float spawnDelay = 2.8f;
        private List<GameObject> toySelectedList = new List<GameObject>();

        /// <summary>
        /// Horizontal gap between the initial sellers: the screen width divided by maxToySellInRow.
        /// </summary>
        private float spaceToy;
        /// <summary>
        /// countdownSpawn starts here and counts random spawns down; at zero the next seller is the
        /// wanted toy and the count resets to 8.
        /// </summary>
        private int difficultyLevel = 8;
        private int countdownSpawn;

        public static ToyController Instance { get; private set; }

        public List<GameObject> GetListBuyToys()
        {
            return buyToyList;
        }

        public List<GameObject> GetListToySelected()
        {
            return toySelectedList;
        }

        /// <summary>
        /// Complete only when all maxToyBuy toys exist and the last one is bought. buyToyList must
        /// not be empty; Start adds the first entry.
        /// </summary>
        public bool IsBuyComplete()
        {
            var result = false;
            if (buyToyList.Count == BuyToysGame.Instance.maxToyBuy &&
                buyToyList.Last().GetComponent<ToyBuy>().IsBought())
            {
                result = true;
            }

            return result;
        }

        private float timeRemainToHint;
        private bool isShowHint;
        private bool canRunHint;

        /// <summary>
        /// Restarts the countdown from HINT_TIMER and clears both hint flags.
        /// </summary>
        public void ResetTimeRemainHint()
        {
            timeRemainToHint = BuyToysGame.Instance.HINT_TIMER;
            isShowHint = false;
            canRunHint = false;
        }

        private void ShowHint()
        {
            if (isShowHint)
            {
                return;
            }
            
            ToySelling tmp = null;
            // Sellers and the toy to buy are both named after a config's itemName, so name
            // equality finds every matching seller in every row.
            string name = buyToyList.Last().name;
            // Searches two levels down: rows are children of this object, and sellers are children
            // of the rows.
            foreach (Transform child in transform)
            {
                foreach (Transform c in child.transform)
                {
                    tmp = c.GetComponentInChildren<ToySelling>();
                    if (tmp != null)
                    {
                        if (tmp.gameObject.name == name)
                        {
                            canRunHint = true;
                            tmp.ShowHint();
                        }
                    }
                }
            }
        }

        private void Awake()
        {
            // A duplicate destroys only this component and keeps the first Instance.
            if (Instance != null && Instance != this)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;
            }
        }

        void Start()
        {
            countdownSpawn = difficultyLevel;
            timeRemainToHint = BuyToysGame.Instance.HINT_TIMER;
            // Example: edges at x -9 and 9 with 6 sellers per row give a spaceToy of 3.
            spaceToy = Mathf.Abs((screenLeft.transform.position.x - screenRight.transform.position.x) /
                       BuyToysGame.Instance.maxToySellInRow);
            toyConfigList = BuyToysGame.Instance.GetToyConfigsList();
            // The first toy to buy must exist before any seller spawns, because a forced spawn
            // reads buyToyList.Last().
            SpawnToyBuy();
            foreach (Transform child in transform)
            {
                // Fills each row with maxToySellInRow sellers, spaced by index from the row
                // origin.
                for (int i = 0; i < BuyToysGame.Instance.maxToySellInRow; i++)
                {
                    SpawnToySell(child, i);
                }
            }
        }

        void Update()
        {
            // Stops all spawning, selection and hint work once the last toy is bought.
            if(IsBuyComplete())
            {
                return;
            }
            // The next toy to buy appears only after the current one is bought, until maxToyBuy
            // toys exist.
            if (buyToyList.Count < BuyToysGame.Instance.maxToyBuy && buyToyList.Last().GetComponent<ToyBuy>().IsBought())
            {
                SpawnToyBuy();
            }

            // Example: spawnTime 10, delay 2.8 and speed 1.4 trigger a refill once Time.time
            // passes 12.
            if (Time.time > spawnTime + (spawnDelay / BuyToysGame.Instance.speed) && IsBuyComplete() == false)
            {
                foreach (Transform child in transform)
                {
                    if (child != null)
                    {
                        // Adds one new seller per row at the row origin, using index 0.
                        SpawnToySell(child);
                    }
                }

                spawnTime = Time.time;
            }

            foreach (Transform child in transform)
            {
                foreach (Transform c in child)
                {
                    var toySelling = c.GetComponent<ToySelling>();
                    if (toySelling != null)
                    {
                        // The seller's flag is set when its button is released. It is copied into
                        // toySelectedList and then cleared, so the same release is added only
                        // once.
                        if (toySelling.IsSelected())
                        {
                            DoSelectItem(c.gameObject);
                            toySelling.SetSelected(false);
                        }
                    }

                    // Sellers at or beyond either edge marker are destroyed. Destroy takes effect
                    // after this frame, so the loop over the children is not disturbed.
                    if ((c.position.x <= screenLeft.transform.position.x) ||
                        (c.position.x >= screenRight.transform.position.x))
                    {
                        Destroy(c.gameObject);
                    }
                }
            }

            // Counts down each frame. Once the timer reaches zero, ShowHint runs every frame, and
            // each seller's isHint flag keeps its pulse from restarting in the middle of a pulse.
            if (timeRemainToHint > 0.0f)
            {
                timeRemainToHint -= Time.deltaTime;
            }
            else
            {
                ShowHint();
            }
        }

        private void DoSelectItem(GameObject obj)
        {
            toySelectedList.Add(obj);
        }

        public void CancelSelectItem(GameObject obj)
        {
            // List.Remove drops only the first matching entry.
            toySelectedList.Remove(obj);
        }

        public void SetToyBought(GameObject toy)
        {
            if (toy == null)
            {
                return;
            }
            
            // Marks the toy bought, then hides it. The hidden entry stays in buyToyList, so Update
            // sees Last() as bought and spawns the next toy.
            toy.GetComponent<ToyBuy>().SetBought(true);
            toy.SetActive(false);
        }

        private void SpawnToyBuy()
        {
            var randToyConfig = GetRandomToy();
            // The parent is found by the path NoteBox/ToyBuy under this object's parent.
            Transform toyBuy = this.gameObject.transform.parent.Find("NoteBox").Find("ToyBuy");
            GameObject toyBuyObj = Instantiate(toyBuyPrefabs, toyBuy);
            // The toy's name becomes the config's itemName, which forced spawns and hints match
            // on.
            toyBuyObj.GetComponent<ToyBuy>().InitToyBuy(randToyConfig.sprite, randToyConfig.audio, randToyConfig.itemName);
            buyToyList.Add(toyBuyObj);
        }
        
        private void SpawnToySell(Transform parent, int index = 0)
        {
            var randToyConfig = GetRandomToy();
            // Created under this object first, then reparented to the row once its position is
            // computed.
            var toySellObj = Instantiate(toySellPrefabs,this.gameObject.transform);
            var pos = parent.position;
            // Rows left of zero stack their sellers rightward and move right; other rows stack
            // leftward and move left. Example: index 2 with a spaceToy of 3 places a left-row
            // seller 6 units right of its row origin.
            if (pos.x < 0)
            {
                pos.x += index * spaceToy;
            }
            else
            {
                pos.x -= index * spaceToy;
                toySellObj.GetComponent<ToySelling>().SetMoveRight(false);
            }
            if (countdownSpawn <= 0)
            {
                GameObject toyNeedBuy = buyToyList.Last();
                // Looks up the config whose itemName equals the current toy-to-buy name.
                ToyConfig toyRequestBuy = toyConfigList.Find(toy=>toy.itemName==toyNeedBuy.name);
                toySellObj.GetComponent<ToySelling>().InitToySell(toyRequestBuy);
                countdownSpawn = difficultyLevel;
            }
            else
            {
                toySellObj.GetComponent<ToySelling>().InitToySell(randToyConfig);
                countdownSpawn--;
            }
            toySellObj.transform.SetParent(parent);
            // The world position is set after reparenting, so the row's transform does not shift
            // it.
            toySellObj.transform.position = pos;
            // Every spawn, including those in Start, resets the refill clock.
            spawnTime = Time.time;
        }

        public ToyConfig GetRandomToy()
        {
            // Integer Random.Range excludes the upper bound: with 12 configs the index is 0 to 11.
            var randomIndex = Random.Range(0, toyConfigList.Count);
            return toyConfigList.ElementAt(randomIndex);
        }
    }
}
