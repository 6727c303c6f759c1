/*
 * Component whose Start and ClickRestorePurchaseButton methods have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class RestorePurchases : MonoBehaviour {
    private void Start() {
    }

    public void ClickRestorePurchaseButton() {
    }
}
