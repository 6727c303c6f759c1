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
            // This compares against the total game time, not the time since the last ball. After
            // the first 0.1 s, every call spawns a ball.
            if (Time.time > CandyShop.Instance.ballSpawnDelay && ObjectPooling.Instance != null)
            {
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
