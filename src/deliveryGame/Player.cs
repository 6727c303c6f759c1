/*
 * Controls the player's vehicle, moving it between three lanes when a lane is clicked.
 * OnLaneClicked filters each click and then calls SwitchLaneUpAsync, SwitchLaneDownAsync or
 * AvoidingObstacle. A move goes ahead only when the Scanner on that side finds no vehicle;
 * otherwise the player shakes in place. Collision handlers play the crash animation when the front
 * Scanner also sees something, and a Ball hit sets a flag that sends later clicks to
 * AvoidingObstacle. Every async path shares m_bIsDoingAnimation as a busy flag so animations do
 * not overlap. Movement and stop events go to the Delivery singleton.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Spine.Unity;
using System.Threading.Tasks;
using UnityEngine;

namespace deliveryGame
{
    /// <summary>
    /// 玩家物件的自定義class
    /// </summary>
    public class Player : MonoBehaviour
    {
        /// <summary>
        /// 遊戲角色所在道路的ID
        /// </summary>
        public enum LANE_ID
        {
            BOTTOM_LANE, // 底部車道
            MID_LANE, // 中部車道
            TOP_LANE, // 頂部車道
        }

        /// <summary>
        /// 紀錄角色是否進行動畫中
        /// </summary>
        public bool m_bIsDoingAnimation;

        /// <summary>
        /// 紀錄角色在內容物[0 : 底部車道 || 1 : 中部車道 || 2 : 上部車道]?
        /// </summary>
        public LANE_ID m_laneID;

        /// <summary>
        /// 紀錄使玩家停止的時間
        /// </summary>
        private float m_fStopTimeWhenHitObject;

        /// <summary>
        /// 設定抖動持續時間 默認為0.2秒
        /// </summary>
        private float m_fShakeDuration;

        /// <summary>
        /// 設定抖動強度 默認為20(每次抖動在每個座標軸的隨機範圍)
        /// </summary>
        private float m_fShakeStrength;

        /// <summary>
        /// 換道的動畫時間
        /// </summary>
        private float m_fSwitchLaneDuration;

        /// <summary>
        /// y軸移動量
        /// </summary>
        private float m_fPosyDistance;

        /// <summary>
        /// 是否要閃避障礙物 拿東西去送時遇到障礙物會是true
        /// </summary>
        private bool m_bNeedAvoidObstacle;

        /// <summary>
        /// 前方與上方的偵測區
        /// </summary>
        private Scanner m_scannerUp;

        /// <summary>
        /// 前方與下方的偵測區
        /// </summary>
        private Scanner m_scannerDown;

        /// <summary>
        /// 前方的偵測區
        /// </summary>
        private Scanner m_scannerBefore;

        /// <summary>
        /// Prefab created once for each delivery in PlayDeliveryAnimationAsync and thrown to the
        /// customer.
        /// </summary>
        [SerializeField] private GameObject m_productFrefab;

        /// <summary>
        /// Spine component on the "PlayerAnim" child. It is set in Awake, so Start and every
        /// animation method can rely on it.
        /// </summary>
        private SkeletonAnimation m_skeletonAnimation;
        

        private void Awake()
        {
            // 初始化時先設置角色在中部車道
            SetLane(LANE_ID.MID_LANE);
            // The child must be named exactly "PlayerAnim"; SetLane looks up the same child again
            // for its MeshRenderer.
            m_skeletonAnimation = transform.Find("PlayerAnim").GetComponent<SkeletonAnimation>();

            if(m_skeletonAnimation.TryGetComponent(out Renderer _renderer))
            {
                // Editing sharedMaterial changes the material asset itself, so every renderer
                // using this material gets the new shader.
                if(_renderer.sharedMaterial.shader.name.Equals("Spine/Skeleton"))
                {
                    // A material using the "Spine/Skeleton" shader is switched to the built-in
                    // "Sprites/Default" shader.
                    _renderer.sharedMaterial.shader = Shader.Find("Sprites/Default");
                }
                else
                {
                    // Any other shader is looked up again by its own name and assigned back to the
                    // material.
                    _renderer.sharedMaterial.shader = Shader.Find(_renderer.sharedMaterial.shader.name);
                }
            }
        }


        /// <summary>
        /// 設定玩家目前所在車道
        /// </summary>
        /// <param name="laneID">車道ID</param>
        private void SetLane(LANE_ID laneID)
        {
            m_laneID = laneID;
            // The sorting order puts lower lanes in front: bottom 6, mid 5, top 4. A player on the
            // bottom lane therefore draws over anything on order 5 or below.
            int sortedLayer = 4;
            switch(laneID)
            {
                case LANE_ID.BOTTOM_LANE:
                    sortedLayer = 6;
                    break;
                case LANE_ID.MID_LANE:
                    sortedLayer = 5;
                    break;
                case LANE_ID.TOP_LANE:
                    sortedLayer = 4;
                    break;
            }
            transform.Find("PlayerAnim").GetComponent<MeshRenderer>().sortingOrder = sortedLayer;
        }


        private void Start()
        {
            // 初始化三個掃描區
            m_scannerUp = transform.Find("ScannerUp").GetComponent<Scanner>();
            m_scannerDown = transform.Find("ScannerDown").GetComponent<Scanner>();
            m_scannerBefore = transform.Find("ScannerBefore").GetComponent<Scanner>();

            m_fStopTimeWhenHitObject = 0.5f;
            m_fPosyDistance = 170.0f;
            m_bIsDoingAnimation = false;
            m_fSwitchLaneDuration = 0.5f;
            m_fShakeDuration = 0.2f;
            m_fShakeStrength = 20.0f;
            m_bNeedAvoidObstacle = false;

            // The player starts idle; OnPlayerMove switches to the looping "driving" clip.
            m_skeletonAnimation.state.SetAnimation(0, "idle", true);
        }


        /// <summary>
        /// 當3個車道被點擊時要觸發的function
        /// 根據被點擊的車道當前角色要執行的動畫與腳下碰到的車道座標不同
        /// 玩家有3種移動可能:
        /// 1. 角色換道
        /// 2. 角色撞到其他車原地顫抖
        /// 3. 當角色碰到掛和障礙物時等幾秒再繼續
        /// </summary>
        /// <param name="laneName">被點擊的車道物件名稱</param>
        public async void OnLaneClicked(string laneName)
        {
            // if正在做動畫 || 正在送東西中(送東西時禁用特效) || 遊戲結束 return
            if(m_bIsDoingAnimation ||
               Delivery.Instance.m_bIsGameDone || 
               Delivery.Instance.m_bIsDelivering)
            {
                // A rejected click is dropped, not queued, so taps made during a move or shake
                // have no effect.
                return;
            }

            // if需要躲避障礙物必須先把障礙物閃避過去才行
            if (m_bNeedAvoidObstacle)
            {
                // While an obstacle blocks the way, clicks only try to dodge it, and the normal
                // lane logic below is skipped.
                await AvoidingObstacle(laneName);
                return;
            }

            if (
                !Delivery.Instance.m_bIsDelivering &&
                !m_bIsDoingAnimation &&
                !m_bNeedAvoidObstacle
            )
            {
                // Delivery is told about movement for every accepted click, even one on the
                // player's current lane, such as "Mid" while already on the mid lane.
                Delivery.Instance.OnPlayerMove();
            }

            switch (laneName)
            {
                /* 在以下if中有加上一些特判來防止角色可以超過設定好的換道 */
                /* 為上方區域時 */
                case "Top":
                    if (m_laneID != LANE_ID.TOP_LANE)
                    {
                        await SwitchLaneUpAsync();
                    }
                    break;
                /* 為下方區域時 */
                case "Bottom":
                    if (m_laneID != LANE_ID.BOTTOM_LANE)
                    {
                        await SwitchLaneDownAsync();
                    }
                    break;
                /* 為中方區域時 */
                case "Mid":
                    // "Mid" moves one lane toward the middle: up from bottom, down from top, and
                    // nothing when already on the mid lane.
                    if (m_laneID == LANE_ID.BOTTOM_LANE)
                    {
                        await SwitchLaneUpAsync();
                    }
                    else if(m_laneID == LANE_ID.TOP_LANE)
                    {
                        await SwitchLaneDownAsync();
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 角色嘗試向到上一個車道
        /// </summary>
        /// <returns></returns>
        public async UniTask SwitchLaneUpAsync()
        {
            // 若上方有車則無法換道 反之
            if(m_laneID != LANE_ID.TOP_LANE && 
               !ThereIsVehicleUp() && 
               !m_bIsDoingAnimation)
            {
                // The busy flag is set before the tween starts, so clicks and collisions during
                // the move are ignored.
                m_bIsDoingAnimation = true;
                // The tween is not awaited; the delay below waits the same 0.5 s (500 ms). For
                // example, from the mid lane at local y 0 the player slides to y 170, and only
                // after the move ends does SetLane switch to TOP_LANE and update the sorting
                // order.
                transform.DOLocalMoveY(transform.localPosition.y + m_fPosyDistance, m_fSwitchLaneDuration);
                await UniTask.Delay((int)(m_fSwitchLaneDuration * 1000));
                if(m_laneID == LANE_ID.MID_LANE)
                {
                    SetLane(LANE_ID.TOP_LANE);
                }
                else if(m_laneID == LANE_ID.BOTTOM_LANE)
                {
                    SetLane(LANE_ID.MID_LANE);
                }
                m_bIsDoingAnimation = false;
            }
            else if(!m_bIsDoingAnimation)
            {
                m_bIsDoingAnimation = true;
                await PlayShakeAnimationAsync();
                m_bIsDoingAnimation = false;
            }
        }


        /// <summary>
        /// 角色嘗試向下一個車道
        /// </summary>
        /// <returns></returns>
        public async UniTask SwitchLaneDownAsync()
        {
            // 若下方有車則無法換道 反之
            if(m_laneID != LANE_ID.BOTTOM_LANE && 
               !ThereIsVehicleDown() &&
               !m_bIsDoingAnimation)
            {
                m_bIsDoingAnimation = true;
                transform.DOLocalMoveY(transform.localPosition.y - m_fPosyDistance, m_fSwitchLaneDuration);
                // Unlike the upward move, the lane and sorting order change when the move starts.
                // The fixed 500 ms wait matches the 0.5 s m_fSwitchLaneDuration set in Start.
                if (m_laneID == LANE_ID.MID_LANE)
                {
                    SetLane(LANE_ID.BOTTOM_LANE);
                }
                else if (m_laneID == LANE_ID.TOP_LANE)
                {
                    SetLane(LANE_ID.MID_LANE);
                }
                await UniTask.Delay(500);
                m_bIsDoingAnimation = false;
            }
            else
            {
                m_bIsDoingAnimation = true;
                await PlayShakeAnimationAsync();
                m_bIsDoingAnimation = false;
            }
        }


        /// <summary>
        /// 回傳前方是否有車
        /// </summary>
        /// <returns>前方有車回傳true 反之</returns>
        private bool ThereIsVehicleBefore()
        {
            return m_scannerBefore.IsDetectedVehicle();
        }


        /// <summary>
        /// 回傳上方是否有車
        /// </summary>
        /// <returns>上方有車回傳true 反之</returns>
        private bool ThereIsVehicleUp()
        {
            return m_scannerUp.IsDetectedVehicle();
        }

        /// <summary>
        /// 回傳下方是否有車
        /// </summary>
        /// <returns>下方有車回傳true 反之</returns>
        private bool ThereIsVehicleDown()
        {
            return m_scannerDown.IsDetectedVehicle();
        }

        /// <summary>
        /// 執行角色撞到其他物件的動畫
        /// </summary>
        /// <returns></returns>
        public async UniTask PlayHitAnimation()
        {
            AudioManager.Instance.Play("hit");
            m_skeletonAnimation.state.SetAnimation(0, "crash", false);
            // The crash clip length, in seconds, goes to Delivery, and the same length is waited
            // here in milliseconds. For example, a 0.8 s clip gives an 800 ms wait.
            Delivery.Instance.OnPlayerHitOtherVehicle(m_skeletonAnimation.skeleton.data.FindAnimation("crash").duration);
            await UniTask.Delay((int)(m_skeletonAnimation.skeleton.data.FindAnimation("crash").duration * 1000));
            // After a vehicle hit the player resumes driving; the obstacle path instead ends idle.
            m_skeletonAnimation.state.SetAnimation(0, "driving", true);
        }


        /// <summary>
        /// 角色撞到其他物件
        /// </summary>
        /// <param name="collision">被撞到的物件</param>
        private async void OnTriggerEnter2D(Collider2D collision)
        {
            // if角色撞到其他車輛 && 前方有車輛
            if (collision.gameObject.CompareTag("Player") && !m_bIsDoingAnimation)
            {
                // The touch counts as a crash only if the front scanner also sees a vehicle, so
                // side contacts during a lane change do not trigger it.
                if(ThereIsVehicleBefore())
                {
                    m_bIsDoingAnimation = true;
                    await PlayHitAnimation();
                    m_bIsDoingAnimation = false;
                }
            }
            if(collision.gameObject.CompareTag("Ball") && !m_bIsDoingAnimation)
            {
                if(ThereIsVehicleBefore())
                {
                    m_bIsDoingAnimation = true;
                    // The avoidance flag is set before the animation, so any click after it ends
                    // goes to AvoidingObstacle.
                    m_bNeedAvoidObstacle = true;
                    await PlayHitObstackleAnimation();
                    m_bIsDoingAnimation = false;
                }
            }
        }

        private async void OnCollisionEnter2D(Collision2D collision)
        {
            // Unlike the trigger handler, this handler ignores contacts once the game is done.
            if(Delivery.Instance.m_bIsGameDone)
            {
                return;
            }
            // if角色撞到其他車輛 && 前方有車輛
            if (collision.gameObject.CompareTag("Player") && !m_bIsDoingAnimation)
            {
                if (ThereIsVehicleBefore())
                {
                    m_bIsDoingAnimation = true;
                    await PlayHitAnimation();
                    m_bIsDoingAnimation = false;
                }
            }
            if (collision.gameObject.CompareTag("Ball") && !m_bIsDoingAnimation)
            {
                if (ThereIsVehicleBefore())
                {
                    m_bIsDoingAnimation = true;
                    m_bNeedAvoidObstacle = true;
                    await PlayHitObstackleAnimation();
                    m_bIsDoingAnimation = false;
                }
            }
        }

        /// <summary>
        /// 執行角色撞到障礙物的動畫
        /// </summary>
        /// <returns></returns>
        public async UniTask PlayHitObstackleAnimation()
        {
            AudioManager.Instance.Play("hit");
            m_skeletonAnimation.state.SetAnimation(0, "crash", false);
            // The player is stopped and stays idle until AvoidingObstacle succeeds.
            Delivery.Instance.OnPlayerStop();
            await UniTask.Delay((int)(m_skeletonAnimation.skeleton.data.FindAnimation("crash").duration * 1000));
            m_skeletonAnimation.state.SetAnimation(0, "idle", true);
        }

        /// <summary>
        /// 輪班條的平移
        /// 
        /// ScrollBg.cs 設定輪班條平移
        /// StoreController.cs 設定對話泡泡與商店的移動
        /// Vehicle.cs 設定障礙物車的移動
        /// Customer.cs 禁用待機動畫
        /// </summary>
        public void OnPlayerMove()
        {
            m_skeletonAnimation.state.SetAnimation(0, "driving", true);
        }

        /// <summary>
        /// 玩家送貨時
        /// </summary>
        public async Task PlayDeliveryAnimationAsync(GameObject target)
        {
            // Plays "open box" once and waits its full length before going back to idle and
            // throwing the product.
            m_skeletonAnimation.state.SetAnimation(0, "open box", false);
            await UniTask.Delay((int)(m_skeletonAnimation.skeleton.data.FindAnimation("open box").duration * 1000));
            m_skeletonAnimation.state.SetAnimation(0, "idle", true);

            Transform productHolder = transform.Find("ProductHolder");
            GameObject product = Instantiate(m_productFrefab, productHolder);
            float fDuration = 1.0f;
            // The target's parent must have a "Customer" child, which in turn has a direct child
            // named "ProductHolder".
            Transform targetProductHolder = target.transform.parent.Find("Customer").Find("ProductHolder").transform;
            // The product jumps to that holder's world position: jump height 2, one jump, over 1
            // second.
            product.transform.DOJump(targetProductHolder.position, 2.0f, 1, fDuration);
            await UniTask.Delay((int)(1000 * fDuration));
            // Re-parenting after the jump lands keeps the product under the customer, so it moves
            // with that store's hierarchy.
            product.transform.parent = targetProductHolder;
        }

        public void PlayEndGameAnimation()
        {
            m_skeletonAnimation.state.SetAnimation(0, "bravo", true);
        }


        /// <summary>
        /// 角色原地震動動畫
        /// </summary>
        /// <returns></returns>
        public async Task PlayShakeAnimationAsync()
        {
            AudioManager.Instance.Play("hitObstacle");
            // The shake tween is not awaited; the delay matches its duration, so the busy flag
            // clears only after the shake ends.
            transform.DOShakePosition(m_fShakeDuration, m_fShakeStrength);
            await UniTask.Delay((int)(m_fShakeDuration * 1000));
        }

        public async Task AvoidingObstacle(string laneName)
        {
            // This only acts while something is still ahead and the flag is set. Otherwise it does
            // nothing, the flag stays set, and Delivery is not notified.
            if(ThereIsVehicleBefore() && m_bNeedAvoidObstacle)
            {
                bool bCanAvoid = false;
                switch (laneName)
                {
                    /* 在以下if中有加上一些特判來防止角色可以超過設定好的換道 */
                    /* 為上方區域時 */
                    case "Top":
                        // A "Top" click moves one lane only. From the bottom lane it lands on the
                        // mid lane, which still counts as a dodge. On the top lane nothing moves
                        // and the player stays stopped.
                        if (m_laneID == LANE_ID.BOTTOM_LANE || m_laneID == LANE_ID.MID_LANE)
                        {
                            if(!ThereIsVehicleUp())
                            {
                                await SwitchLaneUpAsync();
                                bCanAvoid = true;
                                // Clearing the flag after the switch lets the next click use the
                                // normal lane logic again.
                                m_bNeedAvoidObstacle = false;
                            }
                        }
                        break;
                    /* 為中方區域時 */
                    case "Mid":
                        if (m_laneID == LANE_ID.BOTTOM_LANE)
                        {
                            if(!ThereIsVehicleUp())
                            {
                                await SwitchLaneUpAsync();
                                bCanAvoid = true;
                                m_bNeedAvoidObstacle = false;
                            }
                        }
                        else if (m_laneID == LANE_ID.TOP_LANE)
                        {
                            if(!ThereIsVehicleDown())
                            {
                                await SwitchLaneDownAsync();
                                bCanAvoid = true;
                                m_bNeedAvoidObstacle = false;
                            }
                        }
                        break;
                    /* 為下方區域時 */
                    case "Bottom":
                        if (m_laneID == LANE_ID.MID_LANE || m_laneID == LANE_ID.TOP_LANE)
                        {
                            if(!ThereIsVehicleDown())
                            {
                                await SwitchLaneDownAsync();
                                bCanAvoid = true;
                                m_bNeedAvoidObstacle = false;
                            }
                        }
                        break;
                    default:
                        break;
                }
                // A dodge restarts movement through Delivery. A blocked side or a click on the
                // current lane keeps the player stopped.
                if(bCanAvoid)
                {
                    Delivery.Instance.OnPlayerMove();
                }
                else
                {
                    Delivery.Instance.OnPlayerStop();
                }
            }
        }
    }
}
