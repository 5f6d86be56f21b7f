/*
 * Shows one Bluetooth device entry in a list and, when pressed, passes its name and the stored mac
 * value to BlueToothMgr and dispatches a Blesend event carrying both.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using RENRITIA.Framwork;

public class BleItemScrollIndexCallback : MonoBehaviour
{
    [SerializeField]
    private Text text;

    private string mac;

    private void ScrollCellIndex(int idx)
    {
        // The name and value lists are read at the same index, so they must stay aligned.
        text.text = BlueToothMgr.Instance.getbledevname()[idx];
        mac = BlueToothMgr.Instance.getbledevvalue()[idx];

    }

    public void OnBtnDown()
    {
        BlueToothMgr.Instance.setconnectinfo(text.text, mac);

        CustomEventObj evt = new CustomEventObj(CustomEventObj.Blesend);
        evt.arguments.Add("divname", text.text);
        evt.arguments.Add("divmac", mac);
        EventManager.instance.dispatchEvent(evt);
    }

}
