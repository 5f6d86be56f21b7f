/*
 * Drives the Bluetooth connection screen. It listens for send, connection-state and scan-result
 * events, and asks the BlueToothMgr singleton to scan, connect, disconnect or send hex strings. It
 * switches three UI groups and a scrolling device list to match the connection state. Connection
 * changes come back as Bleisconnectcallback events, which IsConnectCallBack turns into UI.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using RENRITIA.Framwork;
using DG.Tweening;

public class bleMgr : MonoBehaviour
{
    [SerializeField]
    LoopVerticalScrollRect lvsr;
    [SerializeField]
    GameObject[] conlist;
    [SerializeField]
    Text connecttext;

   List<string> tpdivmaclist=new List<string>();

   List<string> tpdivnamelist = new List<string>();

   string bleDivname = "";
   string bleDivmac = "";

   void Start () {

        // Handlers are named by string, and the strings match the OnConnect, IsConnectCallBack and
        // addblediv methods below.
        EventManager.instance.addEventListener(CustomEventObj.Blesend,gameObject,"OnConnect");
		EventManager.instance.addEventListener(CustomEventObj.Bleisconnectcallback, gameObject, "IsConnectCallBack");
		EventManager.instance.addEventListener(CustomEventObj.Blescancallback,gameObject,"addblediv");


		// Sent after the listeners are added. Unity runs OnEnable before Start, so the first
		// OnEnable dispatch happens before this object listens; this dispatch sets the initial UI.
		CustomEventObj evtarg = new CustomEventObj (CustomEventObj.Bleisconnectcallback);
		evtarg.arguments.Add ("isconnect", ISingleton<BlueToothMgr>.Instance.IsConnect);
		EventManager.instance.dispatchEvent (evtarg);

        ISingleton<BlueToothMgr>.Instance.initbluetooth();

	}



	void OnEnable()
	{
		// Sent again on each later enable, so the UI reflects a connection made or lost while the
		// screen was hidden.
		CustomEventObj evtarg = new CustomEventObj (CustomEventObj.Bleisconnectcallback);
		evtarg.arguments.Add ("isconnect", ISingleton<BlueToothMgr>.Instance.IsConnect);
		EventManager.instance.dispatchEvent (evtarg);
	}


	string bcd()
	{

		byte[] bytes = new byte[] { 0x63, 0x73, 0x11, 0x55, 0xAA };

		string hexString = string.Empty;

		// BitConverter gives dash-separated hex pairs, e.g. 0x63, 0x73 becomes "63-73"; replacing
		// the dashes yields the space-separated form used in the Light calls below.
		hexString = System.BitConverter.ToString (bytes);

		hexString = hexString.Replace ("-", " ");

        return hexString;


	}



	public void loadscane()
	{
        // Loading by name works only for a scene that is in the build settings.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Lobby_Game");

	}

	void OnDestroy()
    {
        EventManager.instance.removeEventListener(CustomEventObj.Blesend,gameObject);
        EventManager.instance.removeEventListener(CustomEventObj.Bleisconnectcallback, gameObject);
        EventManager.instance.removeEventListener(CustomEventObj.Blescancallback, gameObject);

    }


    void OnConnect(CustomEventObj evt)
    {
          // The event must carry divname and divmac strings; only the MAC is used to connect.
          bleDivname = (string)evt.arguments["divname"];
          bleDivmac = (string)evt.arguments["divmac"];
            StatrConnected();
    }


	void addblediv(CustomEventObj evt)
	{

		// Each scan result only grows the list's count by one; the event's arguments are not read
		// here.
		lvsr.totalCount++;

	}



	void StatrConnected()
    {

        ISingleton<BlueToothMgr>.Instance.Connect(bleDivmac);

    }

    public void OnScan()
    {
		// Clears the list before scanning, so results from an earlier scan disappear.
		lvsr.totalCount=0;
		lvsr.RefreshCells();

        ISingleton<BlueToothMgr>.Instance.ScanBlueTooth();
    }



	void iosscanover()
	{

		// GameObject.Find returns null when no object has that name, and this line would then
		// throw.
		GameObject.Find ("Main Camera").GetComponent<PlatformHandler> ().overcallback ("false");

	}


	public void IsConnectCallBack(CustomEventObj evt)
	{


		// conlist needs at least three entries: the first two are shown while disconnected, the
		// third while connected.
		if ((bool)evt.arguments["isconnect"])
		{
			conlist[0].SetActive(false);
			conlist[1].SetActive(false);
			conlist[2].SetActive(true);
			connecttext.text=ISingleton<BlueToothMgr>.Instance.getconnectname();
		}
		else
		{
			conlist[0].SetActive(true);
			conlist[1].SetActive(true);
			conlist[2].SetActive(false);
            lvsr.totalCount = 0;
            lvsr.RefreshCells();
		}
	}



    //发送测试点
    public void OnSendMessage()
    {
        

        ISingleton<BlueToothMgr>.Instance.Light("63 73 04 03 01 00 00 00 02 00 00 00 00 00 00 00 00 00 00 00 e0 00");


    }


	void overflash()
	{

		ISingleton<BlueToothMgr>.Instance.Light("63 73 13 55 AA");


	}

    public void DisBleDiv()
	{

		// Resets the UI at once rather than waiting for a connection callback.
		ISingleton<BlueToothMgr>.Instance.DisBleDiv();
		
		conlist[0].SetActive(true);
		conlist[1].SetActive(true);
		conlist[2].SetActive(false);
		lvsr.totalCount=0;
		lvsr.RefreshCells();
    }
}
