/*
 * Runs a course page. Awake may swap the video path, then loades reads the ES2 course file named
 * by Default_C.coursefilename: its name, introduction, syllabus titles, page counts, images and
 * game settings. It starts loading both songs when SongIsAudio is set, fills the introduction
 * texts and clones one button per title. lvshow switches the visible section and posts a usage
 * log. fxhjbtnchang shows an entry's image and arrows, and jxdgliftbtn pages through JX.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using UnityEngine.SceneManagement;

public class playgamemgr : MonoBehaviour
{



    [SerializeField]
    menu menu;

    [SerializeField]
    MediaPlayer mp;

    //课堂切换板块
    [SerializeField]
    GameObject[] sclist;

    //四大游戏列表
    [SerializeField]
    GameObject[] gamelist;

    [SerializeField]
    Transform Liftbtnlist;

    [SerializeField]
    GameObject fxhjliftlist;
    [SerializeField]
    GameObject fxhjl;
    [SerializeField]
    GameObject fxhjr;

    [SerializeField]
    GameObject jxdgliftlist;
    [SerializeField]
    GameObject jxdgl;
    [SerializeField]
    GameObject jxdgr;
    [SerializeField]
    GameObject audiobtnlist;

    //载入信息
    string CourseName;
    string CourseIntroduction;
    int[] SyllabusIntarr;
    string[] SyllabusBtnList;
    Texture[] SyllabusTextureList;
    Texture[] JX;

    //开心一刻信息
    public bool SongIsAudio;
    public AudioClip SongFast;
    public AudioClip SongSlow;
    int Gametype;
    public int GamePicOptions;

    int listindex;


    /// <summary>
    /// Static, so this field and the two below outlive the object and keep their values when the
    /// scene loads again.
    /// </summary>
    static int ReviewProcessindex;

    static int Syllabusindex;

    static int startindex;

    string jxdgzero;

    int fxisplay;
    int gqisplay;


    void Awake()
    {
        //更换视频路径

        if (RENRITIA.Common.Default_C.vediourl.Length > 0)
        {
            // The path is replaced only when vediourl is not empty. Otherwise the serialized path
            // stays.
            mp.m_VideoPath = RENRITIA.Common.Default_C.vediourl;
       
        }

         // loades does not yield before its end, so all reads and UI setup finish inside Awake.
         // Only the song loads continue over later frames.
         StartCoroutine(loades());
 
    }

    IEnumerator loades()
    {
        string allpath = RENRITIA.Common.Default_C.coursefilename;
        

        //载入文件
        CourseName = ES2.Load<string>(allpath + "?tag=CourseName");
        RENRITIA.Common.Default_C.CourseName = CourseName;
        PlayerPrefs.SetString(Global.classroomname + Global.classid + "lastlecturename", CourseName);

        CourseIntroduction = ES2.Load<string>(allpath + "?tag=CourseIntroduction");
        SyllabusIntarr = ES2.LoadArray<int>(allpath + "?tag=SyllabusIntarr");
        SyllabusBtnList = ES2.LoadArray<string>(allpath + "?tag=SyllabusBtnList");
        SyllabusTextureList = ES2.LoadArray<Texture>(allpath + "?tag=SyllabusTextureList");

        JX = ES2.LoadArray<Texture>(allpath + "?tag=JX");

        //开心一刻载入
        SongIsAudio = ES2.Load<bool>(allpath + "?tag=SongIsAudio");



        Gametype = ES2.Load<int>(allpath + "?tag=Gametype");
        GamePicOptions = ES2.Load<int>(allpath + "?tag=GamePicOptions");

        Debug.Log("音频快是否有：" + SongIsAudio);

        if (SongIsAudio)
        {
            string path = RENRITIA.Common.Default_C.coursefilename;

            //快的开心一刻音频
            Debug.Log(path.Replace(".txt", "songfast.ogg"));
            // The name is built by replacing .txt, so lesson1.txt becomes lesson1songfast.OGG,
            // read relative to persistentDataPath.
            StartCoroutine(loadaudio(path.Replace(".txt", "songfast.OGG"), "SongFast"));


            //慢的开心一刻音频
            StartCoroutine(loadaudio(path.Replace(".txt", "songslow.OGG"), "SongSlow"));


        }
        ktjj();
        jxdg();
        Debug.Log("加载完毕");
        yield break;

    }
    //开心一刻音乐版载入
    public IEnumerator loadaudio(string pathname, string ac)
    {

        WWW www = new WWW("file:///" + Application.persistentDataPath + "/" + pathname);
      
        yield return www;

        // Any tag other than SongFast fills SongSlow.
        if (ac == "SongFast")
        {
            SongFast = www.GetAudioClip();
        }
        else
        {

            SongSlow = www.GetAudioClip();
        }
        www.Dispose();

    }





    //课堂简介的初始化
    void ktjj()
    {
        // GameObject.Find returns only active objects, so these paths must exist and be active
        // when this runs.
        GameObject.Find("MainCanvas/gamemanager/ketanjianjie/feiting/Image/Image/ketangmingcheng").GetComponent<Text>().text = CourseName;
        GameObject.Find("MainCanvas/gamemanager/ketanjianjie/feiting/Image/jianjieText").GetComponent<Text>().text = CourseIntroduction;

    }

    void jxdg()
    {
        Transform cParentNode = GameObject.Find("MainCanvas/gamemanager/jiaoxuedagang/Liftbtnlist").GetComponent<Transform>();
      
        // One button is made per title, in stored order. Each is named jxdg, the name
        // liftbtnitemevent passes back.
        for (int i = 0; i < SyllabusBtnList.Length; i++)
        {
            if (i == 0)
            {
                jxdgzero = SyllabusBtnList[0];
            }


            Transform btnitem = GameObject.Instantiate(Liftbtnlist);
            btnitem.SetParent(cParentNode, false);

            btnitem.transform.Find("Text").GetComponent<Text>().text = SyllabusBtnList[i];
            btnitem.name = "jxdg";

        }
    }


    void isaudio()
    {
        if (SongIsAudio)
        {
            GameObject.Find("MainCanvas/gamemanager/gequtanzou/Rightbtnlist").SetActive(true);

        }
    }


    void gametypeopt()
    {
        // Gametype indexes gamelist directly, so it must be below the array's length.
        gamelist[Gametype].SetActive(true);


    }



    public void lvshow(int lv)
    {
        // Menu entries are numbered one lower than the sections.
        this.menu.settextcolor(lv - 1);
        startindex = lv;
        reset();
        sclist[lv].SetActive(true);

        Global.showgame = lv;
        Global.gamecode = Gametype;
        Global.gameopt = GamePicOptions;



        switch (lv)
        {

            case 1:
                // Section 1 opens on the first syllabus entry and highlights its button at once,
                // without waiting for the delayed broadcast.
                fxhjbtnchang(SyllabusBtnList[0], "jxdg");
                
                BroadcastMessage("swappic", SyllabusBtnList[0]);
                RENRITIA.UILogic.Singleton<RENRITIA.UILogic.UILogicMgr>.Instance.OnUserLogPostRequest(RENRITIA.Common.Default_C.jlname+"_"+RENRITIA.Common.Default_C.jllumestr+"_"+RENRITIA.Common.Default_C.jlcoursestr, "教学大纲");
                break;
            case 3:
                RENRITIA.UILogic.Singleton<RENRITIA.UILogic.UILogicMgr>.Instance.OnUserLogPostRequest(RENRITIA.Common.Default_C.jlname + "_" + RENRITIA.Common.Default_C.jllumestr + "_" + RENRITIA.Common.Default_C.jlcoursestr, "歌曲弹奏");

                break;

            case 4:
                RENRITIA.UILogic.Singleton<RENRITIA.UILogic.UILogicMgr>.Instance.OnUserLogPostRequest(RENRITIA.Common.Default_C.jlname + "_" + RENRITIA.Common.Default_C.jllumestr + "_" + RENRITIA.Common.Default_C.jlcoursestr, "开心一刻");
                gametypeopt();



                break;
        }


    }






    public void reset()
    {
        for (int i = 0; i < sclist.Length; i++)
        {

            sclist[i].SetActive(false);


        }


    }
    //教学大纲的按钮处理
    public void jxdgliftbtn(int index)
    {

        jxdgl.SetActive(true);
        jxdgr.SetActive(true);

        //计算大纲长度
        int allcount = 0;
        // allcount sums the page counts before the current entry to give that entry's first page
        // in JX. With SyllabusIntarr {0, 3, 2} and listindex 2, allcount is 3 and the pages are
        // JX[3] and JX[4].
        int pagecount = SyllabusIntarr[listindex];
        for (int i = 0; i < listindex; i++)
        {

            allcount = allcount + SyllabusIntarr[i];


        }

        // Arrows are chosen before Syllabusindex is updated, so the page being moved to decides
        // which arrow hides (both on a one-page entry).
        if (Syllabusindex + index == 0)
        {
            jxdgl.SetActive(false);
        }
        if (Syllabusindex + index == pagecount - 1)
        {
            jxdgr.SetActive(false);
        }
        // index is a step: 0 keeps the current page and +1 or -1 moves. In that example, a +1 step
        // from page 0 hides the right arrow and shows JX[4].
        Syllabusindex += index;
        Texture2D tmp2d = (Texture2D)JX[allcount + Syllabusindex];
        // JX entries must be Texture2D for the cast. The sprite covers the whole texture, with a
        // centred pivot, at 100 pixels per unit.
        sclist[1].GetComponent<Image>().sprite = Sprite.Create(tmp2d, new Rect(0, 0, tmp2d.width, tmp2d.height), new Vector2(0.5f, 0.5f), 100f);

    }


    //开心一刻按钮处理
    public void fxhjbtnchang(string text, string btnname)
    {
        // Every title equal to text is handled, so with duplicate titles the last one wins. If no
        // title matches, the picture stays unchanged.
        for (int i = 0; i < SyllabusBtnList.Length; i++)
        {
            if (SyllabusBtnList[i] == text)
            {
                Debug.Log(i);
                Texture2D tmp2d = (Texture2D)SyllabusTextureList[i];
                sclist[1].GetComponent<Image>().sprite = Sprite.Create(tmp2d, new Rect(0, 0, tmp2d.width, tmp2d.height), new Vector2(0.5f, 0.5f), 100f);

                // For entries with pages, jxdgliftbtn(0) replaces the title image with the entry's
                // first JX page.
                if (SyllabusIntarr[i] > 0)
                {
                    jxdgliftlist.SetActive(true);
                    listindex = i;
                    // A newly chosen entry opens on its first sub-page.
                    Syllabusindex = 0;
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

        // The highlight broadcast runs after 0.2 seconds and reaches swappic on this object and
        // its children.
        StartCoroutine(WaitAndSwapPic(0.2f, text));

    }

    IEnumerator WaitAndSwapPic(float waitTime, string text1)
    {
        yield return new WaitForSeconds(waitTime);

        BroadcastMessage("swappic", text1);

    }




    public void backmian()
   {
        // Both methods load Main and differ only in isclassback: 1 here and 2 below.
        Global.isclassback = 1;
        SceneManager.LoadScene("Main");
    }

    public void gobackmian()
    {
        Global.isclassback = 2;
        SceneManager.LoadScene("Main");
    }
}
