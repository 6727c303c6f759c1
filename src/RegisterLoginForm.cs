/*
 * Holds scene references to the profile, level, login, onboarding and package forms, with no
 * logic.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RegisterLoginForm : MonoBehaviour
{
    public ProfileForm profile;
    public ShowLevelForm recommend;
    public LoginForm login;
	public OnBoardingForm onBoarding;
    public OnBoardingNew onBoardingNew;
    public SelectPackageForm package; 

}
