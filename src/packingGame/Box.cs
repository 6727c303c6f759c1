/*
 * Runs one target box: it shows a shape sprite and plays feedback when an item is dropped on it.
 * OnChoseCorrectBox and OnChoseIncorrectBox only raise flags, and the next Update clears the flag
 * and runs the animation. After a correct choice the box zooms, swaps its open look for its closed
 * one, waits, then jumps off the nearer screen edge while BoxController is asked for a replacement
 * in the same slot. After a wrong choice it only zooms. SetShape resets the flags, reopens the box
 * and reactivates it, so a pooled box starts fresh, and touching a "ScreenEdge" trigger returns it
 * to ObjectPooling.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Cysharp.Threading.Tasks;

namespace packingGame{
    public class Box : MonoBehaviour
    {
        Image boxShape = null;
        GameObject boxOpen = null;
        GameObject boxClose = null;

        /// <summary>
        /// The choice handlers set these flags and Update consumes them.
        /// </summary>
        private bool shouldPlayOnChoseCorrectBoxAnim;
        private bool shouldPlayOnChoseIncorrectBoxAnim;

        float jumpPower = 3f;
        float duration = 0.5f;
        int jumpCount = 2;

        /// <summary>
        /// Slot index given by BoxController. It is passed back so the replacement box lands at
        /// this slot's recorded position.
        /// </summary>
        private int m_iID;

        private void Awake()
        {
            if(boxShape == null) SetBoxShapeCoponent();
            SetOpenCloseObject();
            shouldPlayOnChoseCorrectBoxAnim = false;
            shouldPlayOnChoseIncorrectBoxAnim = false;
        }

        // Start is called before the first frame update
        void Start()
        {
            shouldPlayOnChoseCorrectBoxAnim = false;
            shouldPlayOnChoseIncorrectBoxAnim = false;
        }

        // Update is called once per frame
        async void Update()
        {
            // Each flag is cleared before the first await, so one choice plays its animation once
            // even though Update keeps running on later frames while the animation awaits.
            if(shouldPlayOnChoseCorrectBoxAnim){
                shouldPlayOnChoseCorrectBoxAnim = false;

                await CloseBox();
                await PlayJumpOutScreen();
            }
            else if(shouldPlayOnChoseIncorrectBoxAnim){
                shouldPlayOnChoseIncorrectBoxAnim = false;

                await PlayZoomAnimation();
            }
        }

        public void SetShape(Sprite shape){
            shouldPlayOnChoseCorrectBoxAnim = false;
            shouldPlayOnChoseIncorrectBoxAnim = false;

            if(boxShape == null) SetBoxShapeCoponent();
            boxShape.sprite = shape;
            // SetNativeSize resizes the Image to the new sprite's pixel size, so shapes of
            // different sizes keep their proportions.
            boxShape.SetNativeSize();
            OpenBox();
            gameObject.SetActive(true);
        }

        public void SetID(int id){
            m_iID = id;
        }
        
        /// <summary>
        /// Takes the Image of a direct child named exactly "CakeShape". If several children match,
        /// the last one wins; if none match, boxShape stays null.
        /// </summary>
        private void SetBoxShapeCoponent(){
            foreach (Transform child in transform)
            {
                if(child.name == "CakeShape")
                    boxShape = child.GetComponent<Image>();
            }
        }

        /// <summary>
        /// Zooms (about 200 ms), then shows the closed child, then pauses 300 ms, so a caller that
        /// awaits this and then jumps starts the jump only after the box is visibly closed.
        /// </summary>
        public async UniTask CloseBox(){
            await PlayZoomAnimation();

            if(boxOpen == null || boxClose == null) SetOpenCloseObject();
             
            boxOpen.SetActive(false);
            boxClose.SetActive(true);
            await UniTask.Delay(300);
        }

        async UniTask PlayZoomAnimation(){
            // Scales up to 1.1 over 0.1 s and back to 1 over 0.1 s. Each 100 ms delay matches its
            // tween, so the method returns when the bounce ends.
            transform.DOScale(1.1f, 0.1f);
            await UniTask.Delay(100);
            transform.DOScale(1f, 0.1f);
            await UniTask.Delay(100);

            shouldPlayOnChoseIncorrectBoxAnim = false;
        }

        private void OpenBox(){
            if(boxOpen == null || boxClose == null) SetOpenCloseObject();
             
            boxOpen.SetActive(true);
            boxClose.SetActive(false);
        }

        public async UniTask PlayJumpOutScreen(){
            // The replacement is requested at the start of the jump with the jump duration.
            // BoxController then waits 0.5 × 1000 + 500 = 1000 ms, which is after this 0.5 s jump
            // has finished.
            BoxController.Instance.SpawnNewBoxForID(m_iID, duration);
            // A box left of the screen midpoint jumps to the left edge; a box at or right of it
            // jumps to the right edge.
            if(Packing.Instance.m_fMidScreenX > transform.position.x){
                transform.DOJump(Packing.Instance.screenEdgeLeft.transform.position, jumpPower, jumpCount, duration);
            }
            else{
                transform.DOJump(Packing.Instance.screenEdgeRight.transform.position, jumpPower, jumpCount, duration);
            }
        }

        private void SetOpenCloseObject(){
            boxOpen = transform.Find("BoxOpen").gameObject;
            boxClose = transform.Find("BoxClose").gameObject;
        }

        public void OnChoseCorrectBox(){
            shouldPlayOnChoseCorrectBoxAnim = true;
            // Strips the "shape_" prefix before reporting, e.g. "shape_apple" becomes "apple".
            string name = this.name.Replace("shape_", "");
            Packing.Instance.OnChoseCorrectBox(name);
        }

        public void OnChoseIncorrectBox(){
            shouldPlayOnChoseIncorrectBoxAnim = true;
        }

        void OnTriggerEnter2D(Collider2D collision) {
            // Only an active box is pooled, so a box that is already back in the pool is not
            // enqueued a second time.
            if(collision.gameObject.tag == ("ScreenEdge") && this.gameObject.active){
                ReturnObjectToPool();
            }
        }

        void ReturnObjectToPool(){
            if(ObjectPooling.Instance){
                ObjectPooling.Instance.returnGameObjectToPool(this.gameObject);
            }
        }

    }
}
