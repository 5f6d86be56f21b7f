/*
 * Profile panel for the current kid. On Start it fills the nickname, sex toggles, birthday texts,
 * top-bar name and avatar from UserData.jsondata at Default_C.useridx. userinfoupload reads the
 * edited fields back, turns the birthday into Unix seconds, posts them with the avatar as PNG and
 * raises a loading event. On success it refetches the kid list, replaces UserData.jsondata and
 * fills the panel again. GetTime and GetTimeStamp convert between those seconds and DateTime.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RENRITIA.UILogic;
using BestHTTP;
using RENRITIA.Common;
using LitJson;
public class mainuserinfo : UIBase
{

    [SerializeField]
    InputField nickname;
   
    [SerializeField]
    Toggle[] tg;
   

    [SerializeField]
    Text birthday;

    [SerializeField]
    Text[] birthdaylist;
    
    [SerializeField]
    Texture2D tx2;

    [SerializeField]
    LoopVerticalScrollRect[] timelist;

    [SerializeField]
    Image ico;
    string url;
    static System.Action tt;
    void Awake()
    {
        // OnBtnClose closes by this name, so it must match the name passed to OpenUI.
        uiPanelDesc = "MainUserinfo";
    }
    // Use this for initialization
    void Start()
    {   
        Setuserinfo();
    }

    public void setsp(Image img)
    {
        tx2 = img.sprite.texture;
        ico.sprite = img.sprite;
    }
	//初始化
	public void show()
	{
        timelist[0].totalCount = 30;
        timelist[1].totalCount = 12;
        timelist[2].totalCount = 31;
    }
	//得到出生日
	public void gettimeday()
	{
        // Joins the year, month and day texts into the 年/月/日 form that userinfoupload parses back.
        birthday.text = birthdaylist[0].text + birthdaylist[1].text+ birthdaylist[2].text;
    }
    void Setuserinfo()
    {
        nickname.text = UserData.jsondata[Default_C.useridx]["name"].ToString();


        // "1" ticks tg[0] and any other value ticks tg[1]; userinfoupload maps them back to "1"
        // and "2".
        if (UserData.jsondata[Default_C.useridx]["sex"].ToString() == "1")
        {
            tg[0].isOn = true;
            tg[1].isOn = false;
        }
        else
        {
            tg[0].isOn = false;
            tg[1].isOn = true;
        }
        // The date is written month/day/year whatever the device's culture, cut to 10 characters,
        // then split on space, e.g. "3/5/2015 00:00:00" -> "3/5/2015 0" -> "3/5/2015". The slash
        // split below expects that order.
        string datatime = GetTime(UserData.jsondata[Default_C.useridx]["birthday"].ToString()).ToString("M/d/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture).Substring(0, 10);
        string[] time = System.Text.RegularExpressions.Regex.Split(datatime, " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        // Splitting on "/" gives month, day, year, so the year is moved to the front of the
        // Chinese text.
        string[] timeday = System.Text.RegularExpressions.Regex.Split(time[0], "/", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        birthday.text = timeday[2] + "年" + timeday[0] + "月" + timeday[1] + "日";

        birthdaylist[0].text = timeday[2] + "年";

        birthdaylist[1].text = timeday[0] + "月";

        birthdaylist[2].text = timeday[1] + "日";

     
        GameObject.Find("MainCanvas/Top/UserInfo/Image/Text").GetComponent<Text>().text = UserData.jsondata[Default_C.useridx]["name"].ToString();

        // loadimgdown reads this field, so it must be set before that call.
        url = UserData.jsondata[Default_C.useridx]["avartar_url"].ToString();
        loadimgdown(()=>{});
    }
    public void loadimgdown(System.Action OnFinish)
    {
        
        DMImgLoad.AsyncImageDownload aDown = DMImgLoad.AsyncImageDownload.CreateSingleton(url);
        aDown.SetAsyncImage((arg) =>
        {
            Texture2D tempTex = arg.texture;

            // The sprite covers the whole downloaded texture, with its pivot at the bottom-left
            // corner.
            Sprite tempSprite = Sprite.Create(tempTex, new Rect(0, 0, tempTex.width, tempTex.height),
                                              new Vector2(0f, 0f));
            ico.sprite = tempSprite;
            OnFinish();
        });
    }
    public static System.DateTime GetTime(string timeStamp)
    {
        // No time-zone conversion, as GetTimeStamp writes it, so a saved birthday reads back the same.
        System.DateTime dtStart = new System.DateTime(1970, 1, 1);
        // Appending seven zeros multiplies seconds by 10,000,000 to get 100-ns ticks, e.g. "86400"
        // → 864000000000 ticks, one day after the start.
        long lTime = long.Parse(timeStamp + "0000000");
        System.TimeSpan toNow = new System.TimeSpan(lTime);
        return dtStart.Add(toNow);
    }


    public void userinfoupload()
    {
        if (nickname.text.Length <= 0)
        {
            UILogicMgr.Instance.ShowTip("姓名不能为空");
            return;
        }
        // The PNG comes from the texture now shown in ico, so whatever setsp or the download put
        // there is uploaded.
        tx2 = ico.sprite.texture;
        byte[] bytes = tx2.EncodeToPNG();
        string sex = "1";
        if (tg[0].isOn)
        {
            sex = "1";
        }
        else
        {
            sex = "2";
        }
        // Parsed in the current culture, which must accept the 年/月/日 text built by Setuserinfo or
        // gettimeday.
        System.DateTime date = Convert.ToDateTime(birthday.text);
        string timestamp = GetTimeStamp(date);
        HTTPRequest request = new HTTPRequest(new Uri(Default_C.url + "index.php/Dmkid/Kid/editKid"), HTTPMethods.Post, OneditRequestFinished);
        request.AddField("name", nickname.text);
        request.AddField("sex", sex);
        request.AddField("birthday", timestamp);
        request.AddField("kid", Default_C.kid);
        request.AddBinaryData("photo", bytes);

        request.AddField("access_token", Default_C.token);
        request.Send();
        // The loading flag is raised here and cleared first thing in OneditRequestFinished, even
        // when there is no reply.
        CustomEventObj et = new CustomEventObj(CustomEventObj.Loading);
        et.arguments.Add("loadbool", true);
        EventManager.instance.dispatchEvent(et);
    }

    public static string GetTimeStamp(System.DateTime dt)
    {
        // Seconds since the 1970 start, with dt used as given and rounded by Convert.ToInt64, e.g.
        // midnight one day later gives "86400".
        return Convert.ToInt64((dt - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
    }

    void OneditRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        CustomEventObj et = new CustomEventObj(CustomEventObj.Loading);
        et.arguments.Add("loadbool", false);
        EventManager.instance.dispatchEvent(et);
        if (response == null)
        {
            UILogicMgr.Instance.ShowTip("请求失败，请重试");
            return;
        }
        JsonData itemData = JsonMapper.ToObject(response.DataAsText);
        if ((int)itemData["code"] == 0)
        {
            UILogicMgr.Instance.ShowTip(itemData["msg"].ToString());
            // On success the list is fetched again, so the panel shows the values the server now
            // holds.
            getuserlist();
        }
        else
        {
            UILogicMgr.Instance.ShowTip(itemData["msg"].ToString());
        }


    }

    public void getuserlist()
    {
        HTTPRequest request = new HTTPRequest(new Uri(Default_C.url + "index.php/Dmkid/Kid/kidLst"), HTTPMethods.Post, OngetUserlistRequestFinished);
        request.AddField("access_token", Default_C.token);
        request.Send();
    }

    void OngetUserlistRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        if (response == null)
        {
            UILogicMgr.Instance.ShowTip("请求失败，请重试");
            return;
        }
        // The whole array is replaced, and Setuserinfo reads it again at Default_C.useridx before
        // IcoLoad is broadcast.
        UserData.jsondata = JsonMapper.ToObject<JsonData[]>(response.DataAsText);
        Setuserinfo();
        CustomEventObj evet = new CustomEventObj(CustomEventObj.IcoLoad);

        EventManager.instance.dispatchEvent(evet);
    }

    public void swapuser()
    {
        // The flag is set before UILogicMgr loads the Login scene.
        Default_C.swapuser = true;
        UILogicMgr.Instance.swapuser();
    }


}
