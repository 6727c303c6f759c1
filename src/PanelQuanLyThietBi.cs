/*
 * Lists the user's devices. Start requests them with the stored user id and token, and
 * CallbackListDevice adds one DevicePrefab under ParentDevice for each returned entry, setting its
 * model text and id. The entry whose id equals the profile's deviceId gets a distinct label and
 * has its delete button hidden; every other entry gets the other label.
 */
using UnityEngine;
using TMPro;
using Newtonsoft.Json;
using UnityEngine.Networking;

public class PanelQuanLyThietBi : MonoBehaviour
{
    public GameObject DevicePrefab;
    public GameObject ParentDevice;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(APIRequest.instance.ApiGetListDevice(DataManager.Instance.jalnenixKeyProfile.userId, DataManager.Instance.jalnenixKeyProfile.token, CallbackListDevice));
    }

    void CallbackListDevice(bool callback)
    {
        // A false callback or a null device list leaves the panel empty and shows no message.
        if (callback)
        {
            if(APIRequest.instance.dataListDevice.devices != null)
            {
                for(int i = 0; i< APIRequest.instance.dataListDevice.devices.Count; i++)
                {
                    GameObject device = Instantiate(DevicePrefab, ParentDevice.transform);
                    device.GetComponent<Device>().nameDevice.text = APIRequest.instance.dataListDevice.devices[i].device_model;
                    device.GetComponent<Device>().deviceID = APIRequest.instance.dataListDevice.devices[i].device_id;
                    // Hiding the delete button on the matching entry keeps the device in use from
                    // being offered for removal.
                    if (APIRequest.instance.dataListDevice.devices[i].device_id == DataManager.Instance.jalnenixKeyProfile.deviceId)
                    {
                        device.GetComponent<Device>().deviceCurrent.text = "Thiết bị hiện tại";
                        device.GetComponent<Device>().ButtonDelete.SetActive(false);
                    }
                    else
                    {
                        device.GetComponent<Device>().deviceCurrent.text = "Thiết bị đã đăng nhập";
                    }
                    
                }
            }
        }
    }

    public void OnClickDestroyPanel()
    {
        Destroy(this.gameObject);
    }
}
