/*
 * Asks the server for the volumes of course Default_C.ctid and lists the courses of the first
 * volume. getcourserlist posts the token and ctid, then sends a Loading event with loadbool true.
 * The reply callback parses a JSON array into UserData.courselistjsondata and stores the first
 * volume's name and volume name. It then resets coursevolume to 0, sizes and refreshes the list to
 * that volume's courses, and sends Loading with loadbool false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using LitJson;
using RENRITIA.Common;

/// <summary>
/// Main screen: fetches the volumes of the chosen course and fills the course list.
/// </summary>
public class MainMgr : MonoBehaviour {

    [SerializeField]
    private LoopVerticalScrollRect courselist;

    //取课程列表
    public void getcourserlist()
    {
        Debug.Log(Default_C.ctid);
        HTTPRequest request = new HTTPRequest(new Uri(Default_C.url + "index.php/Dmkid/Course/courseLst"), HTTPMethods.Post, OncourselistRequestFinished);
        request.AddField("access_token", Default_C.token);
        request.AddField("ctid", Default_C.ctid);
        request.Send();
        CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
        loadevt.arguments.Add("loadbool", true);
        EventManager.instance.dispatchEvent(loadevt);
    }

    //课程列表返回
    void OncourselistRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        Debug.Log(response.DataAsText);
        UserData.courselistjsondata = JsonMapper.ToObject<JsonData[]>(response.DataAsText);
        Default_C.coursevolume = 0;
        // The reply must be a non-empty array: index 0 is the volume shown first, in step with
        // coursevolume 0.
        Default_C.jlname = UserData.courselistjsondata[0]["name"].ToString();
        Default_C.jllumestr = UserData.courselistjsondata[0]["volume_name"].ToString();
        courselist.totalCount = UserData.courselistjsondata[0]["courses"].Count;
        courselist.RefreshCells();
        CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
        loadevt.arguments.Add("loadbool", false);
        EventManager.instance.dispatchEvent(loadevt);
    }
}
