using System;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using LitJson;
using RENRITIA.Common;
using RENRITIA.UILogic;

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
        CustomEventObj loadevt = new CustomEventObj(CustomEventObj.Loading);
        loadevt.arguments.Add("loadbool", false);
        EventManager.instance.dispatchEvent(loadevt);
        JsonData[] jdd;
        try
        {
            Debug.Log(response.DataAsText);
            jdd = JsonMapper.ToObject<JsonData[]>(response.DataAsText);
        }
        catch (Exception)
        {
            // An error reply is an object {"code":1,"msg":...}, not the array of volumes.
            UILogicMgr.Instance.ShowTip("获取课程列表失败");
            return;
        }
        UserData.courselistjsondata = jdd;
        Default_C.coursevolume = 0;
        if (jdd.Length == 0)
        {
            courselist.totalCount = 0;
            courselist.RefreshCells();
            UILogicMgr.Instance.ShowTip("暂无课程");
            return;
        }
        Default_C.jlname = jdd[0]["name"].ToString();
        Default_C.jllumestr = jdd[0]["volume_name"].ToString();
        // RefreshCells re-sends every index, so the cells show the new course even when the count
        // is unchanged.
        courselist.totalCount = jdd[0]["courses"].Count;
        courselist.RefreshCells();
    }
}
