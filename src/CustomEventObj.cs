using UnityEngine;

/// <summary>
/// Derive from CustomEvent base class.
/// Add custom parameters to your event in here.
/// </summary>
public class CustomEventObj : CustomEvent
{

    /// <summary>
    /// You can pass parameters via cached constructor like this:
    /// CustomEventObj myCustomEvent = new CustomEventObj("EVENT_NAME");
    /// myCustomEvent.myCustomEventVar1 = 1;
    /// </summary>
    public int myCustomEventVar1;
    public bool rockOn = true;

    /// <summary>
    /// Event type keys for EventManager; each value equals its field name, and dispatcher and
    /// listener must use the same key to meet.
    /// </summary>
    public static string Download_EVENT_1 = "Download_EVENT_1";

    public static string LoginUserList = "LoginUserList";

    public static string Loading = "Loading";

    public static string IcoLoad = "IcoLoad";

	public static string coursebtn = "coursebtn";

    public static string Blesend = "Blesend";

    public static string Blescancallback = "Blescancallback";

    public static string Bleisconnectcallback = "Bleisconnectcallback";

    public static string BleBack = "BleBack";

	public static string countdown = "countdown";

	public static string updaterequest = "updaterequest";
    // Call super constructor in your derived event.
    public CustomEventObj(string eventType = "")
        : base(string.Empty)
    {
        // The base gets an empty type; the requested one is assigned once the base constructor has
        // run.
        this.type = eventType;
    }
}
