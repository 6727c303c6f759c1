/*
 * Moves the player character between two lanes and around forks, and reacts to the stars and
 * obstacles it drives into. Taps from MouseInput and forced turns from GameManager both go through
 * SetDestination, which sets _isMoving and _currentDirection. Update then slides the transform
 * toward the chosen lane's x each frame. When a fork trigger sets IsTurning, Update instead moves
 * the character NewLaneDistance along the configured axis and rebuilds the lane pair around where
 * it stops. Obstacle triggers change the road speed through RoadManagement and set _isLocked,
 * which blocks lane changes until the oil timer runs out or, after a rock, the player clicks.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RacingGame
{
    public class CharacterBehaviour : MonoBehaviour
    {
        #region Editor Properties

        public enum MoveDirections
        {
            HORIZONTAL,
            VERTICAL
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Sideways offset of a fork turn; it is multiplied by _currentDirection (-1 or 1), so a
        /// left turn moves by -32.42 with the default.
        /// </summary>
        public float NewLaneDistance = 32.42f;
        public float TurningSpeed = 2f;
        public float AnimateDuration = .85f;
        /// <summary>
        /// Gap between the left and right lane x positions, used at start and after each fork turn.
        /// </summary>
        public float MovingDistance = 7.5f;
        public float MovingSpeed = 6f;
        /// <summary>
        /// Set by a Fork trigger and cleared when the turn arrives; GameManager pauses its question
        /// countdown while it is true.
        /// </summary>
        public bool IsTurning = false;
        public GameManager GameManager;
        public MoveDirections MoveDirection;
        #endregion

        #region Private Properties

        /// <summary>
        /// Seconds since an oil hit, compared against AnimateDuration to end the slowdown.
        /// </summary>
        private float _animateCountdown = 0f;
        /// <summary>
        /// Road speed saved before an obstacle slows or stops the road, and restored when the
        /// character recovers.
        /// </summary>
        private float _currentSpeed = 0f;
        /// <summary>
        /// -1 means the left lane and 1 the right. It starts at -1 because Start places the lanes
        /// so that the character begins in the left lane, and a left tap is then ignored.
        /// </summary>
        private float _currentDirection = -1f;

        /// <summary>
        /// Per-frame distance of a lane change; at 60 frames per second with MovingSpeed 6 it is
        /// 0.1 units.
        /// </summary>
        private float _currentStep => Time.deltaTime * MovingSpeed;
        private float _leftPosition;
        private float _rightPosition;

        private bool _isMoving = false;
        private bool _isLocked = false;
        private bool _isHitOil = false;
        private bool _isHitRock = false;
        /// <summary>
        /// MoveTowards returns the target itself once it is within one step, so this becomes true
        /// on the frame of arrival.
        /// </summary>
        private bool _isCompleted => transform.position == _targetPosition;

        private Animator _animator;
        private Vector3 _targetPosition;
        private Vector3 _previousPosition;
        /// <summary>
        /// Chosen once in Start; it writes only x (horizontal) or z (vertical) of _targetPosition,
        /// measured from _previousPosition.
        /// </summary>
        private Action<float> _setDestination;

        [SerializeField] private MouseInput _mouseInput = default;

        public GameObject mStarExploseVFXPref;
        public GameObject mRockVFX;

        public TextMeshProUGUI mStarCountTxt;
        /// <summary>
        /// Star counter kept as a float; GetTotalStar truncates it for the ranking popup.
        /// </summary>
        private float mStarCount = 0;

        public GameObject mDirtSmockVFX;
        public GameObject mTutorialCtrl;

        /// <summary>
        /// True while on a dirty segment; it keeps the particles from being restarted and adds a
        /// sound to lane changes there.
        /// </summary>
        private bool mIsPlayingDirtSmock = false;
        /// <summary>
        /// Makes only the first rock hit schedule the tutorial hand.
        /// </summary>
        private bool mHadColisedRock = false;
        #endregion

        #region Cycle Methods
        private void Start()
        {
            // MouseInput reports -1 or 1 per tap, which becomes the requested lane.
            _mouseInput.SendDirection += SetDestination;

            // With target and previous position equal to the start position, _isCompleted holds
            // and nothing moves until input arrives.
            _targetPosition = transform.position;
            _previousPosition = transform.position;

            // The cast gives the conditional operator a delegate type, since two method groups
            // alone have none.
            _setDestination = MoveDirection == MoveDirections.HORIZONTAL
                ? (Action<float>)MoveHorizontal
                : MoveVertical;

            // Falls back to finding the manager by its tag when none was assigned in the
            // inspector; the subscriptions below need it.
            if (GameManager == null)
                GameManager = GameObject.FindWithTag("Game Manager").GetComponent<GameManager>();

            GameManager.TurningLane += OnTurningLane;
            GameManager.GoHome += OnHomeReached;
            GameManager.ChangeGameState += OnChangeGameState;

            _animator = gameObject.GetComponent<Animator>();

            // The start position becomes the left lane; with x = 0 the lanes are 0 and 7.5.
            SetPosition(transform.position.x, transform.position.x + MovingDistance);
        }

        public int GetTotalStar()
        {
            return (int) mStarCount;
        }

        private void SetPosition(float leftLane, float rightLane)
        {
            _leftPosition = leftLane;
            _rightPosition = rightLane;
        }

        private void Update()
        {
            // A fork turn is only processed while no lane change is in progress.
            if (!_isMoving)
            {
                if (IsTurning)
                {
                    SetTurningAnimation(_currentDirection);
                    float distance = _currentDirection * NewLaneDistance;
                    // The target is recomputed from _previousPosition every frame, so it stays
                    // fixed for the whole turn.
                    _setDestination(distance);

                    // At the default 2 units per second, a 32.42-unit turn takes about 16 seconds.
                    float maxDistanceDelta = TurningSpeed * Time.deltaTime;
                    Vector3 position = transform.position;
                    transform.position = Vector3.MoveTowards(position, _targetPosition, maxDistanceDelta);

                    if (_isCompleted)
                    {
                        float left = 0f;
                        float right = 0f;

                            // After a right turn the character sits in the right lane, so the left
                            // lane is MovingDistance to its left; at x = 40 the lanes become 32.5
                            // and 40.
                            if (_currentDirection == 1f)
                            {
                                left = transform.position.x - MovingDistance;
                                right = transform.position.x;
                            }
                            else
                            {
                                left = transform.position.x;
                                right = transform.position.x + MovingDistance;
                            }
                            SetPosition(left, right);

                        _isMoving = false;
                        // Releases the lock set by OnTurningLane, so taps work again after the
                        // fork.
                        _isLocked = false;
                        IsTurning = false;

                        // Later turns offset from the spot where this one ended.
                        _previousPosition = transform.position;
                        MoveForward();
                    }
                }
            }
            else
            {
                    // Only x is steered toward the chosen lane; the target's y and z stay as they
                    // are.
                    _targetPosition.x = _currentDirection == 1f ? _rightPosition : _leftPosition;
                    transform.position = Vector3.MoveTowards(transform.position, _targetPosition, _currentStep);

                // Arrival ends the lane change, and SetDestination accepts input again.
                if (_isCompleted)
                {
                    _isMoving = false;
                    _previousPosition = transform.position;
                    MoveForward();
                }
            }

            if (_isHitOil)
            {
                _animateCountdown += Time.deltaTime;
                // With the default 0.85 s the road stays slowed that long before the saved speed
                // returns.
                if (_animateCountdown >= AnimateDuration)
                {
                    _isHitOil = false;
                    _isLocked = false;
                    _animateCountdown = 0;
                    // _currentSpeed holds the road speed saved when the obstacle was hit.
                    GameManager.RoadManagement.SetSpeed(_currentSpeed);
                }
            }

            // A rock stops the road until a mouse click. The click restores the saved speed, hides
            // the tutorial hand and cancels it if it has not yet appeared.
            if (_isHitRock && Input.GetMouseButtonDown(0))
            {
                _isHitRock = false;
                _isLocked = false;
                _animateCountdown = 0;
                GameManager.RoadManagement.SetSpeed(_currentSpeed);
                mTutorialCtrl.GetComponent<TutorialController>().ShowTutorialHand(false);
                CancelInvoke("ShowHandTutorial");
            }
        }
        #endregion

        #region DELEGATE
        /// <summary>
        /// Every state other than PLAYING, INTRO included, fires the Finish trigger.
        /// </summary>
        private void OnChangeGameState(GameManager.GameStates state)
        {
            if (state == GameManager.GameStates.PLAYING)
            {
                _animator.SetTrigger("Start");
            }
            else
            {
                _animator.SetTrigger("Finish");
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Also driven by OnTurningLane. A request is dropped when it asks for the current lane, a
        /// change is already under way, or input is locked.
        /// </summary>
        private void SetDestination(float direction)
        {
            if (_currentDirection == direction || _isMoving || _isLocked)
                return;

            _isMoving = true;
            _currentDirection = direction;
            SetTurningAnimation(direction);
            if (mIsPlayingDirtSmock)
            {
                AudioClip clip = GameManager.SoundManager.mDirtDrip;
                GameManager.SoundManager.PlaySound(clip);
            }
        }

        private void SetTurningAnimation(float direction)
        {
                // -1 turns left; any other value turns right.
                if (direction == -1f)
                {
                    _animator.SetBool("Turn Left", true);
                }
                else
                {
                    _animator.SetBool("Turn Right", true);
                }
        }

        /// <summary>
        /// Clears both turn flags, so the animator goes back to driving straight.
        /// </summary>
        private void MoveForward()
        {
            _animator.SetBool("Turn Right", false);
            _animator.SetBool("Turn Left", false);
        }

        private void MoveHorizontal(float distance)
        {
            // Measured from _previousPosition, so repeated calls during one turn give the same
            // target.
            _targetPosition.x = _previousPosition.x + distance;
        }

        private void MoveVertical(float distance)
        {
            _targetPosition.z = _previousPosition.z + distance;
        }

        /// <summary>
        /// Redirects a lane change already in progress when the answer's direction differs from it,
        /// so the character heads to the answered side.
        /// </summary>
        private void ForceTurningLane(int inputDirection)
        {
            if (_isMoving)
            {
                if (inputDirection != _currentDirection)
                {
                    MoveForward();
                    SetTurningAnimation(inputDirection);
                    _currentDirection = inputDirection;
                }
            }
        }

        /// <summary>
        /// SetDestination must come before the lock, or it would return at once. The lock keeps
        /// taps out until the fork turn finishes. ForceTurningLane covers the case where a lane
        /// change was already running and SetDestination ignored the request.
        /// </summary>
        private void OnTurningLane(bool answer, int direction)
        {
            SetDestination(direction);
            _isLocked = true;
            ForceTurningLane(direction);
        }

        private void OnHomeReached()
        {
            // Invoke finds the method by its name string, so renaming ActiveLockInput stops this
            // without a compile error.
            Invoke("ActiveLockInput", 4.8f);
        }

        private void ActiveLockInput()
        {
            _isLocked = true;
        }

        private void ShowHandTutorial()
        {
            mTutorialCtrl.GetComponent<TutorialController>().ShowTutorialHand(true);
        }
        #endregion

        #region Trigger Methods
        public void OnTriggerEnter(Collider other)
        {
            Debug.Log("Trigger object----- " + other.gameObject.name);

            // Each tag and name check below runs on its own, so one collider can hit several of
            // these blocks.
            if (other.gameObject.CompareTag("extra_racing_star"))
            {
                GameManager.PickingStar();
                GameObject explose = Instantiate(mStarExploseVFXPref, gameObject.transform.position, mStarExploseVFXPref.transform.rotation);
                float duration = explose.GetComponent<ParticleSystem>().main.duration;
                // The effect object is removed once its particle system's duration has passed.
                Destroy(explose, duration);

                mStarCount++;
                // Only whole increments happen, so the text shows whole numbers.
                mStarCountTxt.text = "" + mStarCount;

                // Deactivating the star keeps it from being counted again.
                other.gameObject.SetActive(false);
            }

            var obj = other.transform.name;

            if (other.gameObject.CompareTag("extra_obstacle"))
            {
                // The speed is saved only when not already recovering, so hitting a rock while
                // slowed by oil keeps the earlier full speed.
                if (!_isHitOil && !_isHitRock)
                    _currentSpeed = GameManager.RoadManagement.MovingSpeed;

                // Obstacles are told apart by substrings of their object names.
                if (other.gameObject.name.Contains("Oil"))
                {
                    _animator.SetTrigger("Collided");
                    _isLocked = true;
                    Debug.Log("------ onEnter: Oil");

                    other.gameObject.SetActive(false);
                    GameManager.RoadManagement.SetSpeed(GameManager.RoadManagement.SlowedSpeed);
                    AudioClip clip = GameManager.SoundManager.mOilColision;
                    GameManager.SoundManager.PlaySound(clip);

                    _isHitOil = true;

                }
                else if (other.gameObject.name.Contains("RockInRoad"))
                {
                    Debug.Log("------ onEnter: RockInRoad");
                    _animator.SetTrigger("Collided");
                    GameObject vfxCrash = Instantiate(mRockVFX, gameObject.transform.position, mStarExploseVFXPref.transform.rotation);
                    float duration = vfxCrash.GetComponent<ParticleSystem>().main.duration;
                    Destroy(vfxCrash, duration);
                    other.gameObject.SetActive(false);
                    // Speed 0 halts the road; Update restores it on the next click.
                    GameManager.RoadManagement.SetSpeed(0);
                    AudioClip clip = GameManager.SoundManager.mRockColision;
                    GameManager.SoundManager.PlaySound(clip);

                    _isHitRock = true;

                    if(!mHadColisedRock)
                    {
                        // The hand appears 2 s after the first rock unless a click cancels it
                        // first.
                        Invoke("ShowHandTutorial", 2f);
                        mHadColisedRock = true;
                    }
                }
                _isLocked = true;
            }

            // Entering a dirty segment starts each child particle system once and takes this
            // segment's lane x positions.
            if (obj.Contains("Dirty"))
            {
                if (!mIsPlayingDirtSmock)
                {
                    _animator.SetBool("OnDirtyRoad", true);
                    mIsPlayingDirtSmock = true;

                    int childCount = mDirtSmockVFX.transform.childCount;
                    for (int i = 0; i < childCount; i++)
                    {
                        mDirtSmockVFX.transform.GetChild(i).gameObject.GetComponent<ParticleSystem>().Play();
                    }

                    // These lane positions replace the ones set in Start or after a turn.
                    Transform LeftLane = other.GetComponent<RoadMovement>().LeftLane;
                    Transform RightLane = other.GetComponent<RoadMovement>().RightLane;
                    SetPosition(LeftLane.position.x, RightLane.position.x);
                    // Saved so that an obstacle met on this segment restores the current speed.
                    _currentSpeed = GameManager.RoadManagement.MovingSpeed;
                }
            }
            else if (obj.Contains("Fork") || obj.Contains("Straight"))
            {
                // Leaving dirt for a Fork or Straight segment stops the smoke particles.
                if (mIsPlayingDirtSmock)
                {
                    mIsPlayingDirtSmock = false;
                    int childCount = mDirtSmockVFX.transform.childCount;
                    for (int i = 0; i < childCount; i++)
                    {
                        mDirtSmockVFX.transform.GetChild(i).gameObject.GetComponent<ParticleSystem>().Stop();
                    }
                }

                if (obj.Contains("Fork"))
                {
                    // Starts the fork turn that Update carries out, and slows the road to its
                    // turning speed.
                    IsTurning = true;
                    GameManager.TranslateCamera();
                    GameManager.RoadManagement.SetSpeed(GameManager.RoadManagement.TurningSpeed);
                }
                else if (obj.Contains("Straight"))
                {
                    // A straight segment brings back forward speed, clears the dirt animation and
                    // takes its own lane positions.
                    GameManager.RoadManagement.SetSpeed(GameManager.RoadManagement.ForwardSpeed);
                    _animator.SetBool("OnDirtyRoad", false);
                    Transform LeftLane = other.GetComponent<RoadMovement>().LeftLane;
                    Transform RightLane = other.GetComponent<RoadMovement>().RightLane;
                    SetPosition(LeftLane.position.x, RightLane.position.x);
                }
            }

        }
        #endregion
    }
}
