// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass) and for the one Java
// plugin the project reaches through it, the Bluetooth plugin "com.cyvovan.ble.bleclass". The
// plugin is a plain stand-in of the Bluetooth instrument (BleInstrument): a scan reports its
// devices (from the setting BLE_DEVICES), connect links to one of them, the commands sent over the
// link are kept (and printed as "[ble] <command>"), and a key press can be sent from it. It answers
// the way the plugin does, UnitySendMessage(receiver, method, text), here as SendMessage from its
// own updater object ("BleInstrument", kept across scenes) in a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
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
            BleInstrument.Call(className, methodName, args);
        }

        /// <summary>The plugin's GetInstance(receiver) gives the plugin object that answers the
        /// GameObject named receiver.</summary>
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            BleInstrument.Call(className, methodName, args);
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

    /// <summary>The Bluetooth instrument behind the plugin. Tests read Sent and Connected and may
    /// change Devices; Press sends a key report from the instrument (from the start:
    /// <c>call BleInstrument BleInstrument.Press 63731201</c>).</summary>
    public class BleInstrument : MonoBehaviour
    {
        public const string PluginClass = "com.cyvovan.ble.bleclass";

        /// <summary>How long a scan runs, in game seconds.</summary>
        public const float ScanSeconds = 1f;

        /// <summary>MAC address to name of the devices a scan finds: BLE_DEVICES as
        /// "mac=name;mac=name", else two fake devices.</summary>
        public static readonly Dictionary<string, string> Devices =
            (Environment.GetEnvironmentVariable("BLE_DEVICES") ?? "02:00:00:00:00:01=BLE-Ukulele;02:00:00:00:00:02=BLE-Drum")
            .Split(';', StringSplitOptions.RemoveEmptyEntries).Select(d => d.Split('=', 2))
            .ToDictionary(d => d[0].Trim(), d => d.Length > 1 ? d[1].Trim() : d[0].Trim());

        static BleInstrument current;

        readonly List<string> sent = new List<string>();
        readonly List<KeyValuePair<float, string[]>> replies = new List<KeyValuePair<float, string[]>>();
        string receiver = "Main Camera";
        string connected;

        /// <summary>The commands that reached the instrument (OnSendMsg over the link), in order.</summary>
        public static List<string> Sent
        {
            get { return Current.sent; }
        }

        /// <summary>The MAC address of the linked device, or null.</summary>
        public static string Connected
        {
            get { return Current.connected; }
        }

        /// <summary>The instrument of this run; an engine reset (a new start) gives a new one.</summary>
        static BleInstrument Current
        {
            get
            {
                if (current == null)
                {
                    var go = new GameObject("BleInstrument");
                    DontDestroyOnLoad(go);
                    current = go.AddComponent<BleInstrument>();
                }
                return current;
            }
        }

        /// <summary>A key on the linked instrument reports message, e.g. "637312...", to
        /// PlatformHandler.BlebackMsg.</summary>
        public void Press(string message)
        {
            if (connected != null)
            {
                Reply(0, "BlebackMsg", message);
            }
        }

        internal static void Call(string className, string method, object[] args)
        {
            if (className != PluginClass)
            {
                throw new ArgumentException("java.lang.ClassNotFoundException: " + className);
            }
            BleInstrument device = Current;
            string arg = args.Length > 0 ? Convert.ToString(args[0]) : null;
            switch (method)
            {
                case "GetInstance":
                    device.receiver = arg;
                    break;
                case "Onscan":
                    device.Reply(0, "overcallback", "true");
                    // One device per reply: the receiver counts one list row per scancallback.
                    foreach (KeyValuePair<string, string> found in Devices)
                    {
                        device.Reply(0, "scancallback", JsonSerializer.Serialize(new Dictionary<string, string> { { found.Key, found.Value } }));
                    }
                    device.Reply(ScanSeconds, "overcallback", "false");
                    break;
                case "connect":
                    device.connected = arg != null && Devices.ContainsKey(arg) ? arg : null;
                    device.Reply(0, "tipscallback", device.connected != null ? "连接成功" : "设备未连接");
                    break;
                case "OnSendMsg":
                    if (device.connected != null)
                    {
                        device.sent.Add(arg);
                        Console.WriteLine("[ble] " + arg);
                    }
                    break;
                case "StopBleNotify":
                    break;
                case "DisBle":
                    device.connected = null;
                    device.Reply(0, "tipscallback", "设备未连接");
                    break;
                default:
                    throw new ArgumentException("java.lang.NoSuchMethodError: " + className + "." + method);
            }
        }

        void Reply(float delay, string method, string text)
        {
            replies.Add(new KeyValuePair<float, string[]>(Time.time + delay, new[] { receiver, method, text }));
        }

        void Update()
        {
            foreach (KeyValuePair<float, string[]> reply in replies.Where(r => r.Key < Time.time).ToList())
            {
                replies.Remove(reply);
                GameObject.Find(reply.Value[0])?.SendMessage(reply.Value[1], reply.Value[2]);
            }
        }
    }
}
