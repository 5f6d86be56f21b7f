/*
 * Wraps an Android plugin object for Bluetooth LE scanning, connecting and sending text commands,
 * and keeps the scan results and connection state for the rest of the game. initbluetooth must run
 * first: it creates the two static result lists and the plugin object, and every other method uses
 * one of them. Scan results arrive later through PlatformHandler.scancallback, which appends one
 * value and one name per device, so the same index in both lists refers to the same device.
 */
using UnityEngine;
using RENRITIA.Framwork;
using System.Collections.Generic;

public class BlueToothMgr : ISingleton<BlueToothMgr>
{
    AndroidJavaObject pluginObject;

    bool isConnect;

    private static List<string> blueToothDeviceName;
    private static List<string> blueToothDeviceValue;

    string className = "com.cyvovan.ble.bleclass";

    private string connectname = string.Empty;

    private string connectmac = string.Empty;

    public string getconnectname()
    {
        return connectname;
    }

    public string getconnectmac()
    {
        return connectmac;
    }
    public void setconnectinfo(string name, string value)
    {
        connectname = name;
        connectmac = value;
    }

    public void addbledevname(string dev)
    {
        blueToothDeviceName.Add(dev);
    }

    public void addbledevvalue(string dev)
    {
        blueToothDeviceValue.Add(dev);
    }

    /// <summary>
    /// Returns the list itself, so a later scan or clearlist changes what callers hold.
    /// </summary>
    public List<string> getbledevname()
    {
        return blueToothDeviceName;
    }

    public List<string> getbledevvalue()
    {
        return blueToothDeviceValue;
    }

    public void clearlist()
    {
        blueToothDeviceName.Clear();
        blueToothDeviceValue.Clear();
    }

    public void setconnect(bool bt)
    {
        isConnect = bt;
    }

    public bool IsConnect
    {
        get
        {
            return isConnect;
        }
    }

    public void initbluetooth()
    {
        blueToothDeviceName = new List<string>();
        blueToothDeviceValue = new List<string>();
        pluginObject = new AndroidJavaClass(className).CallStatic<AndroidJavaObject>("GetInstance", "Main Camera");
    }

    public void ScanBlueTooth()
    {
        blueToothDeviceName.Clear();
        blueToothDeviceValue.Clear();
        pluginObject.Call("Onscan");
    }

    //连接设备
    public void Connect(string address)
    {
        pluginObject.Call("connect", address);
    }

    //发送数据
    public void Light(string stringToEdit)
    {
        pluginObject.Call("OnSendMsg", stringToEdit);
    }

    public void LightAlloff()
    {
        Light("63731502");
    }

    /// <summary>
    /// Appends idx to a fixed prefix, so idx 3 sends "63731503"; a two-digit idx makes the text one
    /// character longer.
    /// </summary>
    public void Lighttype(int idx)
    {
        Light("6373150" + idx);
    }

    public void DisBleDiv()
    {
        pluginObject.Call("StopBleNotify");
        pluginObject.Call("DisBle");
    }
}
