using System.Collections.Generic;
using UnityEngine;

namespace buyToy
{
    /// <summary>
    /// Holds bought toys as children of the cart.
    /// </summary>
    public class ToyCart : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        private List<GameObject> listToyBought = new List<GameObject>();
        public void AddBoughtItem(GameObject toy)
        {
            // Strips physics so a bought toy stays put in the cart instead of falling or
            // colliding.
            Destroy(toy.GetComponent<Rigidbody2D>());
            Destroy(toy.GetComponent<Collider2D>());
            listToyBought.Add(toy);
            toy.transform.SetParent(transform);
            // Draws the toy one sorting step below the cart's own canvas.
            toy.GetComponentInChildren<Canvas>().sortingOrder = GetComponentInChildren<Canvas>().sortingOrder - 1;
        }
    }
}
