/*
 * Singleton that spawns items and runs the guiding-hand demo. While Packing reports the game
 * started and not done, Update spawns one pooled item at this transform each time spawnDelay has
 * passed, named after a random packing item and showing its sprite. GetSpriteByName supplies
 * sprites to the summary rows. PlayGuidingAnimation fades the hand in, hides it, then makes the
 * guiding item jump into BoxController's guiding box if one exists and off screen, checking the
 * cancellation token between steps.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Cysharp.Threading.Tasks;
using System.Threading;

namespace packingGame{
    public class ItemController : MonoBehaviour
    {
        public static ItemController Instance{get; private set;} 

        [SerializeField] GameObject itemPrefabs;
        [SerializeField] GameObject guidingItem;

        float spawnDelay;
        private float spawnTime;

        Tween fadeTween;

        private void Awake()
        {
            if(Instance != null && Instance != this){
                Destroy(this);
            }else
                Instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            SetSpawnDelay(Packing.Instance.itemSpawnDelay);
            // Starting at minus the delay makes the first spawn check pass as soon as Time.time is
            // above zero, so the first item does not wait a full delay.
            spawnTime = -spawnDelay;
            guidingItem.transform.Find("guidingHand").gameObject.GetComponent<CanvasGroup>().alpha = 0f;
        }

        // Update is called once per frame
        void Update()
        {
            if(!Packing.Instance.m_bIsGameDone && Packing.Instance.m_bIsStartgame)
                SpawnItem();
        }

        public void SetSpawnDelay(float delay){
            spawnDelay = delay;
        }

        private void SpawnItem(){
            // Measured from the last spawn, e.g. a delay of 2 s with the last spawn at 10 s spawns
            // again after 12 s.
            if(Time.time > spawnTime + spawnDelay && ObjectPooling.Instance != null){
                GameObject gameObject = ObjectPooling.Instance.getObjectFromPool(itemPrefabs, transform);
                KeyValuePair<string, Sprite> keyValuePair = GetRandomNameAndSprite();
                gameObject.name = keyValuePair.Key;

                gameObject.GetComponent<Item>().SetImage(keyValuePair.Value);
                // A pooled item keeps its last position, so it is moved back to the spawner each
                // time.
                gameObject.transform.position = transform.position;
                spawnTime = Time.time;
            }
        }

        KeyValuePair<string, Sprite> GetRandomNameAndSprite(){
            int index = UnityEngine.Random.Range(0, Packing.Instance.m_packingItemList.Count);

            PackingItem packingItem = Packing.Instance.m_packingItemList[index];
            // Items use m_itemSripte, while BoxController gives boxes the holder sprite of the
            // same entry.
            return new KeyValuePair<string, Sprite>(packingItem.m_itemName, packingItem.m_itemSripte);
        }

        public Sprite GetSpriteByName(string name){
            // Returns the sprite of the first entry whose name is equal, or null if there is none.
            PackingItem packingItem = Packing.Instance.m_packingItemList.Find(_packingItem => _packingItem.m_itemName == name);
            if(packingItem != null)
                return packingItem.m_itemSripte;
            return null;
        }

        public async UniTask PlayGuidingAnimation(float duration, CancellationToken cancellationToken){
            // The token is checked only at these points. A fade, delay or jump that is already
            // running is not interrupted by it.
            if(cancellationToken.IsCancellationRequested) return;

            GameObject guidingHand = guidingItem.transform.Find("guidingHand").gameObject;
            Item guidingItemScript = guidingItem.GetComponent<Item>();

            CanvasGroup canvasGroup = guidingHand.GetComponent<CanvasGroup>();
            // Alpha is reset to 0 so the fade always runs from invisible to fully visible over the
            // given duration.
            canvasGroup.alpha = 0f;

            FadeIn(duration, canvasGroup);
            await UniTask.Delay((int)( duration * 1000));
            
            if(guidingHand)
                guidingHand.SetActive(false);

            Transform guidingBox = BoxController.Instance.GetGuidingBox();
            if(guidingBox){
                if(cancellationToken.IsCancellationRequested) return;
                await guidingItemScript.PlayJumpToBoxAnimation(guidingBox);
                if(cancellationToken.IsCancellationRequested) return;
                await guidingItemScript.PlayJumpOutScreen();
            }
            else{
                if(cancellationToken.IsCancellationRequested) return;
                await guidingItemScript.PlayJumpOutScreen();
            }
        }

        void Fade(float endValue, float duration, CanvasGroup canvasGroup){
            // Killing the previous tween keeps two fades from fighting over the same alpha.
            if(fadeTween != null) 
                fadeTween.Kill();

            fadeTween = canvasGroup.DOFade(endValue, duration);
        }

        private void FadeIn(float duration, CanvasGroup canvasGroup){
            Fade(1f, duration, canvasGroup);
        }

        private void FadeOut(float duration, CanvasGroup canvasGroup){
            Fade(0f, duration, canvasGroup);
        }

       
    }

}
