using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;

namespace buyToy
{
    /// <summary>
    /// Start and LoadListToyBuy have no effect, since LoadListToyBuy has an empty body.
    /// </summary>
    public class CheckNote : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            LoadListToyBuy();
        }
        
        // Update is called once per frame
        void Update()
        {
        }

        void LoadListToyBuy()
        {
        }
    }
}
