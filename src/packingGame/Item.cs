/*
 * A draggable item that the player drops onto boxes; while dragged it follows the mouse. On
 * release, CheckBoxCollided finds "Cup"-tagged colliders in the rectangle between the "topRight"
 * and "bottomLeft" children and records a matching or non-matching box. On a match the item plays
 * the correct sound, jumps into the box, notifies that Box and returns to the pool. Otherwise it
 * plays the incorrect sound, jumps into a wrong box and makes it zoom if one was hit, then jumps
 * off the nearer screen edge. SetImage resets a pooled item, and hitting a "ScreenEdge" collider
 * returns it to ObjectPooling.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Cysharp.Threading.Tasks;

namespace packingGame{
    public class Item : MonoBehaviour
    {
        Image image;
        float jumpPower = 3f;
        float duration = 0.3f;
        int jumpCount = 1;

        /// <summary>
        /// Result of the box check; SetImage clears it, and a successful drop clears it again.
        /// </summary>
        private bool isChosedCorrectBox;
        private Transform correctBox;
        private Transform incorrectBox;

        private GameObject topRightCorner;
        private GameObject bottomLeftCorner;

        void Awake(){
            image = GetComponent<Image>();
            topRightCorner = transform.Find("topRight").gameObject;
            bottomLeftCorner = transform.Find("bottomLeft").gameObject;
        }

        void Start(){
            isChosedCorrectBox = false;
            correctBox = null;
        }

        void Update(){
        }

        void OnCollisionEnter2D(Collision2D collision) {
            if(collision.gameObject.tag == ("ScreenEdge")){
                ReturnObjectToPool();
            }
            else if(collision.gameObject.tag == "Cup"){
            }
        }

        private void ReturnObjectToPool(){
            if(ObjectPooling.Instance){
                ObjectPooling.Instance.returnGameObjectToPool(this.gameObject);
            }
        }

        public void SetImage(Sprite sprite){
            image.sprite = sprite;
            image.SetNativeSize();
            isChosedCorrectBox = false;
            correctBox = null;
            incorrectBox = null;
        }

        void OnMouseDrag()
        {
            Vector2 rawPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Lerp with t = 1 returns rawPoint, so the item snaps to the mouse's world point. The
            // Vector2 conversion also sets z to 0.
            transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, 0f), rawPoint, 1f);
        }

        async void OnMouseUp()
        {
            CheckBoxCollided();
            // If the area overlaps both a matching and a non-matching box, the correct branch
            // wins.
            if(isChosedCorrectBox && correctBox != null){
                AudioManager.Instance.Play("correct");
                await PlayJumpToBoxAnimation(correctBox);

                // The box is told only after the item's jump has landed, so the box's own close
                // animation starts after the item is inside.
                correctBox.GetComponent<Box>().OnChoseCorrectBox();
                isChosedCorrectBox = false;
                correctBox = null;

                ReturnObjectToPool();
            }
            else{
                AudioManager.Instance.Play("incorrect");
                if(incorrectBox != null){
                    await PlayJumpToBoxAnimation(incorrectBox);
                    incorrectBox.GetComponent<Box>().OnChoseIncorrectBox();
                    incorrectBox = null;

                    await PlayJumpOutScreen();
                }
                else{
                    await PlayJumpOutScreen();
                }
            }
        }

        public async UniTask PlayJumpToBoxAnimation(Transform correctBox){
            // Targets the box's "TopOfBox" child. The delay of duration × 1000 (300 ms) lets an
            // awaiting caller resume when the jump tween ends.
            transform.DOJump(correctBox.transform.Find("TopOfBox").transform.position, jumpPower, jumpCount, duration);
            await UniTask.Delay((int)(duration * 1000));
        }

        public async UniTask PlayJumpOutScreen(){
            // Uses the same edge choice as Box: left of the midpoint goes left, otherwise right.
            if(Packing.Instance.m_fMidScreenX > transform.position.x){
                transform.DOJump(Packing.Instance.screenEdgeLeft.transform.position, jumpPower, jumpCount, duration);
            }
            else{
                transform.DOJump(Packing.Instance.screenEdgeRight.transform.position, jumpPower, jumpCount, duration);
            }
            await UniTask.Delay((int)(1000 * duration));
        }

        void CheckBoxCollided(){
            Vector2 topRight = (Vector2)topRightCorner.transform.position;
            Vector2 bottomLeft = (Vector2)bottomLeftCorner.transform.position;
          
            // OverlapAreaAll takes two opposite corners, so the item's two corner children define
            // the area that is tested.
            Collider2D[] collider2DArray = Physics2D.OverlapAreaAll(topRight, bottomLeft);
            if(collider2DArray != null && collider2DArray.Length > 0 ){
                foreach (Collider2D collider2D in collider2DArray)
                {
                    if(collider2D.CompareTag("Cup")){
                        // With the asset-bundle flag set, the box name and item name must be
                        // equal. Otherwise the "shape_" and "item_" prefixes are stripped first,
                        // e.g. "shape_cake" and "item_cake" both give "cake".
                        if(Packing.Instance.m_bIsUseAssetsBunlde){
                            if(collider2D.gameObject.name == this.name){
                                isChosedCorrectBox = true;
                                correctBox = collider2D.gameObject.transform;
                            }
                            else{
                                // If several non-matching boxes overlap, the last one returned is
                                // kept.
                                incorrectBox = collider2D.gameObject.transform;
                            }
                        }
                        else{
                            string cupName = collider2D.gameObject.name.Replace("shape_", "");
                            string itemName = this.name.Replace("item_", "");
                            if(cupName == itemName){
                                isChosedCorrectBox = true;
                                correctBox = collider2D.gameObject.transform;
                            }
                            else{
                                incorrectBox = collider2D.gameObject.transform;
                            }
                        }
                    }
                }
            }
        }
    }
}
