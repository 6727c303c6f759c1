using UnityEngine;

namespace GameMecung
{
    /// <summary>
    /// Reports a timeout to the manager whenever this object is enabled, so switching it on is the
    /// timeout signal.
    /// </summary>
    public class TimeoutTriger : MonoBehaviour
    {
        GameMeCungManager myManager;
        private void Awake()
        {
            myManager = GetComponentInParent<GameMeCungManager>();
        }
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        private void OnEnable()
        {
            myManager.Timeout();
        }
    }
}
