/*
 * Loads one course's saved content from an ES2 file whose name is built from the Global classroom,
 * volume and course, then fills the course pages held in sclist: intro text, button lists for
 * syllabus, animation and songs, and the improvisation layout. Sclistbool switches the animation,
 * song and improvisation pages on or off. resetBT copies sclist into newtempsc without the
 * switched-off pages; nextbtn steps through that copy, while lvshow jumps by sclist index. For
 * list pages both call ztjxbtnchang, which swaps the picture, video or audio for a chosen entry
 * and, for syllabus entries, sets up ztjxrightbtn's slide paging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class gzgamemager : MonoBehaviour
{
    [SerializeField] private GameObject[] sclist;
    [SerializeField] private GameObject[] sclistbtn;
    [SerializeField] private Transform Liftbtnlist;
    [SerializeField] private Transform dwyzj;
    [SerializeField] private RectTransform jxcztm;
    [SerializeField] private Transform daanbtn;
    [SerializeField] private Transform kong;
    [SerializeField] private GameObject jxczmckm;
    [SerializeField] private GameObject ztjxaudio;

    /// <summary>
    /// Static, so the slide position outlives this component; ztjxbtnchang sets it to 0 when a
    /// syllabus entry is chosen and paging data exists.
    /// </summary>
    private static int Syllabusindex; //主题教学翻页index
    private List<GameObject> newtempsc;
    /// <summary>
    /// Flags read by index: 0 enables the animation page, 1 the song page and 2 the improvisation
    /// page (see resetBT).
    /// </summary>
    private bool[] Sclistbool;
    private string CourseName;
    private string CourseIntroduction;
    /// <summary>
    /// Slide count per syllabus entry, parallel to SyllabusBtnList; ztjxrightbtn sums these to find
    /// an entry's first slide in JX.
    /// </summary>
    private int[] SyllabusIntarr;
    private string[] SyllabusBtnList;
    /// <summary>
    /// Display mode per syllabus entry, parallel to SyllabusBtnList: 1 shows the dwyzj clone, 2 the
    /// ztjxaudio player, and any other value hides both.
    /// </summary>
    private int[] Syllabuscode;
    private Texture[] SyllabusTextureList;
    private Texture[] JX;   //主题教学
    private string[] AnimationBtnList;
    private string[] AnimationMPname;
    private string[] SongBtnList;
    public bool SongIsAudio;
    public string[] SongSingle;
    public string[] SongFastNameList;
    public string[] SongSlowNameList;
    private Texture[] SongTexture;

    public AudioClip[] SongAudioList;
    public AudioClip[] SongFast;
    public AudioClip[] SongSlow;//歌曲探究

    public GameObject rightlist; //主题教学右侧列表
    public GameObject[] lrlist;

    public GameObject gqtzbtnfs;// 歌曲探究

    public GameObject gqtzsingle;//歌曲探究

    private Texture2D ImprovisationBGpic;
    private Texture2D ImprovisationTM;
    private Vector2 ImprovisationHW;
    private Vector3 ImprovisationV3;
    private Vector3[] ImprovisationBtnListV3;
    private Texture[] Improvisationpiclist;
    private bool ImprovisationIsAudio;
    private AudioClip ImprovisationFastmc;
    private AudioClip ImprovisationSlowmc;

    private string ztjxzero;
    private string ztdhzero;
    private string gqtzzero;
    /// <summary>
    /// Syllabus entry whose slides ztjxrightbtn pages through; ztjxbtnchang sets it before the
    /// first slide is drawn.
    /// </summary>
    private int listindex;

    /// <summary>
    /// Cloned from dwyzj the first time a code-1 entry is chosen, and only toggled after that.
    /// </summary>
    private GameObject ztjxtempobj; //主题教学图片
    private static int startindex;

    // Use this for initialization   
    private void Awake()
    {
        // loades never yields before its end, so StartCoroutine runs the whole load inside Awake,
        // before any Start.
        StartCoroutine(loades());
    }

    private IEnumerator loades()
    {
        Debug.Log(Global.classroomname + "volume" + (Global.volumeId + 1) + "course" + Global.course + ".txt");
        // For example, classroomname "A", volumeId 0 and course 3 give "Avolume1course3.txt";
        // volumeId is offset by one.
        string fileName = Global.classroomname + "volume" + (Global.volumeId + 1) + "course" + Global.course + ".txt";
        // Every field comes from this one file; the ?tag= part picks the named entry inside it.
        Sclistbool = ES2.LoadArray<bool>(fileName + "?tag=Sclistbool");

        CourseName = ES2.Load<string>(fileName + "?tag=CourseName");
        // Records this course's name as the last lecture for the current classroom and class id.
        PlayerPrefs.SetString(Global.classroomname + Global.classid + "lastlecturename", CourseName);
        CourseIntroduction = ES2.Load<string>(fileName + "?tag=CourseIntroduction");
        Debug.Log(fileName);
        SyllabusIntarr = ES2.LoadArray<int>(fileName + "?tag=SyllabusIntarr");

        SyllabusBtnList = ES2.LoadArray<string>(fileName + "?tag=SyllabusBtnList");
        Syllabuscode = ES2.LoadArray<int>(fileName + "?tag=Syllabuscode");

        SyllabusTextureList = ES2.LoadArray<Texture>(fileName + "?tag=SyllabusTextureList");
        JX = ES2.LoadArray<Texture>(fileName + "?tag=JX");

        AnimationBtnList = ES2.LoadArray<string>(fileName + "?tag=AnimationBtnList");
        AnimationMPname = ES2.LoadArray<string>(fileName + "?tag=AnimationMPname");

        SongBtnList = ES2.LoadArray<string>(fileName + "?tag=SongBtnList");
        SongIsAudio = ES2.Load<bool>(fileName + "?tag=SongIsAudio");
        // Only one set of song names is loaded; LoadAudio and ztjxbtnchang branch on the same flag
        // to pick the matching clips and player.
        if (SongIsAudio)
        {
            SongFastNameList = ES2.LoadArray<string>(fileName + "?tag=SongFastNameList");
            SongSlowNameList = ES2.LoadArray<string>(fileName + "?tag=SongSlowNameList");
        }
        else
        {
            SongSingle = ES2.LoadArray<string>(fileName + "?tag=SongSingle");
        }

        SongTexture = ES2.LoadArray<Texture>(fileName + "?tag=SongTexture");

        // Improvisation data loads only when its page is enabled; otherwise ImprovisationIsAudio
        // stays false and LoadAudio skips its clips.
        if (Sclistbool[2])
        {
            ImprovisationBGpic = ES2.Load<Texture2D>(fileName + "?tag=ImprovisationBGpic");
            ImprovisationTM = ES2.Load<Texture2D>(fileName + "?tag=ImprovisationTM");
            ImprovisationHW = ES2.Load<Vector2>(fileName + "?tag=ImprovisationHW");
            ImprovisationV3 = ES2.Load<Vector3>(fileName + "?tag=ImprovisationV3");
            ImprovisationBtnListV3 = ES2.LoadArray<Vector3>(fileName + "?tag=ImprovisationBtnListV3");
            Improvisationpiclist = ES2.LoadArray<Texture>(fileName + "?tag=Improvisationpiclist");
            ImprovisationIsAudio = ES2.Load<bool>(fileName + "?tag=ImprovisationIsAudio");
        }

        // LoadAudio also fills the intro text and the syllabus buttons; resetBT then reads
        // Sclistbool and the loaded lists, and page 0 is shown last.
        LoadAudio();
        resetBT();
        sclist[0].SetActive(true);
        yield break;
    }

    //加载音频
    private void LoadAudio()
    {
        if (!SongIsAudio)
        {
            // Single mode: one clip per SongSingle name, at the same index ztjxbtnchang uses for
            // SongBtnList.
            SongAudioList = new AudioClip[SongSingle.Length];
            for (int i = 0; i < SongSingle.Length; i++)
            {
                // A name with no clip under Resources/Audio leaves a null entry.
                SongAudioList[i] = Resources.Load("Audio/" + SongSingle[i]) as AudioClip;
            }
        }
        else
        {
            SongFast = new AudioClip[SongFastNameList.Length];
            // Both arrays use the fast list's length, so fast and slow names pair by position.
            SongSlow = new AudioClip[SongFastNameList.Length];
            for (int i = 0; i < SongFastNameList.Length; i++)
            {
                SongFast[i] = Resources.Load("Audio/" + SongFastNameList[i]) as AudioClip;
                SongSlow[i] = Resources.Load("Audio/" + SongSlowNameList[i]) as AudioClip;
            }
        }
        if (ImprovisationIsAudio)
        {
            // These clip names are the course file name without .txt, plus fastmc or slowmc.
            ImprovisationFastmc = Resources.Load("Audio/" + Global.classroomname + "volume" + (Global.volumeId + 1) + "course" + Global.course + "fastmc") as AudioClip;
            ImprovisationSlowmc = Resources.Load("Audio/" + Global.classroomname + "volume" + (Global.volumeId + 1) + "course" + Global.course + "slowmc") as AudioClip;
        }
        // Intro text and syllabus buttons are filled here, after the clips are loaded.
        ktjj();
        ztjx();
    }

    //课堂简介赋值
    private void ktjj()
    {
        GameObject.Find("Canvas/gamemanager/ketanjianjie/ketangmingcheng").GetComponent<Text>().text = CourseName;
        GameObject.Find("Canvas/gamemanager/ketanjianjie/jianjieText").GetComponent<Text>().text = CourseIntroduction;
    }

    //主题教学
    private void ztjx()
    {
        Transform ztjxlist = GameObject.Find("Canvas/gamemanager/zhutijiaoxue/Liftbtnlist").GetComponent<Transform>();
        // Clones the Liftbtnlist template once per syllabus title; each clone is named ztjx, the
        // key ztjxbtnchang switches on for this list.
        for (int i = 0; i < SyllabusBtnList.Length; i++)
        {
            if (i == 0)
            {
                ztjxzero = SyllabusBtnList[0];
            }
            Transform ltmp = Instantiate(Liftbtnlist);
            ltmp.SetParent(ztjxlist, false);
            ltmp.transform.Find("Text").GetComponent<Text>().text = SyllabusBtnList[i];
            ltmp.name = "ztjx";
        }
    }

    //主题动画
    private void ztdh()
    {
        Transform ztdhlist = GameObject.Find("Canvas/gamemanager/zhutidonghua/liftpybtn/Liftbtnlist").GetComponent<Transform>();
        for (int i = 0; i < AnimationBtnList.Length; i++)
        {
            if (i == 0)
            {
                ztdhzero = AnimationBtnList[0];
            }
            // Same pattern as ztjx, with clones named ztdh.
            Transform ltmp = Instantiate(Liftbtnlist);
            ltmp.SetParent(ztdhlist, false);
            ltmp.transform.Find("Text").GetComponent<Text>().text = AnimationBtnList[i];
            ltmp.name = "ztdh";
        }

        // ztdhMP.SwapMP indexes these names by the same position as the button titles.
        sclist[3].GetComponent<ztdhMP>()._videoFiles = AnimationMPname;
    }

    //歌曲词曲
    private void gqtz()
    {
        Transform gqtzlist = GameObject.Find("Canvas/gamemanager/gequtanzou/Liftbtnlist").GetComponent<Transform>();
        for (int i = 0; i < SongBtnList.Length; i++)
        {
            if (i == 0)
            {
                gqtzzero = SongBtnList[0];
            }
            // Clones named gqtz select the song branch of ztjxbtnchang.
            Transform ltmp = Instantiate(Liftbtnlist);
            ltmp.SetParent(gqtzlist, false);
            ltmp.transform.Find("Text").GetComponent<Text>().text = SongBtnList[i];
            ltmp.name = "gqtz";
        }
        Debug.Log("执行了的");
    }

    //即兴创作
    private void jxcz()
    {
        // Each Sprite.Create here covers the whole texture and uses a centred pivot.
        sclist[5].GetComponent<Image>().sprite = Sprite.Create(ImprovisationBGpic, new Rect(0, 0, ImprovisationBGpic.width, ImprovisationBGpic.height), new Vector2(0.5f, 0.5f));
        jxcztm.GetComponent<Image>().sprite = Sprite.Create(ImprovisationTM, new Rect(0, 0, ImprovisationTM.width, ImprovisationTM.height), new Vector2(0.5f, 0.5f));
        // The target image takes its saved size and local position.
        jxcztm.sizeDelta = ImprovisationHW;
        jxcztm.localPosition = ImprovisationV3;

        Transform gqtzlist = GameObject.Find("Canvas/gamemanager/jixingchuangzuo/pldaansp").GetComponent<Transform>();
        for (int i = 0; i < Improvisationpiclist.Length; i++)
        {
            // Answer tiles are named daan, the name jxczmgr.swapimg checks for when copying a
            // choice into the selected slot.
            Transform ltmp = Instantiate(daanbtn);
            ltmp.SetParent(gqtzlist, false);
            ltmp.GetComponent<Image>().sprite = Sprite.Create(Improvisationpiclist[i] as Texture2D, new Rect(0, 0, Improvisationpiclist[i].width, Improvisationpiclist[i].height), new Vector2(0.5f, 0.5f));
            ltmp.name = "daan";
        }

        Transform ztdhlist = GameObject.Find("Canvas/gamemanager/jixingchuangzuo/jxcztm").GetComponent<Transform>();
        Debug.Log(ImprovisationBtnListV3.Length);
        for (int i = 0; i < ImprovisationBtnListV3.Length; i++)
        {
            // One empty slot per saved position inside the target image; because its name is not
            // daan, swapimg selects it as the slot to fill.
            Transform ltmp = Instantiate(kong);
            ltmp.SetParent(ztdhlist, false);
            ltmp.name = "kong";
            ltmp.transform.localPosition = ImprovisationBtnListV3[i];
        }

        if (ImprovisationIsAudio)
        {
            // The fast/slow player is shown only for improvisations with audio.
            jxczmckm.SetActive(true);
            jxczmckm.GetComponent<audioplay>().fast = ImprovisationFastmc;
            jxczmckm.GetComponent<audioplay>().slow = ImprovisationSlowmc;
        }
    }

    //按钮重置
    private void resetBT()
    {
        // The loop count comes from sclistbtn.Length. With flags {true, false, true}, i = 0 keeps
        // page 5, i = 1 removes page 4 and i = 2 keeps page 3, leaving pages 0, 1, 2, 3 and 5.
        newtempsc = new List<GameObject>(sclist);
        for (int i = 0; i < sclistbtn.Length; i++)
        {
            if (!Sclistbool[(2 - i)])
            {
                // Flag 2 - i gates page 5 - i (pages 3, 4 and 5: animation, songs, improvisation);
                // going from the last page back, no removal shifts a page still to check.
                newtempsc.RemoveAt(5 - i);
            }
        }
        Debug.Log("按钮数量" + newtempsc.Count);
        // Content is built only for enabled pages.
        if (Sclistbool[0])
        {
            ztdh();
        }
        if (Sclistbool[1])
        {
            gqtz();
        }
        if (Sclistbool[2])
        {
            jxcz();
        }
    }

    public void nextbtn(GameObject nx)
    {
        // reset hides every page in sclist, including ones left out of newtempsc.
        reset();
        for (int i = 0; i < newtempsc.Count; i++)
        {
            // nx is matched by reference in newtempsc, so a switched-off page is skipped: with
            // page 4 removed, pressing next on page 3 opens page 5.
            if (newtempsc[i] == nx)
            {
                newtempsc[i + 1].SetActive(true);

                Debug.Log(newtempsc[i + 1].name);
                // Pages are told apart by GameObject name; list pages open on their first entry,
                // and other pages are only shown.
                switch (newtempsc[i + 1].name)
                {
                    //主题教学
                    case "zhutijiaoxue":
                        // swappic reaches every receiver on this object and its children now, and
                        // again 0.2 s later through ztjxbtnchang.
                        ztjxbtnchang(SyllabusBtnList[0], "ztjx");
                        BroadcastMessage("swappic", (SyllabusBtnList[0]));
                        break;
                    //主题动画
                    case "zhutidonghua":
                        ztjxbtnchang(AnimationBtnList[0], "ztdh");
                        BroadcastMessage("swappic", (AnimationBtnList[0]));
                        break;
                    //歌曲词曲
                    case "gequtanzou":
                        ztjxbtnchang(SongBtnList[0], "gqtz");
                        BroadcastMessage("swappic", (SongBtnList[0]));
                        break;

                    default:
                        break;
                }
            }
        }
    }

    public void lvshow(int lv)
    {
        // lv indexes the full sclist, not newtempsc, so pages switched off in resetBT can still be
        // shown here.
        startindex = lv;
        reset();
        sclist[lv].SetActive(true);
        //替换一下图片
        switch (lv)
        {
            //主题教学
            case 2:
                // Cases 2 to 4 are the fixed sclist positions of the syllabus, animation and song
                // pages.
                ztjxbtnchang(SyllabusBtnList[0], "ztjx");
                BroadcastMessage("swappic", (SyllabusBtnList[0]));
                break;

            //主题动画
            case 3:
                ztjxbtnchang(AnimationBtnList[0], "ztdh");
                BroadcastMessage("swappic", (AnimationBtnList[0]));
                break;

            //歌曲词曲
            case 4:
                ztjxbtnchang(SongBtnList[0], "gqtz");
                BroadcastMessage("swappic", (SongBtnList[0]));
                break;

            default:
                break;
        }
    }

    public void reset()
    { //让所有物体禁用
        for (int i = 0; i < sclist.Length; i++)
        {
            sclist[i].SetActive(false);
        }
    }

    //翻页
    public void ztjxrightbtn(int index)
    {
        // Both arrows are shown first; the checks below hide whichever end the new position
        // reaches.
        lrlist[0].SetActive(true);
        lrlist[1].SetActive(true);
        int leftindex = 0;
        int rightindex = SyllabusIntarr[listindex];
        // JX holds every entry's pages back to back, so the offset adds up the counts before
        // listindex. With {3,4,5} and listindex 2, leftindex is 7 and rightindex is 5, showing
        // JX[7]..JX[11].
        for (int i = 0; i < listindex; i++)
        {
            leftindex += SyllabusIntarr[(i)];
        }
        // Arrow checks use the position after the step (a one-page entry hides both). The index
        // itself is not clamped, so bounds rely on the hidden arrows.
        if ((Syllabusindex + index) == 0)
        {
            lrlist[0].SetActive(false);
        }
        if ((Syllabusindex + index) == rightindex - 1)
        {
            lrlist[1].SetActive(false);
        }
        Syllabusindex += index;
        // A JX entry that is not a Texture2D makes this cast throw InvalidCastException.
        Texture2D textu = (Texture2D)JX[(leftindex + Syllabusindex)];//转换类型
        sclist[2].GetComponent<Image>().sprite = Sprite.Create(textu, new Rect(0, 0, textu.width, textu.height), new Vector2(0.5f, 0.5f)); ;
    }

    public void ztjxbtnchang(string text, string btnname)
    {   //统一替换界面图片

        // The method stops this object's AudioSource first. An unknown btnname leaves spbtn empty,
        // so only the delayed swappic runs. Titles are compared exactly and the loop does not stop
        // at a match, so each duplicate title is applied in turn and the last one wins.
        string[] spbtn = new string[] { };
        int i = 0;
        this.gameObject.GetComponent<AudioSource>().Stop();
        switch (btnname)
        {
            case "ztjx":
                spbtn = SyllabusBtnList;
                i = 0;
                break;

            case "ztdh":
                spbtn = AnimationBtnList;
                i = 1;
                break;

            case "gqtz":
                spbtn = SongBtnList;
                i = 2;
                break;
        }
        for (int ti = 0; ti < spbtn.Length; ti++)
        {
            if (spbtn[ti] == text)
            {
                //替换数组（SyllabusTextureList替换成对应的数组名）图片
                if (i == 0)
                {
                    Texture2D textu = (Texture2D)SyllabusTextureList[ti];//转换类型
                    sclist[2].GetComponent<Image>().sprite = Sprite.Create(textu, new Rect(0, 0, textu.width, textu.height), new Vector2(0.5f, 0.5f));
                    Debug.Log(SyllabusIntarr.Length);
                    if (SyllabusIntarr.Length > 0)
                    {
                        Debug.Log(SyllabusIntarr[ti]);
                        // A count above 0 shows the arrow panel and draws the entry's first slide
                        // from JX; a count of 0 hides the panel.
                        if (SyllabusIntarr[ti] > 0)
                        {
                            rightlist.SetActive(true);
                            // listindex must be set before ztjxrightbtn runs, because that method
                            // reads it to locate the entry's slides.
                            listindex = ti;
                            // A step of 0 draws the entry's first slide.
                            Syllabusindex = 0;
                            ztjxrightbtn(0);
                        }
                        else
                        {
                            rightlist.SetActive(false);
                            listindex = 0;
                            Syllabusindex = 0;
                        }
                    }

                    //如果类型是1的话，那么执行摆放，否则执行主题教学，如果是0的话

                    if (Syllabuscode[ti] == 1)
                    {
                        ztjxaudio.SetActive(false);
                        // The dwyzj clone is made once, found again by its path after being named
                        // dwfs, and reactivated for later code-1 entries.
                        if (ztjxtempobj == null)
                        {
                            Transform gqtzlist = GameObject.Find("Canvas/gamemanager/zhutijiaoxue").GetComponent<Transform>();
                            Transform ltmp = Instantiate(dwyzj);
                            ltmp.SetParent(gqtzlist, false);
                            ltmp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                            ltmp.transform.localPosition = new Vector3(0, 0, 0);
                            ltmp.name = "dwfs";
                            ztjxtempobj = GameObject.Find("Canvas/gamemanager/zhutijiaoxue/dwfs");
                        }
                        else
                        {
                            ztjxtempobj.SetActive(true);
                        }
                    }
                    else if (Syllabuscode[ti] == 2)
                    {
                        if (ztjxtempobj != null)
                        {
                            ztjxtempobj.SetActive(false);
                        }
                        ztjxaudio.SetActive(true);
                        // Both clips use course-level names with ztjxfast and ztjxslow suffixes,
                        // so every code-2 entry of a course gets the same pair.
                        ztjxaudio.GetComponent<audioplay>().fast = Resources.Load("Audio/" + Global.classroomname + "volume" + (Global.volumeId + 1) + "course" + Global.course + "ztjxfast") as AudioClip;
                        ztjxaudio.GetComponent<audioplay>().slow = Resources.Load("Audio/" + Global.classroomname + "volume" + (Global.volumeId + 1) + "course" + Global.course + "ztjxslow") as AudioClip;

                    }
                    else
                    {
                        if (ztjxtempobj != null)
                        {
                            ztjxtempobj.SetActive(false);
                        }

                        if (ztjxaudio != null)
                        {
                            ztjxaudio.SetActive(false);
                        }
                    }
                }
                else if (i == 1)
                {
                    // ti indexes AnimationBtnList, so titles and _videoFiles pair by position.
                    sclist[3].GetComponent<ztdhMP>().SwapMP(ti);
                }
                else if (i == 2)
                {
                    // SongTexture and the clip arrays are indexed by the title's position in
                    // SongBtnList.
                    sclist[4].GetComponent<Image>().sprite = Sprite.Create(SongTexture[ti] as Texture2D, new Rect(0, 0, SongTexture[ti].width, SongTexture[ti].height), new Vector2(0.5f, 0.5f));
                    if (SongIsAudio)
                    {
                        // Only the player that matches SongIsAudio is enabled here.
                        gqtzbtnfs.SetActive(true);

                        gqtzbtnfs.GetComponent<audioplay>().fast = SongFast[ti];
                        gqtzbtnfs.GetComponent<audioplay>().slow = SongSlow[ti];
                    }
                    else
                    {
                        gqtzsingle.SetActive(true);
                        gqtzsingle.GetComponent<singleaudio>().slow = SongAudioList[ti];
                        gqtzsingle.GetComponent<singleaudio>().audioname = text;
                        // reset shows the title, stops playback and sets the clock back to 00:00.
                        gqtzsingle.GetComponent<singleaudio>().reset();
                    }
                }
            }
        }
        // swappic is broadcast again 0.2 s later with the same text.
        StartCoroutine(WaitAndSwapPic(0.2f, text));
    }

    IEnumerator WaitAndSwapPic(float waitTime, string text1)
    {
        yield return new WaitForSeconds(waitTime);
        BroadcastMessage("swappic", (text1));
    }

    //教案，返回面板
    public void backmian()
    {
        // Both return methods load Main and differ only in Global.isclassback: 1 here, 2 in
        // gobackmian.
        Global.isclassback = 1;
        SceneManager.LoadScene("Main");
    }

    //返回主页
    public void gobackmian()
    {
        Global.isclassback = 2;
        SceneManager.LoadScene("Main");
    }
}
