/*
 * Drives a scrolling score display played along with a song, with microphone recording and
 * Bluetooth light commands. Start loads score images, note data and timing settings from ES2 under
 * the course file. It then builds one image per page, a countdown strip on the first page and a
 * position marker, and listens for the countdown event. The play button either stops playback or
 * picks fast or slow audio, then opens the CountDown UI; that event calls startplay, which starts
 * the audio and recording. FixedUpdate then ticks playtime once per beat, moving the marker along
 * the note list and sending a light command for each note.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RENRITIA.UILogic;
using RENRITIA.Common;
using RENRITIA.Framwork;

/// <summary>
/// 曲谱下落播放器
/// </summary>
public class ukllqupuitemMgr : MonoBehaviour
{
    [SerializeField]
    private MicrophoneMgr mic;
    [SerializeField]
    private GameObject gbmgr;
    public Vector2 topsize, texsize;
    public Texture[] texlist;
    public string[] playinfolist;
    public float fastspeed, slowspeed;
    //曲谱area数
    public int qpbast, qpfastwaitcount, qpcenterwaitcount;
    public List<GameObject> qplist;
    public List<GameObject> countdownlist = new List<GameObject>();
    [SerializeField]
    private CenterOnChild cc;
    [SerializeField]
    private GameObject qupu, countdown, ov;
    public GameObject indexgb;
    [SerializeField]
    private Sprite[] splist;
    [SerializeField]
    private Image topimg;
    [SerializeField]
    private GameObject slowplaybtn;
    [SerializeField]
    private Text fastplaybtntext;
    [SerializeField]
    private Image isplayfm, playbtn;
    [SerializeField]
    private GameObject playaudiopanel;
    [SerializeField]
    private Sprite[] playbtnsp;
    /// <summary>
    ///歌曲播放中的状态 
    /// </summary>
    public bool isplay;
    /// <summary>
    /// Seconds per tick, from getpreludetime. qpwait, qpwaitindex and countdownindex track the
    /// lead-in phases in playtime.
    /// </summary>
    private float tpplayspeed;
    private qpsd tpsd;
    private Transform tpsf;
    private AudioSource gbas;
    private int qpindex;
    private float totalTime;
    private int countdownindex;
    private int qpwait;
    private int qpwaitindex;
    private bool playover;
    void Start()
    {
        gbas = gbmgr.GetComponent<AudioSource>();
        // Without a fast song nothing is loaded or subscribed and play stays disabled. gbas is
        // already set, so FixedUpdate can still read it.
        if (gbmgr.transform.GetComponent<playgamemgr>().SongFast == null)
        {
            playbtn.enabled = false;
            Singleton<UILogicMgr>.Instance.ShowTip("本节暂无歌曲弹奏", 1);
            return;
        }
        //load
        EventManager.instance.addEventListener(CustomEventObj.countdown, this.gameObject, "startplay");
        playinfolist = ES2.LoadArray<string>(Default_C.coursefilename + "?tag=gqtzqpinfolist");
        texlist = ES2.LoadArray<Texture>(Default_C.coursefilename + "?tag=gqtzqptexlist");
        texsize = ES2.Load<Vector2>(Default_C.coursefilename + "?tag=gqtzqptexsize");
        fastspeed = ES2.Load<float>(Default_C.coursefilename + "?tag=gqtzfastspeed");
        slowspeed = ES2.Load<float>(Default_C.coursefilename + "?tag=gqtzslowspeed");
        qpbast = ES2.Load<int>(Default_C.coursefilename + "?tag=gqtzqpbast");
        qpfastwaitcount = ES2.Load<int>(Default_C.coursefilename + "?tag=gqtzqpfastwaitcount");
        qpcenterwaitcount = ES2.Load<int>(Default_C.coursefilename + "?tag=gqtzqpqpcenterwaitcount");
        Texture2D t2d = ES2.Load<Texture2D>(Default_C.coursefilename + "?tag=gqtztoptex");
        topimg.sprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0, 0));
        topsize = ES2.Load<Vector2>(Default_C.coursefilename + "?tag=gqtztoptexsize");
        topimg.GetComponent<RectTransform>().sizeDelta = topsize;
        this.gameObject.GetComponent<GridLayoutGroup>().cellSize = texsize;


        // qplist gets one entry per texture, in order, so a note's 1-based hvalue picks
        // qplist[hvalue - 1]. The countdown strip is placed under the first page's first child.
        for (int i = 0; i < texlist.Length; i++)
        {
            CreatGb(0, qupu, this.gameObject.GetComponent<Transform>(), new Vector3(), texlist[i]);
            if (i == 0)
            {
                CreatGb(1, countdown, qplist[0].transform.GetChild(0).transform, new Vector3(), null);
            }
        }
        // A slowspeed of 0 means there is no slow version: the slow button is hidden and play goes
        // straight to fast.
        if (slowspeed==0)
        {
            slowplaybtn.SetActive(false);
            fastplaybtntext.text = "歌曲";
        }

        // The marker starts at the first note's position, so playinfolist[0] must be parsable JSON
        // here, unlike later entries, which may be "null".
        tpsd = JsonUtility.FromJson<qpsd>(playinfolist[0]);
        tpsf = qplist[tpsd.hvalue - 1].transform.GetChild(0).transform;
        CreatGb(2, ov, tpsf, tpsd.pos, null);
        cc.enabled = true;
        cc.nextchild(0);
    }

    private void OnDestroy()
    {
        EventManager.instance.removeEventListener(CustomEventObj.countdown, this.gameObject);
    }

    private void OnDisable()
    {
        isplay = false;
        gbmgr.GetComponent<AudioSource>().Stop();
        mic.ResRec();
        playbtn.sprite = playbtnsp[0];
    }

    private void OnEnable()
    {
        if ((gbmgr.transform.GetComponent<playgamemgr>()).SongFast == null)
        {
            Singleton<UILogicMgr>.Instance.ShowTip("本节暂无歌曲弹奏", 1);
            return;
        }
    }

    /// <summary>
    /// type 0 makes a page image from tx and adds it to qplist. type 1 makes the countdown strip
    /// and collects its children into countdownlist. type 2 makes the marker stored in indexgb. pos
    /// only matters for type 2.
    /// </summary>
    private void CreatGb(int type, GameObject obj, Transform gb, Vector3 pos, Texture tx)
    {
        GameObject temp = Instantiate(obj);
        temp.transform.SetParent(gb);
        temp.transform.localScale = new Vector3(1, 1, 1);
        temp.SetActive(true);
        if (type != 0)
        {
            Vector3 q;
            if (type == 1)
            {
                foreach (Transform qz in temp.transform)
                {
                    countdownlist.Add(qz.gameObject);
                }
                q = new Vector3(-560, 0, 0);
            }
            else
            {
                q = new Vector3(pos.x, -190, 0);
            }
            temp.GetComponent<Transform>().localPosition = q;
        }
        if (type == 0)
        {
            temp.GetComponent<Transform>().localPosition = new Vector3(0, 0, 0);
            temp.GetComponent<Image>().sprite = Sprite.Create(tx as Texture2D, new Rect(0, 0, tx.width, tx.height), new Vector2(0, 0));
            qplist.Add(temp);
        }
        else if (type == 2)
        {
            indexgb = temp;
        }
    }
    /// <summary>
    /// 显示慢速的弹奏还是快速
    /// </summary>
    public void isshwospeed()
    {
        // Acts as a toggle: pressing while audio plays stops the audio and recording and clears
        // the progress fill.
        if (gbmgr.GetComponent<AudioSource>().isPlaying)
        {
            isplayfm.fillAmount = 0;
            mic.StopRecordAudio();
            isplay = false;
            playbtn.sprite = playbtnsp[0];
            gbmgr.GetComponent<AudioSource>().Stop();
            return;
        }
        if (slowspeed != 0)
        {
            playaudiopanel.SetActive(true);
        }
        else
        {
            OnPlay(1);
        }

    }

    /// <summary>
    /// sp 1 selects the fast clip and tempo, and any other value selects the slow ones. Playback
    /// itself waits for the countdown event.
    /// </summary>
    public void OnPlay(int sp)
    {
        playbtn.sprite = playbtnsp[1];
        gbmgr.GetComponent<AudioSource>().Stop();
        if (sp == 1)
        {
            tpplayspeed = getpreludetime(fastspeed);
            gbmgr.GetComponent<AudioSource>().clip = gbmgr.transform.GetComponent<playgamemgr>().SongFast;
        }
        else
        {
            tpplayspeed = getpreludetime(slowspeed);
            gbmgr.GetComponent<AudioSource>().clip = gbmgr.transform.GetComponent<playgamemgr>().SongSlow;
        }
        Singleton<UILogicMgr>.Instance.OpenUI("CountDown");
    }

    public void startplay(CustomEventObj obj)
    {
        mic.ResRec();
        // Resets the lead-in: qpwait starts at the fast wait count, and the first qpbast countdown
        // markers are shown again.
        countdownindex = 0;
        qpindex = 0;
        qpwaitindex = 0;
        qpwait = qpfastwaitcount;
        playover = false;
        indexgb.GetComponent<Image>().sprite = splist[1];
        for (int i = 0; i < qpbast; i++)
        {
            countdownlist[i].SetActive(true);
        }
        isplay = true;
        gbmgr.GetComponent<AudioSource>().Play();
        cc.nextchild(0);
        mic.StartRecordAudio();
        Debug.Log(isplay);
    }

    void FixedUpdate()
    {
        if (isplay)
        {
            playtime();
        }
        // The progress fill follows the clip position. Once the audio stops with the fill above
        // 0.9 and play has ended, the button and recording are reset.
        if (gbas.isPlaying)
        {
            isplayfm.fillAmount = gbas.time / gbas.clip.length;
        }
        else if (isplayfm.fillAmount > 0.9f && !isplay)
        {
            playbtn.sprite = playbtnsp[0];
            isplayfm.fillAmount = 0;
            mic.StopRecordAudio();
            Debug.Log("playover");
        }
    }

    /// <summary>
    /// Each elapsed tick does one step. First come qpwait - qpbast - 1 silent ticks, then one
    /// countdown marker is hidden per tick, then one note is played per tick. Example: qpwait 8 and
    /// qpbast 4 give 3 silent ticks and 4 countdown ticks before the first note.
    /// </summary>
    private void playtime()
    {
        totalTime += Time.fixedDeltaTime;
        if (totalTime >= tpplayspeed)
        {
            if (qpwaitindex < qpwait - qpbast - 1)
            {
                qpwaitindex++;
            }
            else if (countdownindex < qpbast)
            {
                countdownlist[countdownindex].SetActive(false);
                countdownindex++;
            }
            else if (qpindex < playinfolist.Length)
            {
                // The text "null" marks a rest: the marker keeps its place and shows the idle
                // sprite.
                if (playinfolist[qpindex] != "null")
                {
                    tpsd = JsonUtility.FromJson<qpsd>(playinfolist[qpindex]);
                    cc.nextchild(tpsd.hvalue - 1);
                    tpsf = qplist[tpsd.hvalue - 1].transform.GetChild(0).transform;
                    indexgb.transform.SetParent(tpsf);
                    if (tpsd.hvalue == 1)
                    {
                        indexgb.GetComponent<Transform>().localPosition = new Vector3(tpsd.pos.x, -165, 0);
                    }
                    else
                    {
                        indexgb.GetComponent<Transform>().localPosition = new Vector3(tpsd.pos.x, -150, 0);
                    }
                    indexgb.GetComponent<Image>().sprite = splist[0];
                    StartCoroutine(sendblueth(tpsd.blesendvalue));
                    // A second, fixed command follows each note command 0.4 s later.
                    Invoke("waitbluesend", 0.4f);

                }
                else
                {
                    indexgb.GetComponent<Image>().sprite = splist[1];
                }
                qpindex++;
                // After the last note, the markers and counters reset. With qpcenterwaitcount 0,
                // or on the second pass, play stops. Otherwise the list repeats once, using
                // qpcenterwaitcount as the wait.
                if (qpindex == playinfolist.Length)
                {
                    countdownindex = 0;

                    for (int i = 0; i < qpbast; i++)
                    {
                        countdownlist[i].SetActive(true);
                    }
                    qpindex = 0;
                    qpwaitindex = 0;
                    if (qpcenterwaitcount == 0)
                    {
                        isplay = false;
                    }
                    else if (playover)
                    {
                        isplay = false;
                    }
                    else
                    {
                        qpwait = qpcenterwaitcount;
                        qpwaitindex = 0;
                        playover = true;
                    }
                    // Returns the view to the first page shortly before the next tick.
                    Invoke("sethideimg", tpplayspeed - 0.1f);
                }
            }
            // Cleared whatever step ran, so ticks stay one interval apart.
            totalTime = 0;
        }

    }

    private void waitbluesend()
    {
        StartCoroutine(sendblueth("63 73 08 0F 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 ED 00"));
    }
    private void sethideimg()
    {
        cc.nextchild(0);
        indexgb.GetComponent<Image>().sprite = splist[1];
    }

    /// <summary>
    /// Sends the command and then yields one frame.
    /// </summary>
    private IEnumerator sendblueth(string edit)
    {
        ISingleton<BlueToothMgr>.Instance.Light(edit);
        yield return 0;
    }

    private static float getpreludetime(float sp)
    {
        // Converts ticks per minute to seconds per tick: a speed of 120 gives 0.5 s.
        return 60 / sp;
    }

}
