/*
 * Drives one course screen whose content comes from the ES2 file named in
 * Default_C.coursefilename. Awake loads the course name, introduction, syllabus entries with their
 * pictures and sub-pages, the song picture and optional song audio, and the encouraged entries
 * with pictures and audio names, then fills the intro texts and builds one button per syllabus and
 * encouraged entry. lvshow switches among the section objects in sclist; fxhjbtnchang draws the
 * chosen entry and, for syllabus entries with sub-pages, hands off to jxdgliftbtn, the two sharing
 * listindex and Syllabusindex. backmian and gobackmian store a return flag in Global.isclassback
 * and reload the Main scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using RENRITIA.UILogic;

public class FZGplaygamemgr : MonoBehaviour {

    [SerializeField] private fzgmenu menu;

    [SerializeField] private GameObject[] sclist;//场景list

    [SerializeField] private GameObject[] gamelist;//game list

    [SerializeField] private Transform Liftbtnlist;

    [SerializeField] private GameObject jxdgliftlist;

    [SerializeField] private GameObject jxdgl, jxdgr;

    [SerializeField] private GameObject audiobtnlist;

    [SerializeField] private GameObject gudongaudio;

    [SerializeField] private GameObject guwuheyiaudio;


    private string CourseName;

    private string CourseIntroduction;

    private int[] SyllabusIntarr;

    private string[] SyllabusBtnList;

    private Texture[] SyllabusTextureList;

    private Texture[] JX;

    public bool SongIsAudio;

    private Texture2D SongTexture;//欢乐节奏

    public AudioClip Song;//欢乐节奏

    private int[] Encouragedintarr;

    private string[] EncouragedBtnlist;

    private Texture[] EncouragedTextureList;//鼓舞合奏

    private string[] EncouragedAudiolist;//鼓舞合奏

    /// <summary>
    /// Index of the selected entry in the syllabus or encouraged list; jxdgliftbtn uses it to find
    /// that entry's pages in JX.
    /// </summary>
    private int listindex;

    private static int ReviewProcessindex;//子场景

    /// <summary>
    /// Static, so these keep their values across scene loads; fxhjbtnchang resets Syllabusindex
    /// before paging starts.
    /// </summary>
    private static int Syllabusindex;//主题教学

    private static int startindex;//第几个场景;

    private string fxhjzero;//fxhj当前button

    private string jxdgzero;

    private string Encouraged;

    private int fxisplay, gqisplay;

    void Awake()
    {
        StartCoroutine(loades());
    }

    /// <summary>
    /// Every ES2 call here returns synchronously and the coroutine ends without yielding, so all
    /// fields except Song are set before Awake returns.
    /// </summary>
    IEnumerator loades()
    {
        string fname = RENRITIA.Common.Default_C.coursefilename;

        CourseName = ES2.Load<string>(fname + "?tag=CourseName");
        RENRITIA.Common.Default_C.CourseName = CourseName;
        // Remembers the last opened course name per classroom and class, under the key
        // classroomname + classid + "lastlecturename".
        PlayerPrefs.SetString(Global.classroomname + Global.classid + "lastlecturename", CourseName);
        CourseIntroduction = ES2.Load<string>(fname + "?tag=CourseIntroduction");
        SyllabusIntarr = ES2.LoadArray<int>(fname + "?tag=SyllabusIntarr");
        SyllabusBtnList = ES2.LoadArray<string>(fname + "?tag=SyllabusBtnList");
        SyllabusTextureList = ES2.LoadArray<Texture>(fname + "?tag=SyllabusTextureList");
        JX = ES2.LoadArray<Texture>(fname + "?tag=JX");
        SongIsAudio = ES2.Load<bool>(fname + "?tag=SongIsAudio");
        SongTexture = ES2.Load<Texture2D>(fname + "?tag=SongTexture");

        Encouragedintarr = ES2.LoadArray<int>(fname + "?tag=Encouragedintarr");
        EncouragedBtnlist = ES2.LoadArray<string>(fname + "?tag=EncouragedBtnlist");
        EncouragedTextureList = ES2.LoadArray<Texture>(fname + "?tag=EncouragedTextureList");
        EncouragedAudiolist = ES2.LoadArray<string>(fname + "?tag=EncouragedAudiolist");
        Debug.Log(SongIsAudio);
        if (SongIsAudio)
        {
            string path = RENRITIA.Common.Default_C.coursefilename;
            // Example: "fzgvolume1course2.txt" becomes "fzgvolume1course2song.OGG", read from
            // persistentDataPath.
            path = path.Replace(".txt", "song.OGG");
            StartCoroutine(loadaudio(path));
        }
        ktjj();
        jxdg();
        Enc();
        yield break;
    }

    /// <summary>
    /// Song stays null until the file request finishes; nothing here waits for it.
    /// </summary>
    public IEnumerator loadaudio(string pathname)
    {
        WWW www = new WWW("file:///" + Application.persistentDataPath + "/" + pathname);
        yield return www;
        Song = www.GetAudioClip();
    }

    void ktjj()
    {
        GameObject.Find("MainCanvas/gamemanager/ketanjianjie/feiting/Image/Image/ketangmingcheng").GetComponent<Text>().text = CourseName;
        GameObject.Find("MainCanvas/gamemanager/ketanjianjie/feiting/Image/jianjieText").GetComponent<Text>().text = CourseIntroduction;
    }

    void jxdg()
    {
        Transform lift = GameObject.Find("MainCanvas/gamemanager/jiaoxuedagang/Liftbtnlist").GetComponent<Transform>();
        // jxdgzero keeps the first entry name; an empty list adds no buttons.
        for (int i = 0; i < SyllabusBtnList.Length; i++)
        {
            if (i == 0)
            {
                jxdgzero = SyllabusBtnList[0];
            }

            // Each entry clones the Liftbtnlist template; SetParent with false keeps the clone's
            // local layout instead of its world position.
            Transform liftbtn = Instantiate(Liftbtnlist);
            liftbtn.SetParent(lift, false);
            liftbtn.transform.Find("Text").GetComponent<Text>().text = SyllabusBtnList[i];
            liftbtn.name = "jxdg";
        }
    }

    void Enc()
    {
        Transform lift = GameObject.Find("MainCanvas/gamemanager/guwuheyi/Liftbtnlist").GetComponent<Transform>();
        for (int i = 0; i < EncouragedBtnlist.Length; i++)
        {
            if (i == 0)
            {
                Encouraged = EncouragedBtnlist[0];
            }

            Transform liftbtn = Instantiate(Liftbtnlist);
            liftbtn.SetParent(lift, false);
            liftbtn.transform.Find("Text").GetComponent<Text>().text = EncouragedBtnlist[i];
            liftbtn.name = "Encouraged";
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

    }

    /// <summary>
    /// lv indexes sclist directly while the menu uses lv - 1; every section is hidden before
    /// sclist[lv] is shown. Sections 2 and 4 log use and show their first entry, section 3 needs
    /// SongTexture to be loaded, and other values only switch the section.
    /// </summary>
    public void lvshow(int lv)
    {
        menu.settextcolor(lv - 1);
        startindex = lv;
        reset();
        sclist[lv].SetActive(true);
        Global.showgame = lv;
        Debug.Log(lv);

        switch (lv)
        {
            case 2://jx
                {
                    // The log key joins three Default_C values with underscores and is sent with
                    // the section label.
                    Singleton<UILogicMgr>.Instance.OnUserLogPostRequest(RENRITIA.Common.Default_C.jlname + "_" + RENRITIA.Common.Default_C.jllumestr + "_" + RENRITIA.Common.Default_C.jlcoursestr, "主题教学");
                    fxhjbtnchang(SyllabusBtnList[0], "jxdg");
                    BroadcastMessage("swappic", SyllabusBtnList[0]);
                }
                break;
            case 3://fx
                {
                    Singleton<UILogicMgr>.Instance.OnUserLogPostRequest(RENRITIA.Common.Default_C.jlname + "_" + RENRITIA.Common.Default_C.jllumestr + "_" + RENRITIA.Common.Default_C.jlcoursestr, "欢乐节奏");
                    // Sprite.Create with the full texture rect and a centre pivot turns the loaded
                    // song picture into the section background.
                    sclist[3].GetComponent<Image>().sprite = Sprite.Create(SongTexture, new Rect(0, 0, SongTexture.width, SongTexture.height), new Vector2(0.5f, 0.5f));
                }
                break;
            case 4://hj
                {
                    Singleton<UILogicMgr>.Instance.OnUserLogPostRequest(RENRITIA.Common.Default_C.jlname + "_" + RENRITIA.Common.Default_C.jllumestr + "_" + RENRITIA.Common.Default_C.jlcoursestr, "快乐鼓手");
                    fxhjbtnchang(EncouragedBtnlist[0], "Encouraged");
                    BroadcastMessage("swappic", EncouragedBtnlist[0]);
                }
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

    //教学大纲
    public void jxdgliftbtn(int index)
    {
        // index is the step, -1, 0 or +1. The new position is checked before it is stored, and the
        // left or right arrow is hidden at either end (both for one page). Example: with pagecount
        // = 4, stepping from 2 by +1 reaches 3, which equals pagecount - 1, so the right arrow is
        // hidden.
        jxdgl.SetActive(true);
        jxdgr.SetActive(true);
        // JX stores the pages of all syllabus entries end to end; allcount sums the page counts of
        // earlier entries. Example: SyllabusIntarr {0, 3, 2} and listindex 2 give allcount 3, so
        // page 1 is JX[4].
        int allcount = 0;
        int pagecount = SyllabusIntarr[listindex];

        for (int i = 0; i < listindex; i++)
        {
            allcount += SyllabusIntarr[i];
        }

        if (Syllabusindex + index == 0)
        {
            jxdgl.SetActive(false);
        }
        if (Syllabusindex + index == pagecount - 1)
        {
            jxdgr.SetActive(false);
        }
        Syllabusindex += index;

        // The cast needs each JX entry to be a Texture2D. The page is drawn on the syllabus
        // section, sclist[2].
        Texture2D txture = (Texture2D)JX[allcount + Syllabusindex];
        sclist[2].GetComponent<Image>().sprite = Sprite.Create(txture, new Rect(0, 0, txture.width, txture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Any btnname other than "jxdg" selects the encouraged list. Every entry equal to text is
    /// handled, so with duplicates the last match decides the picture and listindex.
    /// </summary>
    public void fxhjbtnchang(string text, string btnname)
    {
        string[] list;
        int btn = 0;
        if (btnname == "jxdg")
        {
            list = SyllabusBtnList;
            btn = 1;
        }
        else
        {
            Debug.Log(btnname);
            list = EncouragedBtnlist;
            btn = 3;
        }

        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] == text)
            {
                if (btn == 1)
                {
                    // The picture is drawn on the syllabus section, sclist[2]; SyllabusTextureList
                    // holds one picture per entry, separate from the sub-pages in JX.
                    Texture2D txture = (Texture2D)SyllabusTextureList[i];
                    sclist[2].GetComponent<Image>().sprite = Sprite.Create(txture, new Rect(0, 0, txture.width, txture.height), new Vector2(0.5f, 0.5f));
                    // A count above zero means the entry has sub-pages. The arrow strip is shown
                    // and its first page is drawn with a zero step.
                    if (SyllabusIntarr[i] > 0)
                    {
                        jxdgliftlist.SetActive(true);
                        listindex = i;
                        Syllabusindex = 0;
                        jxdgliftbtn(0);
                    }
                    else
                    {
                        // Without sub-pages the arrow strip is hidden and the paging state is
                        // reset to zero.
                        jxdgliftlist.SetActive(false);
                        listindex = 0;
                        Syllabusindex = 0;
                    }

                }
                else if (btn == 3)
                {
                    // Encouraged pictures go to sclist[4]; tempaudio.wudong gets the entry index
                    // and the full audio list.
                    Texture2D txture = (Texture2D)EncouragedTextureList[i];
                    sclist[4].GetComponent<Image>().sprite = Sprite.Create(txture, new Rect(0, 0, txture.width, txture.height), new Vector2(0.5f, 0.5f));
                    listindex = i;
                    guwuheyiaudio.GetComponent<tempaudio>().wudong(i, EncouragedAudiolist);
                }
            }
        }
        // swappic is broadcast to this object and its children after 0.2 s whether or not text
        // matched; lvshow also broadcasts it at once.
        StartCoroutine(WaitAndSwapPic(0.2f, text));
    }
    IEnumerator WaitAndSwapPic(float waitTime, string text1)
    {
        yield return new WaitForSeconds(waitTime);
        BroadcastMessage("swappic", text1);
    }
    /// <summary>
    /// Global.isclassback 1 makes Screeninglv.Start restore the saved volume; the 2 set by
    /// gobackmian matches neither of Screeninglv's checks, so its OnEnable and Start keep
    /// Global.volumeId as loaded.
    /// </summary>
    public void backmian()
    {
        Global.isclassback = 1;
        SceneManager.LoadScene("Main");
    }

    public void gobackmian()
    {
        Global.isclassback = 2;
        SceneManager.LoadScene("Main");
    }
}
