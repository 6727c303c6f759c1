/*
 * Drives one device row: it asks for confirmation before removing the device from the signed-in
 * account, sends the delete request, and reacts to the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class Device : MonoBehaviour
{
    public Text nameDevice;
    public Text deviceCurrent;
    public string deviceID;
    public GameObject PopupXoaThietBi;
    public GameObject ButtonDelete;
    public void OnClickDeleteDevice()
    {
        // Yes/no dialog: the first action does nothing and only the second starts the request, so
        // cancelling leaves the row untouched.
        PopupManager.PopUpDialog
         (
             "Xóa thiết bị",
             "Bạn có chắc chắn muốn xoá thiết bị này khỏi tài khoản?",
             "",
             "Không",
             "Có",
             PopupManager.DialogType.YesNoDialog,
             null,
             (() =>
             {

             }),
             (() =>
             {
                 WaitingCycle.WaitingForResponse();
                 // The request carries the stored profile's userId and token together with this
                 // row's deviceID, and CallbackDeleteDevice receives the outcome.
                 StartCoroutine(APIRequest.instance.ApiDeleteDevice(DataManager.Instance.jalnenixKeyProfile.userId, DataManager.Instance.jalnenixKeyProfile.token, deviceID, CallbackDeleteDevice));
             }),
             null
         );
    }

    /// <summary>
    /// The waiting cycle is always hidden; on success this row is destroyed, on failure the
    /// message is shown.
    /// </summary>
    private void CallbackDeleteDevice(bool callback, string message)
    {
        if (callback)
        {

            WaitingCycle.HideCycle();
            Destroy(this.gameObject);
        }
        else
        {
            WaitingCycle.HideCycle();
            PopupManager.PopUpDialog("Xóa thiết bị", message, "Đóng", "", "", PopupManager.DialogType.OkDialog, null, (() => { }));
        }
    }
}
