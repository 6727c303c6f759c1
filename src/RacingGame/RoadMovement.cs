using UnityEngine;

namespace RacingGame
{
    /// <summary>
    /// One road segment. Its lanes tell the car where the left and right lanes lie, and its spawn
    /// position is where the next segment is laid: each segment hands it to RoadManagement when it
    /// starts. ForkMovement replaces it with the branch that the answer chose.
    /// </summary>
    public class RoadMovement : MonoBehaviour
    {
        [Header("Road Properties")]
        public Transform LeftLane = default;
        public Transform RightLane = default;
        public Transform SpawnPosition = default;

        protected virtual void Start()
        {
            RoadManagement.SetSpawnPoint(SpawnPosition);
        }
    }
}
