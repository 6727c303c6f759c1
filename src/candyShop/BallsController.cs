/*
 * Spawns pooled candy balls of a named colour near this object, at most once per spawn delay,
 * which Start takes from CandyShop.
 */
using UnityEngine;

namespace candyShop
{
    public class BallsController : MonoBehaviour
    {
        [SerializeField]
        private GameObject ballPrefab;

        private float spawnTime;
        private float spawnDelay = 0.3f;
        private float spawnPosDistance = 0.3f;
        private void Start()
        {
            SetSpawnDelay(CandyShop.Instance.ballSpawnDelay);
        }

        private void Update()
        {

        }
        public void SetSpawnDelay(float delay)
        {
            spawnDelay = delay;
        }

        public void SpawnBall(string color)
        {
            // spawnTime starts at 0, so the first ball needs Time.time past the delay; with a
            // delay of 0.3, a call at 0.2 s is ignored.
            if (Time.time > spawnTime + spawnDelay && ObjectPooling.Instance != null)
            {
                var newBall = ObjectPooling.Instance.getObjectFromPool(ballPrefab, transform);
                // Spreads balls randomly up to spawnPosDistance units to either side of the
                // spawner on x; y and z stay at the spawner's.
                newBall.transform.position = new Vector3(transform.position.x + Random.Range(-spawnPosDistance, spawnPosDistance), transform.position.y, transform.position.z);
                newBall.GetComponent<Ball>().SetColor(CandyShop.Instance.GetItemSpriteByName(color));
                newBall.name = color;
                // Stamped only on a successful spawn, so rejected calls do not push the next spawn
                // back.
                spawnTime = Time.time;
            }
        }
    }
}
