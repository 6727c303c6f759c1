/*
 * Share card for study results. On enable it copies the avatar, the name and the weekly and total
 * scores from PanelKetQuaHocTap.instance. OnClickKhoeNgay logs a share event and requests a share
 * image for the stored user and profile ids. Callback then shares the returned image path through
 * NativeShare when the request succeeds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PanelShareKetQuaHocTap : MonoBehaviour
{
    public Image iconAvatar;
    public TMP_Text name;

    public TMP_Text textDiemTuanBaiHoc;
    public TMP_Text textDiemTuanTuVung;
    public TMP_Text textDiemTuanMauCau;

    public TMP_Text textDiemTongBaiHoc;
    public TMP_Text textDiemTongTuVung;
    public TMP_Text textDiemTongMauCau;

    private void OnEnable()
    {
        // Keeps this panel's own avatar sprite when the source image has none.
        if (PanelKetQuaHocTap.instance.imgAvarta.GetComponent<Image>().sprite != null)
        {
            iconAvatar.sprite = PanelKetQuaHocTap.instance.imgAvarta.GetComponent<Image>().sprite;
        }

        name.text = PanelKetQuaHocTap.instance.textName.text;
        textDiemTuanBaiHoc.text = PanelKetQuaHocTap.instance.textDiemTuanBaiHoc.text;
        textDiemTuanTuVung.text = PanelKetQuaHocTap.instance.textDiemTuanTuVung.text;
        textDiemTuanMauCau.text = PanelKetQuaHocTap.instance.textDiemTuanMauCau.text;
        textDiemTongBaiHoc.text = PanelKetQuaHocTap.instance.textDiemTongBaiHoc.text;
        textDiemTongTuVung.text = PanelKetQuaHocTap.instance.textDiemTongTuVung.text;
        textDiemTongMauCau.text = PanelKetQuaHocTap.instance.textDiemTongMauCau.text;
    }
    public void OnClickKhoeNgay()
    {
        // Parses the displayed completed-lesson and average texts; text that is not a number makes
        // int.Parse or double.Parse throw.
        UsingFirebaseAnalytic.instance.StatisticalShare(PanelKetQuaHocTap.instance.LevelHienTai.text, int.Parse(PanelKetQuaHocTap.instance.textBaiHocHoanThanh.text), double.Parse(PanelKetQuaHocTap.instance.textDiemTrungBinh.text));

        // Ids missing from PlayerPrefs are sent as "-1".
        StartCoroutine(APIRequest.instance.ApiGetImageShare(PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString(), PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString(), new Action<bool>(Callback)));

    }

    void Callback(bool callback)
	{
        if(callback == true)
		{
            // Shares APIRequest.instance.dataShareImage.image_path as text, and reads it only when
            // the request reports success.
            new NativeShare().SetText(APIRequest.instance.dataShareImage.image_path).Share();
        }
		else
		{
            Debug.Log("AAAAAA");
        }
    }
}
