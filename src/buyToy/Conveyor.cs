/*
 * Drives the conveyor belt's Spine animations. Every frame, Update sets each child
 * SkeletonAnimation's time scale to BuyToysGame.Instance.speed, so the belt follows the game's
 * speed ramp. StopConveyor switches every direct child to the looping "back" animation frozen in
 * place.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

namespace buyToy
{
    public class Conveyor : MonoBehaviour
    {
        public static Conveyor Instance { get; private set; }
        private SkeletonAnimation m_skeletonAnim;

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;
            }
        }
    
        public void StopConveyor()
        {
            foreach (Transform trans in transform)
            {
                SkeletonAnimation skeletonAnim = trans.GetComponentInChildren<SkeletonAnimation>();
                TrackEntry trackEntry = skeletonAnim.state.SetAnimation(0, "back", true);
                // Spine multiplies a track's time scale by the component's time scale, so this
                // zero keeps the belt frozen even though Update keeps writing the game speed.
                trackEntry.timeScale = 0f;
            }
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            SkeletonAnimation[] allSkeletionAnim = GetComponentsInChildren<SkeletonAnimation>();
            foreach (SkeletonAnimation skeletonAnim in allSkeletionAnim)
            {
                skeletonAnim.timeScale = BuyToysGame.Instance.speed;
            }
        }
    }
}
