/*
 * A road piece for forks: after the base RoadMovement setup, it picks its right or left exit and
 * hands that spawn point to RoadManagement for the next piece.
 */
using UnityEngine;

namespace RacingGame
{
    public class ForkMovement : RoadMovement
    {
        [Header("Fork Road Properties")]
        public float TurningSpeed = 5f;
        [SerializeField] private Transform _leftSpawnPoint = default;
        [SerializeField] private Transform _rightSpawnPoint = default;

        private void Start()
        {
            base.Start();
            SetSpawnPoint();
        }

        public void SetSpawnPoint()
        {
            // A SpawnDirection of 1 picks the right exit; any other value picks the left.
            SpawnPosition = RoadManagement.SpawnDirection == 1 ? _rightSpawnPoint : _leftSpawnPoint;
            RoadManagement.SetSpawnPoint(SpawnPosition);
        }

        private void OnCollisionEnter(Collision other)
        {
        }
    }
}
