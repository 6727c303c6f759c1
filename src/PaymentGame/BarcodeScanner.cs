/*
 * Lets the player drag a scanner across a UI canvas. While the left button is held, a raycast
 * through this object's GraphicRaycaster that hits an element named "barcodeScanner" turns on
 * scanRaycast and moves this object to the pointer. On release it turns scanRaycast off and
 * returns to the position recorded in Awake, and isSelected tracks that held state for other
 * scripts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PaymentGame
{
    public class BarcodeScanner : MonoBehaviour
    {
        [SerializeField]
        private GameObject scanRaycast;

        private GraphicRaycaster m_Raycaster;
        private PointerEventData m_PointerEventData;
        private EventSystem m_EventSystem;

        private Vector3 originalPosition;
        private Animator animator;

        public bool isSelected { get; private set; }
        private void Awake()
        {
            animator = GetComponent<Animator>();
            // The raycaster and event system are read from this same GameObject, so Update needs
            // both components to sit on it.
            m_Raycaster = GetComponent<GraphicRaycaster>();
            m_EventSystem = GetComponent<EventSystem>();
            originalPosition = transform.position;
            isSelected = false;
        }

        private void Start()
        {
        }
        // Update is called once per frame
        void Update()
        {
            // Storing the result in a Vector2 drops z, so the drag target used below always has z
            // = 0.
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (Input.GetMouseButton(0))
            {
                m_PointerEventData = new PointerEventData(m_EventSystem);
                m_PointerEventData.position = Input.mousePosition;

                List<RaycastResult> results = new List<RaycastResult>();
                m_Raycaster.Raycast(m_PointerEventData, results);

                foreach (RaycastResult result in results)
                {
                    if (result.gameObject.name == "barcodeScanner")
                    {
                        // The check makes activation happen once per drag, on the first frame the
                        // scanner is hit while scanRaycast is still off.
                        if (!scanRaycast.activeSelf)
                        {
                            isSelected = true;
                            scanRaycast.SetActive(true);
                        }

                        // Lerp with t = 1 returns the end point exactly, so the scanner snaps to
                        // the pointer instead of easing toward it.
                        transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, 0.0f), mousePos, 1.0f);
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0) && scanRaycast.activeSelf)
            {
                isSelected = false;
                scanRaycast.SetActive(false);
                transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, 0.0f), originalPosition, 1.0f);
            }
        }

        public int Hint()
        {
            if (gameObject != null)
            {
                animator.SetTrigger("hint");
                // The result is the number of clips on layer 0 at the moment of the call plus 2;
                // one playing clip gives 3.
                return animator.GetCurrentAnimatorClipInfo(0).Length + 2;
            }

            return 0;
        }
    }
}
