/*
 * Holds the ProfileCardController reference for this form.
 */
using UnityEngine;

public class ShowProfileForm : MonoBehaviour
{
    public ProfileCardController card;
}
