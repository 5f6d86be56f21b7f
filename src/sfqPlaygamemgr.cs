/*
 * Drives a course screen. Awake loads the course name, introduction, per-theme picture counts,
 * theme names, icons and the flat picture list JX from the course save file. It fills the
 * introduction texts, builds one button per theme and loads the course song into this object's
 * AudioSource. lvshow switches the visible panel. On panel 2, fxhjbtnchang picks a theme and
 * jxdgliftbtn steps through its pictures, using the theme's offset into JX. backmian and
 * gobackmian return to the Main scene with Global.isclassback set to 1 or 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using RENRITIA.Common;
using RENRITIA.Framwork;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using RENRITIA.UILogic;

public class sfqPlaygamemgr : MonoBehaviour
{
    [SerializeField]
    private GameObject[] sclist; //播放界面phb
    [SerializeField]
    private Transform Liftbtnlist; //选择按钮phb
    [SerializeField]
    private GameObject jxdgliftlist; //是否显示选择
    [SerializeField]
    private GameObject jxdgl, jxdgr;
    [SerializeField]
    private sfqmenu menu;
    private string CourseName; //课程名字
    private string CourseIntroduction; //课程简介
    private int[] SyllabusIntarr; //主题课数量
    private string[] SyllabusBtnList; //主题课的按钮名称
    private Texture[] SyllabusTextureList; //主题按钮图片
    private Texture[] JX; //主题课的图片list
    private string jxdgzero; //第一个主题的名称
    /// <summary>
    /// Static, so it keeps its value across instances. fxhjbtnchang sets it to 0 whenever a theme
    /// is chosen.
    /// </summary>
    private static int Syllabusindex; //主题的次数索引
    /// <summary>
    /// Index of the chosen theme in SyllabusIntarr.
    /// </summary>
    private int listindex; //主题数量的list索引
    private void Awake()
    {
        StartCoroutine(loades());
    }
    IEnumerator loades()
    {
        string fname = Default_C.coursefilename;
        //课程名称
        CourseName = ES2.Load<string>(fname + "?tag=CourseName");
        // Shares the course name through Default_C.
        Default_C.CourseName = CourseName;
        //简介
        CourseIntroduction = ES2.Load<string>(fname + "?tag=CourseIntroduction");
        //主题个数List
        SyllabusIntarr = ES2.LoadArray<int>(fname + "?tag=SyllabusIntarr");
        //主题名称List
        SyllabusBtnList = ES2.LoadArray<string>(fname + "?tag=SyllabusBtnList");
        //主题图标List
        SyllabusTextureList = ES2.LoadArray<Texture>(fname + "?tag=SyllabusTextureList");
        //主题课图片List
        JX = ES2.LoadArray<Texture>(fname + "?tag=JX");
        ktjj();
        jxdg();
        // The song name comes from the course file name: "abc.txt" becomes "abcgqtzsong.OGG".
        StartCoroutine(loadaudio(Default_C.coursefilename.Replace(".txt", "gqtzsong.OGG"), "gqtzsong"));
        yield break;
    }
    //加载课程音频
    public IEnumerator loadaudio(string pathname, string ac)
    {
        // Reads the file from persistentDataPath through a file URL, and the clip is assigned only
        // after the load finishes.
        WWW www = new WWW("file:///" + Application.persistentDataPath + "/" + pathname);
        yield return www;
        gameObject.GetComponent<AudioSource>().clip = www.GetAudioClip();
        www.Dispose();
    }
    //课堂简介界面 课程名称填充 简介填充
    private void ktjj()
    {
        GameObject.Find("MainCanvas/gamemanager/ketanjianjie/feiting/Image/Image/ketangmingcheng").GetComponent<Text>().text = CourseName;
        GameObject.Find("MainCanvas/gamemanager/ketanjianjie/feiting/Image/jianjieText").GetComponent<Text>().text = CourseIntroduction;
    }

	//主题课按钮生产 和 第一主题名字 获取
    private void jxdg()
    {
        Transform objlist = GameObject.Find("MainCanvas/gamemanager/jiaoxuedagang/Liftbtnlist").GetComponent<Transform>();

        // Each button is a copy of the Liftbtnlist prefab, labelled with the theme name and named
        // "jxdg". jxdgzero stays unset when there are no themes.
        for (int i = 0; i < SyllabusBtnList.Length; i++)
        {
            if (i == 0)
            {
                jxdgzero = SyllabusBtnList[0];
            }
            Transform obj = Instantiate(Liftbtnlist);
            obj.SetParent(objlist, false);
            obj.transform.Find("Text").GetComponent<Text>().text = SyllabusBtnList[i];
            obj.name = "jxdg";
        }
    }


    //主菜单界面切换
    public void lvshow(int lv)
    {
        // lv indexes sclist directly, while the menu's text colour uses lv - 1.
        menu.settextcolor(lv - 1);
        reset();
        sclist[lv].SetActive(true);
        Global.showgame = lv;
        Debug.Log(lv);
        switch (lv)
        {
            case 2:
                UILogicMgr.Instance.OnUserLogPostRequest(Default_C.jlname+"_" +Default_C.jllumestr+"_"+Default_C.jlcoursestr, "主题教学");
                // Panel 2 opens on the first theme, so SyllabusBtnList must not be empty here.
                fxhjbtnchang(SyllabusBtnList[0], "jxdg");//主题教学按钮生产过程
                BroadcastMessage("swappic", SyllabusBtnList[0]);
                break;
            case 3:
                UILogicMgr.Instance.OnUserLogPostRequest(Default_C.jlname + "_" + Default_C.jllumestr + "_" + Default_C.jlcoursestr, "歌曲弹奏");
                break;
        }
    }
    
    //主题课 主题切换
    public void jxdgliftbtn(int index)
    {

        // Both arrows start visible, and the checks below hide the one at an end.
        jxdgl.SetActive(true);
        jxdgr.SetActive(true);
        int nums = 0;
        // nums sums the picture counts of the earlier themes, giving the theme's start in JX. With
        // counts {3,2}, theme 1 at position 1 shows JX[4], and the right arrow hides.
        int maxnums = SyllabusIntarr[listindex];
        for (int i = 0; i < listindex; i++)
        {
            nums += SyllabusIntarr[i];
        }
        // Syllabusindex + index is the new position within the current theme. The left arrow hides
        // at 0 and the right arrow at the last picture, maxnums - 1 (both for one picture).
        if (Syllabusindex + index == 0)
        {
            jxdgl.SetActive(false);
        }
        if (Syllabusindex + index == maxnums - 1)
        {
            jxdgr.SetActive(false);
        }
        Syllabusindex += index;
        Texture2D tp = (Texture2D)JX[nums + Syllabusindex];
        sclist[2].GetComponent<Image>().sprite = Sprite.Create(tp, new Rect(0, 0, tp.width, tp.height), new Vector2(0.5f, 0.5f));
    }
    //主题课界面 按钮点击 显示图大图
    public void fxhjbtnchang(string text, string btnname)
    {
        // Every theme whose name equals text is handled, so with repeated names the last match
        // decides.
        for (int i = 0; i < SyllabusBtnList.Length; i++)
        {
            if (SyllabusBtnList[i] == text)
            {
                Texture2D tp = (Texture2D)SyllabusTextureList[i];
                sclist[2].GetComponent<Image>().sprite = Sprite.Create(tp, new Rect(0, 0, tp.width, tp.height), new Vector2(0.5f, 0.5f));
                // Themes with pictures show the arrow list and open at their first picture.
                // Themes without pictures reset both indices.
                if (SyllabusIntarr[i] > 0)
                {
                    jxdgliftlist.SetActive(true);
                    listindex = i;
                    Syllabusindex = 0;
                    // A step of 0 only places the arrows and replaces the icon with the theme's
                    // first picture.
                    jxdgliftbtn(0);
                }
                else
                {
                    jxdgliftlist.SetActive(false);
                    listindex = 0;
                    Syllabusindex = 0;
                }
            }
        }
        // After 0.2 seconds, swappic is broadcast to this object and its children.
        StartCoroutine(WaitAndSwapPic(0.2F, text));              //更换主题课成功 切换主题课图片
    }
    //玩法界面切换过程
    public void reset()
    {
        for (int i = 0; i < sclist.Length; i++)
        {
            sclist[i].SetActive(false);
        }
    }
    /// <summary>
    /// 更换主题课大图
    /// </summary>
    /// <param name="waitTime">等待0.2秒</param>
    /// <param name="text1">传入当前选择主题课名称</param>
    /// <returns></returns>
    IEnumerator WaitAndSwapPic(float waitTime, string text1)
    {
        yield return new WaitForSeconds(waitTime);
        BroadcastMessage("swappic", text1);
    }
    /// <summary>
    /// 返回课堂玩法界面
    /// </summary>
    public void backmian()
    {
        // The value 1 here and 2 in gobackmian is the only difference between the two methods.
        Global.isclassback = 1;
        SceneManager.LoadScene("Main");
    }
    /// <summary>
    /// 返回主菜单界面
    /// </summary>
    public void gobackmian()
    {
        Global.isclassback = 2;
        SceneManager.LoadScene("Main");
    }


}
