// Stand-in for the ShareSDK sign-in service (a plain stand-in, not a rebuild): Authorize answers
// Success, and GetUserInfo answers Success with the WeChat openid of the field `openid` (set by the
// scene; its default comes from the environment variable WECHAT_OPENID). Answers come in a later
// frame, as the real service answers asynchronously.
using System;
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        WeChat = 22
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler showUserHandler;

        public string openid = Environment.GetEnvironmentVariable("WECHAT_OPENID") ?? "wechat-openid-1";

        int reqID;

        public int Authorize(PlatformType platform)
        {
            int id = ++reqID;
            Engine.Post(() => authHandler?.Invoke(id, ResponseState.Success, platform, new Hashtable()));
            return id;
        }

        public int GetUserInfo(PlatformType platform)
        {
            int id = ++reqID;
            var data = new Hashtable { { "openid", openid } };
            Engine.Post(() => showUserHandler?.Invoke(id, ResponseState.Success, platform, data));
            return id;
        }
    }
}
