// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass) and for the one Java
// plugin the project reaches through it, the Bluetooth plugin "com.cyvovan.ble.bleclass". The
// plugin is a small Bluetooth device stand-in (BleDevice): it answers a scan with its devices and
// a connect with "connected", keeps the messages sent to it, and answers the way the plugin does,
// UnitySendMessage(receiver, method, text), here as SendMessage on the main thread next frame.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            BleDevice.Call(className, methodName, args);
        }

        /// <summary>The plugin's GetInstance(receiver) gives the plugin object that answers the
        /// GameObject named receiver.</summary>
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            BleDevice.Call(className, methodName, args);
            return (ReturnType)(object)new AndroidJavaObject(className);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    /// <summary>The Bluetooth instrument behind the plugin. Tests and the host read Sent, change
    /// Devices, and use Press to send a key report from the instrument.</summary>
    public static class BleDevice
    {
        public const string PluginClass = "com.cyvovan.ble.bleclass";

        /// <summary>MAC address to name of the devices a scan finds.</summary>
        public static readonly Dictionary<string, string> Devices = new Dictionary<string, string>
        {
            { "00:15:83:3A:10:01", "DM-Ukulele" },
            { "00:15:83:3A:10:02", "DM-Drum" },
        };

        /// <summary>The messages sent to the device (OnSendMsg), in order.</summary>
        public static readonly List<string> Sent = new List<string>();

        /// <summary>The MAC address of the connected device, or null.</summary>
        public static string Connected { get; private set; }

        private static string receiver = "Main Camera";

        /// <summary>The instrument reports a key, e.g. "637312...", to PlatformHandler.BlebackMsg.</summary>
        public static void Press(string message)
        {
            Reply("BlebackMsg", message);
        }

        internal static void Call(string className, string method, object[] args)
        {
            if (className != PluginClass)
            {
                throw new ArgumentException("java.lang.ClassNotFoundException: " + className);
            }
            string arg = args.Length > 0 ? Convert.ToString(args[0]) : null;
            switch (method)
            {
                case "GetInstance":
                    receiver = arg;
                    break;
                case "Onscan":
                    // One device per reply: the receiver counts one list row per scancallback.
                    foreach (KeyValuePair<string, string> device in Devices)
                    {
                        var found = new Dictionary<string, string> { { device.Key, device.Value } };
                        Reply("scancallback", JsonSerializer.Serialize(found));
                    }
                    Reply("overcallback", "false");
                    break;
                case "connect":
                    Connected = arg != null && Devices.ContainsKey(arg) ? arg : null;
                    Reply("tipscallback", Connected != null ? "连接成功" : "设备未连接");
                    break;
                case "OnSendMsg":
                    Sent.Add(arg);
                    break;
                case "StopBleNotify":
                    break;
                case "DisBle":
                    Connected = null;
                    Reply("tipscallback", "设备未连接");
                    break;
                default:
                    throw new ArgumentException("java.lang.NoSuchMethodError: " + className + "." + method);
            }
        }

        private static void Reply(string method, string text)
        {
            string to = receiver;
            Engine.Post(() =>
            {
                GameObject target = GameObject.Find(to);
                if (target != null)
                {
                    target.SendMessage(method, text);
                }
            });
        }
    }
}
