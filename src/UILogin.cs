/*
 * Runs the sign-in screen. It handles username and password sign-in, sign-in again from saved
 * data, WeChat sign-in through ShareSDK, phone binding, password reset, verification codes,
 * creating a child and fetching the child list. Each server call is a BestHTTP POST to
 * Default_C.url plus a path, and most raise a Loading event with loadbool true when sent and false
 * when the reply is handled. A successful sign-in stores the access token in Default_C.token and
 * then calls getuserlist. That reply fills UserData.jsondata and raises LoginUserList, which this
 * object handles in waitsetloopcount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;
using BestHTTP;
using UnityEngine.SceneManagement;
using RENRITIA.Common;
using RENRITIA.UILogic;

public class UILogin : MonoBehaviour {

	[SerializeField]
	private GameObject wechatgb;

	[SerializeField]
	private GameObject evemgr;

	[SerializeField]
	private GameObject imgloading;

	[SerializeField]
	private GameObject logingb;

	[SerializeField]
	private Text tipstxt;

	[SerializeField]
	private InputField usname;

	[SerializeField]
	private InputField psword;

	[SerializeField]
	private Dropdown dp;

	[SerializeField]
	private InputField sjh;

	[SerializeField]
	private InputField yzm;

	[SerializeField]
	private InputField psw1;

	[SerializeField]
	private InputField psw2;

	[SerializeField]
	private InputField[] wechatinputfield;

	[SerializeField]
	private Text[] vcode;

	[SerializeField]
	private LoopHorizontalScrollRect lhs;

	[SerializeField]
	private LoopVerticalScrollRect[] timelist;

	[SerializeField]
	private Text[] birthdaylist;

	[SerializeField]
	private InputField userinfoname;

	[SerializeField]
	private Text userinfobirthday;

	[SerializeField]
	private Toggle[] usertoggle;

    /// <summary>
    /// Taken from the Main Camera in Start, where its auth and user-info handlers are also set, so
    /// OnWeChat needs Start to have run first.
    /// </summary>
    private cn.sharesdk.unity3d.ShareSDK ssdk;

    /// <summary>
    /// The openid of the WeChat sign-in in progress. It is written to PlayerPrefs only after the
    /// server accepts it.
    /// </summary>
    private string wechatopenid;

    /// <summary>
    /// Seconds left on the verification-code countdown. Update lowers it while isvcode is true and
    /// puts it back to 90 when it runs out.
    /// </summary>
    public float TotalTime = 90;

    /// <summary>
    /// True while the countdown runs; getvcode sends nothing during that time.
    /// </summary>
    bool isvcode = false;

    private List<string> sl = new List<string>();

    // Use this for initialization
    void Awake () {
		// Both settings apply to the whole application rather than to this object: the frame rate
		// is capped at 45 and the screen is kept from sleeping.
		Application.targetFrameRate = 45;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
       
		BGaudio ();
    }
   

    void Start()
    {
		// When Find returns null, the comparison with false holds through UnityEngine.Object's
		// bool conversion. One EventMgr is then built from the prefab and given the name this
		// check looks for.
		if (GameObject.Find ("EventMgr") == false) {
			GameObject evem = GameObject.Instantiate (evemgr);
			evem.name = "EventMgr";
		}

		// Registered here and removed in OnDestroy; each LoginUserList dispatch reaches
		// waitsetloopcount.
		EventManager.instance.addEventListener(CustomEventObj.LoginUserList, this.gameObject, "waitsetloopcount");
		ssdk = GameObject.Find ("Main Camera").GetComponent<cn.sharesdk.unity3d.ShareSDK> ();
		ssdk.authHandler = new cn.sharesdk.unity3d.ShareSDK.EventHandler(AuthResultHandler);
		ssdk.showUserHandler = new cn.sharesdk.unity3d.ShareSDK.EventHandler(GetUserInfoResultHandler);

        // With no saved type there was no earlier sign-in, so the first panel opens. Otherwise
        // waitlogin runs a tenth of a second later.
        if (PlayerPrefs.HasKey("type") == false)
        {
            UILogicMgr.Instance.OpenUI("OnePanel");
        }
        else
        {
            Invoke("waitlogin", 0.1f);
        }
    }

    void waitlogin()
    {
		// Once logout has set OneLogin, only the saved username is filled in and no request is
		// sent.
		if (Default_C.OneLogin == false) {
			// A saved type of wechat signs in with the stored openid; any other type uses the
			// stored username and password. If the needed value is empty, the saved username goes
			// into the field and LoginMgr.login is called instead.
			if (PlayerPrefs.GetString ("type") == "wechat") {
				wechatopenid = PlayerPrefs.GetString("wechatopenid");
				if (wechatopenid.Length != 0) {
					OnwechatLoginPostRequest (wechatopenid);
				} else {
					usname.text = PlayerPrefs.GetString ("username");
					GameObject.Find ("MainCanvas/Panel/BTN").GetComponent<LoginMgr> ().login ();
				}
			} else {
				string uname = PlayerPrefs.GetString("username");
				string upsw = PlayerPrefs.GetString("password");

				if (uname.Length != 0) {
					OnLoginRequest(uname,upsw);
				} else {
					usname.text = PlayerPrefs.GetString ("username");
					GameObject.Find ("MainCanvas/Panel/BTN").GetComponent<LoginMgr> ().login ();
				}
			}
		} else {
			usname.text = PlayerPrefs.GetString ("username");
		}
    }
    //是否开启背景音乐
   public void BGaudio() {
        // A BGMC value of 1 enables the AudioSource. Any other value turns it off, including 0,
        // which GetInt returns for a key that was never saved.
        if (PlayerPrefs.GetInt("BGMC") == 1)
        {
            this.gameObject.transform.GetComponent<AudioSource>().enabled = true;
        }
        else {
            this.gameObject.transform.GetComponent<AudioSource>().enabled = false;
        }
    }

	void OnDestroy(){
		EventManager.instance.removeEventListener (CustomEventObj.LoginUserList, this.gameObject);
	}

    // Update is called once per frame
    void Update()
    {
        if (isvcode == true) {
            // Example: at TotalTime 89.7 both labels show 89s. Once it reaches 0 or less, the
            // labels show their prompt again, TotalTime returns to 90 and isvcode clears, so a new
            // code can be requested.
            if (TotalTime > 0)
            {
                TotalTime -= Time.deltaTime;
                int seconds = (int)TotalTime;
                vcode[0].text = seconds.ToString() + "s";
                vcode[1].text = seconds.ToString() + "s";
            }
            else
            {
                vcode[0].text = "获取验证码";
                vcode[1].text = "获取验证码";
                TotalTime = 90;
                isvcode = false;
            }
        }

        if (Input.GetKeyDown("k"))
        {
            usname.text = "13800000000";
        }
    }

	public void show(){
        timelist[0].totalCount = 30;
        timelist[1].totalCount = 12;
        timelist[2].totalCount = 31;
    }
    public void gettimeday()
    {
       
        // The three chosen parts are joined with no separator into birthdaylist[3]. creation later
        // parses that text with Convert.ToDateTime, so the joined result must form a date that
        // method accepts.
        birthdaylist[3].text = birthdaylist[0].text + birthdaylist[1].text + birthdaylist[2].text;
    }
	public void OnBtnLogin(){
		// If either field is empty, a tip and the login_tips animation are shown and no request is
		// sent.
		if (usname.text == string.Empty || psword.text == string.Empty) {
            tipstxt.text = "用户名或者密码不能为空";

			logingb.GetComponent<Animator> ().Play ("login_tips");
			return;
		}
		OnLoginPostRequest ();
	}
    public void OnLoginRequest(string uname,string upsd)
    {
        Debug.Log(uname);
        // The reply stores what the fields hold, so they hold the stored sign-in too.
        usname.text = uname;
        psword.text = upsd;
        // This is the same token request as OnLoginPostRequest but with the given values.
        // OnRequestFinished saves whatever the fields hold, which is why the fields were filled
        // first.
        HTTPRequest request = new HTTPRequest(new Uri(Default_C.url + "index.php/Caldalia/Oauth/token"), HTTPMethods.Post, OnRequestFinished);
        request.AddField("grant_type", "password");
        request.AddField("client_id", "testclient");
        request.AddField("username", uname);
        request.AddField("password", upsd);
        request.Send();
		CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
		loadevt.arguments.Add ("loadbool", true);
		EventManager.instance.dispatchEvent (loadevt);
    }

    public void OnLoginPostRequest()
    {
		// Password grant built from the fields. The reply goes to OnRequestFinished, which saves
		// those same field values on success.
		HTTPRequest request = new HTTPRequest(new Uri(Default_C.url + "index.php/Caldalia/Oauth/token"), HTTPMethods.Post, OnRequestFinished);
		request.AddField("grant_type", "password");
        request.AddField("client_id", "testclient");
        request.AddField("username", usname.text);
        request.AddField("password", psword.text);
        request.Send();
		CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
		loadevt.arguments.Add ("loadbool", true);
		EventManager.instance.dispatchEvent (loadevt);
    }

    void OnRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        // A null response makes DataAsText throw, and a reply missing code or access_token also
        // throws. All of these end in the catch and go to failed.
        try
        {
            JsonData jd = JsonMapper.ToObject(response.DataAsText);
            // Only code 1 counts as wrong credentials; every other code is handled as success.
            if ((int)jd["code"] == 1)
            {
                tipstxt.text = "用户名或者密码错误";
				logingb.GetComponent<Animator> ().Play ("login_tips");
            }
            else
            {
                // The token is stored first because getuserlist sends it.
                Default_C.token = jd["access_token"].ToString();
                // The credentials are saved only after success, with type Login, so that waitlogin
                // reuses them on the next start.
                PlayerPrefs.SetString("username", usname.text);
				PlayerPrefs.SetString("password", psword.text);
				PlayerPrefs.SetString("type","Login");
                getuserlist();
            }
			// On success this runs after getuserlist has raised Loading true, so the spinner turns
			// off while the child list is still loading.
			CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
			loadevt.arguments.Add ("loadbool", false);
			EventManager.instance.dispatchEvent (loadevt);
        }catch(Exception){
            failed();
        }
    }

    // No reply (a network failure) or one that cannot be read: the spinner goes and the user is told.
    void failed()
    {
        UILogicMgr.Instance.ShowTip("请求失败，请重试");
        CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
        loadevt.arguments.Add("loadbool", false);
        EventManager.instance.dispatchEvent(loadevt);
    }

    public void OnwechatLoginPostRequest(string id)
    {
        // Kept in the field so OnwechatRequestFinished can save this openid once the server
        // accepts it.
        wechatopenid = id;
        HTTPRequest request = new HTTPRequest(new Uri(Default_C.url + "index.php/Caldalia/User/wxLogin"), HTTPMethods.Post, OnwechatRequestFinished);
        request.AddField("openid", wechatopenid);
        request.Send();
		CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
		loadevt.arguments.Add ("loadbool", true);
		EventManager.instance.dispatchEvent (loadevt);
    }

    void OnwechatRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        Debug.Log("微信登录返回");
		// Loading is turned off before any checks, so every path below, including a null response,
		// ends with the spinner off.
		CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
		loadevt.arguments.Add ("loadbool", false);
		EventManager.instance.dispatchEvent (loadevt);
        if (response == null)
        {
            failed();
            return;
        }
        JsonData jd = JsonMapper.ToObject(response.DataAsText);
        
        // Any non-zero code counts as a failure; the tip and the animation are shown and the raw
        // reply is logged.
        if ((int)jd["code"] != 0)
        {
            tipstxt.text = "微信授权登陆失败";
		logingb.GetComponent<Animator>().Play("login_tips");
            UILogicMgr.Instance.ShowTip("微信授权登陆失败",1f);
            Debug.Log(response.DataAsText);
        }
        else
        {
            // The type and openid are saved so that waitlogin signs in with WeChat on the next
            // start.
            PlayerPrefs.SetString("type","wechat");
            PlayerPrefs.SetString("wechatopenid", wechatopenid);
            Default_C.token = jd["access_token"].ToString();
            // An is_guest value of 1 hands control to LoginMgr.setwechat instead of fetching
            // children. The token stored just above is the one bandingtel later sends.
            if ((int)jd["is_guest"] != 1)
            {
                getuserlist();
                UILogicMgr.Instance.ShowTip("正在获取用户列表");
            }

            else
            { 
                GameObject.Find("MainCanvas/Panel/BTN").GetComponent<LoginMgr>().setwechat();
            }
        }
    }



	/// <summary>
	/// On success, ShareSDK is asked for the WeChat user info, and that answer arrives in
	/// GetUserInfoResultHandler while the spinner stays on. On failure or cancel, the spinner that
	/// OnWeChat turned on is turned off.
	/// </summary>
	void AuthResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result) {
		if (state == cn.sharesdk.unity3d.ResponseState.Success) {
			ssdk.GetUserInfo (cn.sharesdk.unity3d.PlatformType.WeChat);
			UILogicMgr.Instance.ShowTip ("授权成功");
		} else if (state == cn.sharesdk.unity3d.ResponseState.Fail) {
			UILogicMgr.Instance.ShowTip ("授权失败");
			CustomEventObj loadevt = new CustomEventObj (CustomEventObj.Loading);
			loadevt.arguments.Add ("loadbool", false);
			EventManager.instance.dispatchEvent (loadevt);
		} else if (state == cn.sharesdk.unity3d.ResponseState.Cancel) {
			CustomEventObj loadevt = new CustomEventObj (CustomEventObj.Loading);
			loadevt.arguments.Add ("loadbool", false);
			EventManager.instance.dispatchEvent (loadevt);
		}
	}
	

	/// <summary>
	/// The spinner goes off first. On success, the result Hashtable is encoded to JSON text and
	/// read back with LitJson to get the openid, which starts the server sign-in.
	/// </summary>
	void GetUserInfoResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result) {
		CustomEventObj loadevt1 = new CustomEventObj (CustomEventObj.Loading);
		loadevt1.arguments.Add ("loadbool", false);
		EventManager.instance.dispatchEvent (loadevt1);
		if (state == cn.sharesdk.unity3d.ResponseState.Success) {
			JsonData jd = JsonMapper.ToObject (MiniJSON.jsonEncode (result));
			OnwechatLoginPostRequest (jd ["openid"].ToString ());
			
		} else if (state == cn.sharesdk.unity3d.ResponseState.Fail) {
			UILogicMgr.Instance.ShowTip ("获取失败");
		} else if (state == cn.sharesdk.unity3d.ResponseState.Cancel) {
			UILogicMgr.Instance.ShowTip ("撤销");
		}
	}

	/// <summary>
	/// Starts the chain: Authorize, then AuthResultHandler, GetUserInfoResultHandler,
	/// OnwechatLoginPostRequest and finally OnwechatRequestFinished.
	/// </summary>
	public void OnWeChat(){
		ssdk.Authorize(cn.sharesdk.unity3d.PlatformType.WeChat);

		CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
		loadevt.arguments.Add ("loadbool", true);
		EventManager.instance.dispatchEvent (loadevt);
	}

    public void bandingtel() {
        // Index 0 is sent as the username and also used by getwechatcode, index 1 as vcode and
        // index 2 as the password. Index 3 must equal index 2, and index 2 must not be empty; both
        // passwords being empty gets the same mismatch tip.
        if (wechatinputfield[2].text == wechatinputfield[3].text && wechatinputfield[2].text.Length > 0) {
            HTTPRequest request = new HTTPRequest(new Uri(Default_C.url + "index.php/Caldalia/User/bindTel"), HTTPMethods.Post, OnbandingRequestFinished);
            request.AddField("username", wechatinputfield[0].text);
            request.AddField("password", wechatinputfield[2].text);
            request.AddField("vcode", wechatinputfield[1].text);
            request.AddField("access_token", Default_C.token);
            request.Send();
            CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
            loadevt.arguments.Add("loadbool", true);
            EventManager.instance.dispatchEvent(loadevt);
        }
        else {
            UILogicMgr.Instance.ShowTip("两次输入的密码不相同，请重新输入");
        }
    }
    //绑定手机返回
    void OnbandingRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        if (response == null)
        {
            failed();
            return;
        }
        JsonData jd = JsonMapper.ToObject(response.DataAsText);
        // Code 0 fetches the child list again with the current token. In both cases the server's
        // msg is shown.
        if ((int)jd["code"] == 0)
        {
            UILogicMgr.Instance.ShowTip(jd["msg"].ToString());
            getuserlist();
        }
        else {
            UILogicMgr.Instance.ShowTip(jd["msg"].ToString());
        }
        CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
        loadevt.arguments.Add("loadbool", false);
        EventManager.instance.dispatchEvent(loadevt);
    }
    //重置密码
    public void resetpassword() {
        // Same matching rule as bandingtel. sjh is also the number that getpswdcode sends the code
        // to.
        if (psw1.text == psw2.text && psw1.text.Length > 0) {
            HTTPRequest request = new HTTPRequest(new Uri(Default_C.url + "index.php/Caldalia/User/resetPassword"), HTTPMethods.Post, OnresetpasswordRequestFinished);
            request.AddField("username", sjh.text);
            request.AddField("new_password", psw1.text);
            request.AddField("vcode", yzm.text);

            request.Send();
            CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
            loadevt.arguments.Add("loadbool", true);
            EventManager.instance.dispatchEvent(loadevt);
        }
        else
        {
            UILogicMgr.Instance.ShowTip("两次输入的密码不相同，请重新输入");
        }
    }
    //重置密码返回
    void OnresetpasswordRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        if (response == null)
        {
            failed();
            return;
        }
        JsonData jd = JsonMapper.ToObject(response.DataAsText);
        if ((int)jd["code"] == 0)
        {
            UILogicMgr.Instance.ShowTip(jd["msg"].ToString());

           
            // Nothing is saved here. LoginMgr.login is called, and the next sign-in uses the new
            // password.
            GameObject.Find("MainCanvas/Panel/BTN").GetComponent<LoginMgr>().login();
        }
        else {
            UILogicMgr.Instance.ShowTip(jd["msg"].ToString());
        }
        CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
        loadevt.arguments.Add("loadbool", false);
        EventManager.instance.dispatchEvent(loadevt);
    }
    //新建孩子
    public void creation()
    {
        if (userinfoname.text.Length > 0)
        {
            // sex is 1 when the first toggle is on and 2 otherwise.
            int sex = 1;
            if (usertoggle[0].isOn)
            {
                sex = 1;
            }
            else
            {
                sex = 2;
            }
            // Convert.ToDateTime throws FormatException if birthdaylist[3] is not a date in the
            // current culture's format, and this happens before any request is sent.
            DateTime date = System.Convert.ToDateTime(birthdaylist[3].text);
            string birthday = GetTimeStamp(date);
            HTTPRequest request = new HTTPRequest(new Uri(Default_C.url + "index.php/Caldalia/Kid/newKid"), HTTPMethods.Post, OncreationRequestFinished);
          
            request.AddField("name", userinfoname.text);
            request.AddField("sex", sex.ToString());
            request.AddField("birthday", birthday);
            request.AddField("access_token", Default_C.token);
            request.Send();
            CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
            loadevt.arguments.Add("loadbool", true);
            EventManager.instance.dispatchEvent(loadevt);
        }
        else {
            UILogicMgr.Instance.ShowTip("请输入姓名");
        }
    }

    /// <summary>
    /// Seconds since the Unix epoch. dt is used as given, with no time zone change, and
    /// Convert.ToInt64 rounds to the nearest whole second. Example: a dt 90.6 seconds after the
    /// epoch gives 91.
    /// </summary>
    public static string GetTimeStamp(DateTime dt)
    {
        TimeSpan timeSpan =dt- new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        return Convert.ToInt64(timeSpan.TotalSeconds).ToString();
    }

    //新建孩子返回
    void OncreationRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        if (response == null)
        {
            failed();
            return;
        }
        JsonData jd = JsonMapper.ToObject(response.DataAsText);
        if ((int)jd["code"] == 0)
        {
            UILogicMgr.Instance.ShowTip(jd["msg"].ToString());
            getuserlist();
            GameObject.Find("MainCanvas/Panel/Userinfo").SetActive(false);
        }
        else
        {
            UILogicMgr.Instance.ShowTip(jd["msg"].ToString());
        }
        CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
        loadevt.arguments.Add("loadbool", false);
        EventManager.instance.dispatchEvent(loadevt);
    }

    //取孩子列表
    public void getuserlist() {
        // Needs Default_C.token from an earlier sign-in; the reply goes to
        // OngetUserlistRequestFinished.
        HTTPRequest request = new HTTPRequest(new Uri(Default_C.url + "index.php/Caldalia/Kid/kidLst"), HTTPMethods.Post, OngetUserlistRequestFinished);
        request.AddField("access_token", Default_C.token);

        request.Send();
        CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
        loadevt.arguments.Add("loadbool", true);
        EventManager.instance.dispatchEvent(loadevt);
    }

    void OngetUserlistRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        if (response == null)
        {
            failed();
            return;
        }
        Debug.Log(response.DataAsText);
        JsonData[] jdd;
        try
        {
            // An error reply is an object, not the list.
            jdd = JsonMapper.ToObject<JsonData[]>(response.DataAsText);
        }
        catch (Exception)
        {
            failed();
            return;
        }
		// Stored before setuserlist and the LoginUserList event, so both run with the new list.
		RENRITIA.Common.UserData.jsondata = jdd;
		

        GameObject.Find("MainCanvas/Panel/BTN").GetComponent<LoginMgr>().setuserlist();
		CustomEventObj evt = new CustomEventObj(CustomEventObj.LoginUserList);
		EventManager.instance.dispatchEvent(evt);
    }

	void waitsetloopcount(CustomEventObj evt){
		lhs.RefreshCells ();
		
		lhs.totalCount = RENRITIA.Common.UserData.jsondata.Length;
		// Looked up under the active list, since GameObject.Find skips them once they are hidden.
		Transform userlist = GameObject.Find ("MainCanvas/Panel/UserList").transform;
		// With zero entries the Tips object shows. With more than two entries Btnlist/Button is
		// hidden; with two or fewer it is left as it was.
		if (lhs.totalCount == 0) {
			userlist.Find ("Tips").gameObject.SetActive (true);
		} else {
			userlist.Find ("Tips").gameObject.SetActive (false);
		}
		if (lhs.totalCount > 2) {
			userlist.Find ("Btnlist/Button").gameObject.SetActive (false);
		}
		
		CustomEventObj loadevt = new CustomEventObj (CustomEventObj.Loading);
		loadevt.arguments.Add ("loadbool", false);
		EventManager.instance.dispatchEvent (loadevt);
		// Cleared once the list has been sized and the spinner hidden.
		RENRITIA.Common.Default_C.swapuser = false;
		
	}

    //绑定微信获得验证码
    public void getwechatcode() {
        getvcode(wechatinputfield[0].text);
    }
    //忘记密码获得验证码
    public void getpswdcode() {
        getvcode(sjh.text);
    }
    //取验证码
   public void getvcode(string tel) {
        
        // isvcode only turns on after a code 0 reply, so every tap made before that reply still
        // sends a request.
        if (isvcode)
        {
            return;
        }
        
        HTTPRequest request = new HTTPRequest(new Uri(Default_C.url + "index.php/Caldalia/Sms/getVcode"), HTTPMethods.Post, OnVcodeRequestFinished);
        request.AddField("tel", tel);
       
        request.Send();
    }
    //取验证码返回
    void OnVcodeRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        if (response == null)
        {
            failed();
            return;
        }
        Debug.Log(response.DataAsText);
        JsonData jd = JsonMapper.ToObject(response.DataAsText);
        if ((int)jd["code"] == 0)
        {
            // Restarts the countdown at 90 seconds, which Update shows in both vcode labels.
            TotalTime = 90;
            isvcode = true;
            UILogicMgr.Instance.ShowTip(jd["msg"].ToString());
        }
        else {
            UILogicMgr.Instance.ShowTip(jd["msg"].ToString());
        }
    }
    //退出登录
    public void logout() {
        // Setting OneLogin to true means waitlogin only fills in the username after the Login
        // scene loads, so the user is not signed straight back in.
        UILogicMgr.Instance.OnUserLogPostRequest("注销", "注销");
        Default_C.OneLogin = true;
        SceneManager.LoadScene("Login");
    }

}
