using System.Collections.Generic;
using UnityEngine;

namespace RacingGame
{
    /// <summary>
    /// Moves the road toward the car at MovingSpeed and lays a new segment at SpawnPoint every
    /// SegmentLength units. Each segment laid adds one to SpawnCount, which GameManager uses to pace
    /// the questions. After an answer the next segment is a fork toward the chosen side
    /// (SpawnDirection 1 is the right branch); after GoHome it is the home segment, and the game
    /// completes once the car has covered it.
    /// </summary>
    public class RoadManagement : MonoBehaviour
    {
        #region Public Properties
        [Header("Speeds")]
        public float MovingSpeed = 0f;
        public float ForwardSpeed = 10f;
        public float TurningSpeed = 5f;
        public float SlowedSpeed = 4f;

        /// <summary>
        /// One prefab per RoadTypes value, in the enum's order.
        /// </summary>
        [Header("Spawning")]
        public GameObject[] RoadPrefabs;
        public float SegmentLength = 30f;
        public int SpawnCount = 0;
        public GameManager GameManager;

        public static Transform SpawnPoint;
        public static int SpawnDirection = 1;
        #endregion

        #region Private Properties
        private readonly List<Transform> _segments = new List<Transform>();
        private RoadTypes _nextRoad = RoadTypes.STRAIGHT;
        private float _distance = 0f;
        private bool _isHomeLaid = false;
        private bool _isCompleted = false;
        #endregion

        #region Cycle Methods
        private void Start()
        {
            if (SpawnPoint == null)
                SpawnPoint = transform;

            if (GameManager == null)
                GameManager = GameObject.FindWithTag("Game Manager").GetComponent<GameManager>();

            GameManager.TurningLane += OnTurningLane;
            GameManager.GoHome += OnGoHome;
            GameManager.ChangeGameState += OnChangeGameState;

            for (int i = 0; i < transform.childCount; i++)
            {
                _segments.Add(transform.GetChild(i));
            }
        }

        private void Update()
        {
            if (_isCompleted || MovingSpeed <= 0f)
                return;

            // The road moves, not the car: every segment slides back along z.
            float step = MovingSpeed * Time.deltaTime;
            foreach (Transform segment in _segments)
            {
                if (segment != null)
                    segment.position -= new Vector3(0f, 0f, step);
            }

            _distance += step;
            if (_distance < SegmentLength)
                return;

            _distance -= SegmentLength;
            // The home segment ends the road: one more length after it is laid, the car is home.
            if (_isHomeLaid)
            {
                _isCompleted = true;
                SetSpeed(0f);
                GameManager.Completing();
                return;
            }

            SpawnRoad(_nextRoad);
            _isHomeLaid = _nextRoad == RoadTypes.HOME;
            _nextRoad = RoadTypes.STRAIGHT;
        }
        #endregion

        #region Public Methods
        public void SetSpeed(float speed)
        {
            MovingSpeed = speed;
        }

        public static void SetSpawnPoint(Transform spawnPoint)
        {
            SpawnPoint = spawnPoint;
        }
        #endregion

        #region Private Methods
        private void SpawnRoad(RoadTypes type)
        {
            int index = (int)type;
            if (RoadPrefabs != null && index < RoadPrefabs.Length && RoadPrefabs[index] != null)
            {
                Vector3 position = SpawnPoint != null ? SpawnPoint.position : transform.position;
                GameObject road = Instantiate(RoadPrefabs[index], position, Quaternion.identity, transform);
                _segments.Add(road.transform);
            }

            SpawnCount++;
        }

        private void OnTurningLane(bool answer, int direction)
        {
            SpawnDirection = direction;
            _nextRoad = RoadTypes.FORK;
        }

        private void OnGoHome()
        {
            _nextRoad = RoadTypes.HOME;
        }

        private void OnChangeGameState(GameManager.GameStates state)
        {
            SetSpeed(state == GameManager.GameStates.PLAYING ? ForwardSpeed : 0f);
        }
        #endregion
    }
}
