/*
 * Declares native functions statically linked into the iOS player through __Internal, for
 * Bluetooth scan, connect by address, cancel and message send.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using RENRITIA.Framwork;


public class DMIOSHandler
{
    [DllImport("__Internal")]
    public static extern void scanBt();

    [DllImport("__Internal")]
    public static extern void connectDevice(string address);

    [DllImport("__Internal")]
    public static extern void cancelconnect();

    [DllImport("__Internal")]
    public static extern void sendMessage(string msg);

}
