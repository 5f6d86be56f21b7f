/*
 * Switches the login screen between the login form (lg), the password form (wj), the WeChat view
 * and the user list. login and wjmm hide both forms, show one, move the two tab buttons and give
 * the active tab the highlight material. loginover hides the forms, the Login and Reset children
 * and WeChat before one of the later views is shown. Start picks the initial view from a
 * PlayerPrefs key and the Default_C flags.
 */
using System;
using RENRITIA.Common;
using UnityEngine;
using UnityEngine.UI;

public class LoginMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject lg;

    [SerializeField]
    private GameObject wj;

    [SerializeField]
    private GameObject wechat;

    [SerializeField]
    private GameObject userlist;

    [SerializeField]
    private Material ml;

    [SerializeField]
    private Image[] btnlist;

    [SerializeField]
    private LoopHorizontalScrollRect lhs;

    [SerializeField]
    private Text tipstext;

    void Start()
    {
        // Without a saved "type" key the login form is shown. When OneLogin is set, the swapuser
        // flag then chooses between the user list and the login form.
        if (!PlayerPrefs.HasKey("type"))
        {
            login();
        }
        // DateTime.Today has a midnight time part, and ToString formats it with the current
        // culture.
        tipstext.text=DateTime.Today.ToString();
        Debug.Log(Default_C.swapuser);
        if (Default_C.OneLogin)
        {
            if (Default_C.swapuser) { setuserlist(); } else { login(); }
        }
    }

    public void login()
    {
        reset();
        lg.SetActive(true);
        // The active tab is shifted to x -132.5 and the other to -69.9; wjmm swaps these two
        // positions.
        btnlist[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(-132.5f, 85.7999f);
        btnlist[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(-69.9f, -38f);
        setchange(0);
    }
    public void wjmm()
    {
        reset();
        wj.SetActive(true);
        btnlist[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(-69.9f, 85.7999f);
        btnlist[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(-132.5f, -38f);
        setchange(1);
    }

    /// <summary>
    /// a must be 0 or 1: b = |a - 1| picks the other tab, so a = 1 gives b = 0. Only the active tab
    /// keeps the material.
    /// </summary>
    void setchange(int a)
    {
        int b = Math.Abs(a - 1);
        btnlist[a].material = ml;
        btnlist[b].material = null;
    }

    void reset()
    {
        lg.SetActive(false);
        wj.SetActive(false);
    }

    void loginover()
    {
        lg.SetActive(false);
        wj.SetActive(false);
        // Looked up under this object, since GameObject.Find skips them once they are inactive.
        transform.Find("Login").gameObject.SetActive(false);
        transform.Find("Reset").gameObject.SetActive(false);
        wechat.SetActive(false);
    }

    public void setwechat()
    {
        loginover();
        wechat.SetActive(true);
    }

    public void setuserlist()
    {
        loginover();
        userlist.SetActive(true);
        Invoke("Wati",0.3f);     //LoginUserList
    }

    /// <summary>
    /// Runs 0.3 s after the user list is activated and asks its listeners to fill it.
    /// </summary>
    void Wati()
    {
        EventManager.instance.dispatchEvent(new CustomEventObj(CustomEventObj.LoginUserList));
    }

}
