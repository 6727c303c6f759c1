/*
 * A multi-step form runs in three stages: the user picks a type, a parent enters a birth year
 * digit by digit into a row of Text slots, then confirms it. NavigateStep switches the three step
 * panels and plays the clip for each panel it shows. numInput counts filled slots and is shared by
 * ChooseNumber and DeleteNumber, while ageInput keeps the joined digits for ConfirmAge. Years from
 * 1950 to 2000 are uploaded, and the result arrives in UploadSucessCallBack. Any other year skips
 * the upload. Both routes end in the same place: a success popup, or form 3 opening and this
 * object being destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MHBLForm2Controller : MonoBehaviour
{
    [SerializeField] private GameObject TypeUser;
    [SerializeField] private GameObject ParentAge;
    [SerializeField] private GameObject AgeConfirm;
    [SerializeField] private GameObject PopupSuccess;
    /// <summary>
    /// Turned on for the half-second delay between the last digit and the confirmation step, then
    /// turned off in the delayed callback.
    /// </summary>
    [SerializeField] private GameObject BlockInput;
    /// <summary>
    /// One Text per digit, so Count sets how many digits the year has.
    /// </summary>
    [SerializeField] private List<Text> textAges;
    [SerializeField] private Text textAgeConfirm;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip typeUserClip;
    [SerializeField] private AudioClip yearParentClip;
    [SerializeField] private AudioClip confirmYearClip;

    /// <summary>
    /// Filled only once every slot holds a digit, and parsed as an int by ConfirmAge.
    /// </summary>
    private string ageInput;
    /// <summary>
    /// Number of filled slots, kept between 0 and textAges.Count; the next digit goes into index
    /// numInput.
    /// </summary>
    private int numInput;

    private Coroutine corotineConfirmYear;

    /// <summary>
    /// Every enable hides the popup and starts again at the type-user step.
    /// </summary>
    private void OnEnable()
    {
        PopupSuccess.SetActive(false);
        NavigateStep(true, false, false, false);
        UsingFirebaseAnalytic.instance.TrackingFormV2Step1ShowUp();
    }

    /// <summary>
    /// Each flag shows or hides one panel. PlaySE replaces the clip, so when several panels open
    /// the last one's sound wins: (false, true, true, false) plays only confirmYearClip.
    /// </summary>
    private void NavigateStep(bool isOpenTypeUser, bool isOpenParentAge, bool isOpenAgeConfirm, bool isOpenV2)
    {
        TypeUser.SetActive(isOpenTypeUser);
        if (isOpenTypeUser)
        {
            PlaySE(typeUserClip);
        }
        ParentAge.SetActive(isOpenParentAge);
        // Digits are cleared only when isOpenV2 is true. ChangeAge passes false, so coming back
        // from confirmation keeps the entered digits and numInput at full; DeleteNumber removes
        // them one at a time.
        if (isOpenParentAge && isOpenV2)
        {
            UsingFirebaseAnalytic.instance.TrackingFormV2Step2ShowUp();
            numInput = 0;
            for (int i = 0; i < textAges.Count; i++)
            {
                textAges[i].text = string.Empty;
            }
            PlaySE(yearParentClip);
        }
        AgeConfirm.SetActive(isOpenAgeConfirm);
        if (isOpenAgeConfirm)
        {
            PlaySE(confirmYearClip);
        }
    }

    /// <summary>
    /// Does nothing if either the source or the clip is unassigned.
    /// </summary>
    private void PlaySE(AudioClip clipPlay)
    {
        if (audioSource != null && clipPlay != null)
        {
            audioSource.clip = clipPlay;
            audioSource.Play();
        }
    }

    public void ChooseParent()
    {
        NavigateStep(false, true, false, true);
        UsingFirebaseAnalytic.instance.TrackingFormV2Step1ClickPH();
    }

    public void ChooseStudent()
    {
        NavigateStep(true, false, false, false);
        UsingFirebaseAnalytic.instance.TrackingFormV2Step1ClickTE();
        Destroy(this.gameObject);
    }

    public void CloseForm()
    {
        UsingFirebaseAnalytic.instance.TrackingFormV2Step1Close();
        NavigateStep(true, false, false, false);
        Destroy(this.gameObject);
    }

    public void CloseFormV2()
    {
        NavigateStep(true, false, false, false);
        Destroy(this.gameObject);
    }

    public void CloseFormV2HasLogEvent()
    {
        NavigateStep(true, false, false, false);
		UsingFirebaseAnalytic.instance.TrackingFormV2Step2Close();
        Destroy(this.gameObject);
    }

    public void BackToTypeUser()
    {
        UsingFirebaseAnalytic.instance.TrackingFormV2Step2Close();
        NavigateStep(true, false, false, false);
    }

    /// <summary>
    /// Steps back one digit, never below zero, and clears every slot at or past the new count. With
    /// three slots filled, numInput becomes 2 and only index 2 and later are emptied.
    /// </summary>
    public void DeleteNumber()
    {
        numInput--;
        numInput = numInput < 0 ? 0 : numInput;
        for (int i = 0; i < textAges.Count; i++)
        {
            if (i > numInput - 1)
            {
                textAges[i].text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Taps are ignored once all slots are full. With four slots, the fourth digit fills index 3,
    /// the text is joined (for example 1,9,8,5 gives "1985"), and after the delay the prompt
    /// appears with both age panels showing.
    /// </summary>
    public void ChooseNumber(int number)
    {
        if (numInput < textAges.Count)
        {
            numInput++;
            textAges[numInput - 1].text = number.ToString();
            if (numInput == textAges.Count)
            {
                string ageComplete = string.Empty;
                for (int i = 0; i < textAges.Count; i++)
                {
                    ageComplete += textAges[i].text;
                }
                ageInput = ageComplete;
                BlockInput.SetActive(true);
                TaskUtil.Delay(this, () =>
                {
                    ShowAgeConfirm(ageComplete);
                    NavigateStep(false, true, true, false);
                    BlockInput.SetActive(false);
                }, 0.5f);
            }
        }
    }

    private void ShowAgeConfirm(string age)
    {
        textAgeConfirm.text = "Bạn sinh năm " + age + " phải không ?";
    }

    /// <summary>
    /// The range check includes both ends, 1950 and 2000. The upload reads the saved name, phone,
    /// address, user id (-1 if missing) and token, then returns early; the next steps wait for the
    /// callback.
    /// </summary>
    public void ConfirmAge()
    {
        Debug.Log("Confirm Age");
        int year = int.Parse(ageInput);
        if (year >= 1950 && year <= 2000)
        {
            UsingFirebaseAnalytic.instance.TrackingFormV2Step2Verify();
            WaitingCycle.WaitingForResponse(null);
            string name_hours = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
            string phone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
            string adress = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
            int user = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

            Debug.Log("user: " + user);
            Debug.Log("token: " + (string.IsNullOrEmpty(token) ? "none" : "***"));
            
            StartCoroutine(APIRequest.instance.ApiBuyPackageV2(name_hours, phone, adress, "1", year.ToString(),
                "", "1", user.ToString(), token, "", "", "", "", UploadSucessCallBack
            ));
            return;
        }
        // Out-of-range years skip the server call but take the same closing path as a successful
        // upload.
        UsingFirebaseAnalytic.instance.TrackingFormV2Step2NonVerify();
        NavigateStep(false, false, false, false);
        WaitingCycle.HideCycle();
        // The remote flag decides the ending: false shows the popup on this object, true opens
        // form 3 and destroys this one.
        if (!DataManager.Instance.isRemoteRegisterMHBLForm3())
        {
            Debug.LogError("MHBL Form 3 remote false");
            PopupSuccess.SetActive(true);
        }
        else
        {
            Debug.LogError("MHBL Form 3 remote true");
            PanelAccountDetail.instance.OpenMHBLForm3();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Acts only on success, so a failed upload leaves the panels and waiting indicator as
    /// ConfirmAge set them.
    /// </summary>
    private void UploadSucessCallBack(bool isSuccess)
    {
        if (isSuccess)
        {
            Debug.Log("upload year success");
            NavigateStep(false, false, false, false);
            WaitingCycle.HideCycle();
            if (!DataManager.Instance.isRemoteRegisterMHBLForm3())
            {
                Debug.LogError("MHBL Form 3 remote false");
                PopupSuccess.SetActive(true);
            }
            else
            {
                Debug.LogError("MHBL Form 3 remote true");
                PanelAccountDetail.instance.OpenMHBLForm3();
                Destroy(gameObject);
            }
        }
    }

    public void ChangeAge()
    {
        Debug.Log("Change Age");
        NavigateStep(false, true, false, false);
    }
}
