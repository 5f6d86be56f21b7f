/*
 * Receives string callbacks from the native Bluetooth side, stores scan results and connection
 * state in BlueToothMgr, and turns them into EventManager events.
 */
using UnityEngine;
using RENRITIA.Framwork;
using LitJson;

public class PlatformHandler : MonoBehaviour
{

    public void scancallback(string res)
    {
        JsonData jd = JsonMapper.ToObject(res);
        // The JSON must be an object; each key is stored as a device value and its value as the
        // name, so {"AA":"lamp"} adds AA and lamp at the same index of the two lists.
        var json = ((System.Collections.IDictionary)jd).GetEnumerator();
        while (json.MoveNext())
        {
            ISingleton<BlueToothMgr>.Instance.addbledevvalue(json.Key.ToString());
            ISingleton<BlueToothMgr>.Instance.addbledevname(json.Value.ToString());
        }
        //抛出事件
        EventManager.instance.dispatchEvent(new CustomEventObj(CustomEventObj.Blescancallback));
    }

    public void overcallback(string res)
    {
        bool sw = false;
        // Only the exact text "true" yields true; anything else, including "True", sends false.
        if (res == "true") { sw = true; }
        CustomEventObj ce = new CustomEventObj(CustomEventObj.Loading);
        ce.arguments.Add("loadbool", sw);
        EventManager.instance.dispatchEvent(ce);
    }

    public void tipscallback(string res)
    {
        if (res == "连接成功") {
            ISingleton<BlueToothMgr>.Instance.setconnect(true);
            CustomEventObj ae = new CustomEventObj(CustomEventObj.Bleisconnectcallback);
            ae.arguments.Add("isconnect", true);
            EventManager.instance.dispatchEvent(ae);
        }
        if (res == "设备未连接")
        {
            ISingleton<BlueToothMgr>.Instance.setconnect(false);
        }
    }

    public void BlebackMsg(string msg)
    {
        // Assumes msg has at least six characters; only messages with this six-character prefix
        // are forwarded as BleBack events.
        string bz = msg.Substring(0, 6);
        if (bz == "637312")
        {
            CustomEventObj ae = new CustomEventObj(CustomEventObj.BleBack);
            ae.arguments.Add("msg", msg);
            EventManager.instance.dispatchEvent(ae);
        }
    }

}
