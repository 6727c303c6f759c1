/*
 * Popup that must sit under a PanelPartCtrl. On start it clears that parent's auto-show flag and
 * pauses background music; OnDestroy stops effects and resumes the music.
 */
using UnityEngine;

public class PanelPopUpCanhBaoHocTap : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponentInParent<PanelPartCtrl>().SetValueAutoShowWarningKQHT(false);
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
    }
	
    public void OnClickRoiDi()
    {
        HomeManager.instance.OnClickBackPart(false);
    }

    public void DestroyObject()
    {
        // Clears the HomeManager flag that PanelPartCtrl's delayed check reads, then removes the
        // popup.
        HomeManager.instance.ChangeValueShowWarningKQHT(false);
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
    }
}
