/*
 * Runs a course screen that offers a video lesson or a play-along mode. Awake points the AVPro
 * MediaPlayer at Default_C.vediourl. Start finds Canvas/gamemanager, caches the button list and
 * starts two coroutines: one fills the UI from the course's Easy Save file, and the other loads an
 * audio file into the gamemanager's AudioSource. nextbtn picks which showidx panel appears and
 * posts a usage log. OnPlayAudio starts microphone recording and gmgr's audio, after which Update
 * keeps a mm:ss timer running until that audio stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RENRITIA.Common;
using RENRITIA.UILogic;
using UnityEngine.SceneManagement;

public class menuTY : MonoBehaviour
{

    [SerializeField] MicrophoneMgr mic;
    private GameObject pmgr;//播放预览的
    [SerializeField] GameObject gmgr;//弹曲

    [SerializeField] Text timetext;
    [SerializeField] RenderHeads.Media.AVProVideo.MediaPlayer mp;
    [SerializeField] GameObject imgemp4;
    [SerializeField] GameObject mp4showbtn;
    [SerializeField] GameObject list;
    [SerializeField] GameObject[] showidx;//0是视频的ui 1是弹唱的UI
    [SerializeField] Color[] color;
    [SerializeField] Sprite[] sp;
    private Transform[] btnlist;
    private Text[] btntextlist;
    private static int lva = 0;

    Texture2D SongTexture;
    string CourseName;       //歌曲名称
    string CourseIntroduction;      //歌曲简介
    bool istime;
    float totalTime;
    int T = 0;

    private void Awake()
    {
        mp.m_VideoPath = Default_C.vediourl;
    }
    // Use this for initialization
    void Start()
    {
        pmgr = GameObject.Find("Canvas/gamemanager");
        if (Default_C.vediourl.Length <= 0)
        {
            imgemp4.SetActive(false);
            mp4showbtn.SetActive(false);
        }
       
        btnlist = new Transform[list.transform.childCount];
        btntextlist = new Text[list.transform.childCount];
        for (int i = 0; i < list.transform.childCount; i++)
        {
            btnlist[i] = list.transform.GetChild(i).transform;
            btntextlist[i] = list.transform.GetChild(i).Find("Text").GetComponent<Text>();
        }
        StartCoroutine(loades());
        StartCoroutine(loadaudio(Default_C.tyaudiofilename));
    }
   
    public void show()
    {
        if (list.activeSelf)
        {
            list.SetActive(false);
        }
        else
        {
            list.SetActive(true);
        }
    }
    public void setlistactiv()
    {
        list.SetActive(false);
    }
    /// <summary>
    /// A negative index closes the list and hides this object's own Image. Any other index shows
    /// that Image and highlights the chosen button, so a must be below the button count.
    /// </summary>
    public void settextcolor(int a)
    {
        pmgr.GetComponent<AudioSource>().Stop();
        Debug.Log(a);
        if (a < 0)
        {
            list.SetActive(false);
             GetComponent<Image>().enabled = false;
        }
        else
        {
            GetComponent<Image>().enabled = true;
            resetcolor();
            btntextlist[a].GetComponent<Graphic>().color = color[1];
            btnlist[a].GetComponent<Image>().sprite = sp[1];
        }
    }

    private void resetcolor()
    {
        for (int c = 0; c < btntextlist.Length; c++)
        {
            Debug.Log("color:" + c);
            btntextlist[c].GetComponent<Graphic>().color = color[0];
            btnlist[c].GetComponent<Image>().sprite = sp[0];
        }
    }
    /// <summary>
    /// Clears the timer and hides both panels. settextcolor(-1) has already stopped the preview
    /// audio and closed the list.
    /// </summary>
    public void goback()
    {
        istime = false;
        T = 0;
        settextcolor(-1);
        pmgr.GetComponent<AudioSource>().Stop();

        showidx[0].SetActive(false);
        showidx[1].SetActive(false);
    }
    public void nextbtn(int a)
    {
        istime = false;
        T = 0;
        pmgr.GetComponent<AudioSource>().Stop();
        settextcolor(a);
        // Without a video URL the play-along panel is shown for every index. With a URL, index 0
        // shows the video panel and any other index shows the play-along panel. Each branch posts
        // the jlname_jllumestr_jlcoursestr key together with a mode label.
        if (Default_C.vediourl.Length <= 0)
        {
            showidx[0].SetActive(false);
            showidx[1].SetActive(true);
            UILogicMgr.Instance.OnUserLogPostRequest(Default_C.jlname + "_" + Default_C.jllumestr + "_" + Default_C.jlcoursestr, "歌曲弹奏");
        }
        else
        {
            if (a == 0)
            {
                showidx[0].SetActive(true);
                showidx[1].SetActive(false);
                UILogicMgr.Instance.OnUserLogPostRequest(Default_C.jlname + "_" + Default_C.jllumestr + "_" + Default_C.jlcoursestr, "视频教学");
            }
            else
            {
                showidx[0].SetActive(false);
                showidx[1].SetActive(true);
                UILogicMgr.Instance.OnUserLogPostRequest(Default_C.jlname + "_" + Default_C.jllumestr + "_" + Default_C.jlcoursestr, "歌曲弹奏");
            }
        }   
    }
    public void backmian()
    {
        SceneManager.LoadScene("Main");
    }
    IEnumerator loades()
    {
        // All three values come from the same course file under different tags, and CourseName is
        // also copied into Default_C.CourseName.
        CourseName = ES2.Load<string>(Default_C.coursefilename + "?tag=CourseName");//标签
        Default_C.CourseName = CourseName;
        CourseIntroduction = ES2.Load<string>(Default_C.coursefilename + "?tag=CourseIntroduction");
        SongTexture = ES2.Load<Texture2D>(Default_C.coursefilename + "?tag=SongTexture");
        GameObject.Find("Canvas/gamemanager/ketanjianjie/feiting/Image/Image/ketangmingcheng").GetComponent<Text>().text = CourseName;
        GameObject.Find("Canvas/gamemanager/ketanjianjie/feiting/Image/jianjieText").GetComponent<Text>().text = CourseIntroduction;
        showidx[1].GetComponent<Image>().sprite = Sprite.Create(SongTexture, new Rect(0, 0, SongTexture.width, SongTexture.height), new Vector2(0.5f, 0.5f));
        // Nothing is awaited, so the whole body runs at once inside the StartCoroutine call in
        // Start.
        yield break;
    }
    IEnumerator loadaudio(string pathname)
    {
        // Reads the file from persistentDataPath through a file URL. The clip is assigned only
        // after the request completes, so pmgr's AudioSource gets no new clip before then.
        WWW www = new WWW("file:///" + Application.persistentDataPath + "/" + pathname);
        yield return www; 
        pmgr.GetComponent<AudioSource>().clip = www.GetAudioClip();
    }
    public void OnPlayAudio()
    {
        mic.StartRecordAudio();
        gmgr.GetComponent<AudioSource>().Play();
        istime = true;
    }
    private void Update()
    {
        if (istime)
        {
            Timer2();
            // When gmgr's clip ends, the timer stops, the display resets to 00:00 and recording
            // stops. T keeps its count until goback or nextbtn clears it.
            if (!gmgr.GetComponent<AudioSource>().isPlaying)
            {
                Debug.Log(gmgr.GetComponent<AudioSource>().isPlaying);
                istime = false;

                timetext.text = "00:00";
                mic.StopRecordAudio();
            }
        }
    }
    private void Timer2()
    {
        totalTime += Time.deltaTime;
        // Once a full second has accumulated, T increases and is shown as minutes and seconds; for
        // example, T=75 gives 01:15. Setting totalTime back to 0 drops any time beyond that
        // second.
        if (totalTime >= 1f)
        {
            T++;
            timetext.text = string.Format("{0:d2}:{1:d2}", (T / 60), (T % 60));
            totalTime = 0;
        }
    }
}
