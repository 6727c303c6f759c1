/*
 * Bundles the login, activation-code, confirm-details and forgot-password panels together.
 */
using UnityEngine;

public class PCForm : MonoBehaviour
{
    public PCLoginForm login;
    public PCActiveCodeForm activeCode;
    public PCConfirmUserInfo confirmInfo;
    public GameObject forgotPass;
}
