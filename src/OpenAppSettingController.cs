/*
 * Exposes OpenSettingApp, a public method whose body does nothing.
 */
using UnityEngine;

public class OpenAppSettingController : MonoBehaviour
{
    public void OpenSettingApp()
    {
    }
}
