using Cysharp.Threading.Tasks;
using UnityEngine;

namespace candyShop
{
    /// <summary>
    /// Spawns balls from the pool at this transform and colors them.
    /// </summary>
    public class BallsController : MonoBehaviour
    {
        [SerializeField] private GameObject ballPrefab;

        private Transform storageTransform;

        private float lastSpawnTime;

        private void Awake()
        {
            storageTransform = this.transform.Find("Balls/Storage");
        }

        // Start is called before the first frame update
        async void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SpawnBall(string color)
        {
            // This compares against the time since the last ball was spawned.
            if (Time.time - lastSpawnTime > CandyShop.Instance.ballSpawnDelay && ObjectPooling.Instance != null)
            {
                lastSpawnTime = Time.time;
                GameObject ball = ObjectPooling.Instance.getObjectFromPool(ballPrefab, transform);
                ball.transform.position = transform.position;

                ball.GetComponent<Ball>().SetColor(color);

                // Starts the ball's timer with 10 and false. What these arguments do is decided
                // inside Ball.
                StartCoroutine(ball.GetComponent<Ball>().ActiveTimer(10, false));
            }
        }
    }
}
