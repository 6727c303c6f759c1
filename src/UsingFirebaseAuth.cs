using UnityEngine;

/// <summary>
/// Singleton for the Firebase set-up and the push notification that opened the app. isAvailable
/// turns true once Firebase is ready, and UsingFirebaseAnalytic sends events only while it is
/// true. mTypeNotify says where the last push sends the user ("0" and "1" the unit list, or the
/// payment panel when flagged, "2" parent info, "3" opens mTypeLink, "4" learning outcomes);
/// HomeManager.ActionNotify acts on it and sets it back to "0".
/// </summary>
public class UsingFirebaseAuth : MonoBehaviour
{
    public static UsingFirebaseAuth instance;

    public bool isAvailable;
    public string mTypeNotify = "0";
    public string mTypeLink = "";

    /// <summary>
    /// Keeps the first instance alive across scene loads; a later copy destroys only this
    /// component.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            // The Firebase stand-in needs no dependency check, so it is ready at once.
            isAvailable = true;
        }
        else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// Firebase is ready: copies the Remote Config values that the is... checks read.
    /// </summary>
    private void Start()
    {
        DataManager.Instance.GetRemoteConfigJalnenix();
    }
}
