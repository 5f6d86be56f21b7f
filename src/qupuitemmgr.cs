/*
 * Runs a song-playing exercise. Start loads the sheet pages, note entries, beat speed and wait
 * counts from the course save file. It then builds the pages, a row of countdown balls and one
 * bulb per note entry, and registers for the countdown and Bluetooth-reply events. The play button
 * goes through the CountDown UI, whose countdown event calls startplay to reset state and start
 * the audio and the microphone. FixedUpdate then calls playtime every fixed step to count beats,
 * and onetwo lights each bulb in turn and sends its Bluetooth command. BleBack judges the replies
 * for the lit bulb and colours it, and playtime turns red any bulb still lit when the next beat
 * arrives.
 */
using UnityEngine;
using System.Collections;
using RENRITIA.Framwork;
using DG.Tweening;
using System.Collections.Generic;
using RENRITIA.Common;
using UnityEngine.UI;
using System.Linq;
using RENRITIA.UILogic;

public class qupuitemMgr : MonoBehaviour
{
    [SerializeField]
    private MicrophoneMgr mic;
    [SerializeField]
    private GameObject playmgr;
    [SerializeField]
    private CenterOnChild cc;

    [SerializeField]
    private GameObject qupu, countdown, ov;  //音符预置，倒计时预制，高亮渐变预制
    [SerializeField]
    private Sprite[] splist;  //红灯泡初始状态，绿灯泡，红灯泡，倒计时绿球
    [SerializeField]
    private Image topimg, isplayfm;  //上面风琴，进度条
    [SerializeField]
    private Image playbtn;
    [SerializeField]
    private Sprite[] playbtnsp;

    public Vector2 topsize, texsize;
    public Texture[] texlist;
    public string[] playinfolist;   //弹奏数据
    public float playspeed;
    public int qpbast;   //倒计时数据
    public int qpfastwaitcount;  //弹奏过程中等待时间
    public int qpcenterwaitcount;  //弹奏完成后等待时间
    /// <summary>
    /// gblist is index-aligned with playinfolist, because rests get an empty placeholder, so
    /// qpindex addresses both lists.
    /// </summary>
    public List<GameObject> qplist, gblist, countdownlist = new List<GameObject>();  //音符列表，灯泡列表，初始化倒计时列表
    public bool isplay;   //是否开始弹奏判断
    private float tpplayspeed;
    private AudioSource gbas;
    private int qpindex, countdownindex; // 音符index ， 倒计时球index
    private float totalTime; //计时器
    private GameObject tpindeximg; //当前状态灯泡
    /// <summary>
    /// Holds the distinct replies for the lit note. onetwo seeds it with the note's first expected
    /// reply, and it is cleared after each judgment or when it overflows.
    /// </summary>
    private List<string> blebackstrlist = new List<string>(); //记录蓝牙返回回来的命令
    private int qpwait;  //音符播放间隔节拍
    private int qpwaitindex; // 等待播放index
    /// <summary>
    /// False during the first pass. It is set when the first pass ends, so that the next end of the
    /// notes stops play.
    /// </summary>
    private bool playover;  //结尾判断
    /// <summary>
    /// The expected replies of the lit note, taken from its blebackvalue.
    /// </summary>
    private string[] strlist; //当前状态蓝牙命令
    private Sprite tpsp; //当前灯泡状态渐变图片
    // Use this for initialization
    void Start()
    {
        // Listeners are registered by method name on this GameObject, and OnDestroy removes both.
        EventManager.instance.addEventListener(CustomEventObj.BleBack, this.gameObject, "BleBack");
        EventManager.instance.addEventListener(CustomEventObj.countdown, this.gameObject, "startplay");

        string courseName = Default_C.coursefilename;
        // Each entry is either the text "null" for a rest or a JSON qpsd that carries the page
        // number hvalue, the bulb position, the command to send and the expected replies.
        playinfolist = ES2.LoadArray<string>(courseName + "?tag=gqtzqpinfolist");
        texlist = ES2.LoadArray<Texture>(courseName + "?tag=gqtzqptexlist");
        texsize = ES2.Load<Vector2>(courseName + "?tag=gqtzqptexsize");
        playspeed = ES2.Load<float>(courseName + "?tag=gqtzspeed");
        Debug.Log(playspeed);
        qpbast = ES2.Load<int>(courseName + "?tag=gqtzqpbast");
        qpfastwaitcount = ES2.Load<int>(courseName + "?tag=gqtzqpfastwaitcount");
        qpcenterwaitcount = ES2.Load<int>(courseName + "?tag=gqtzqpqpcenterwaitcount");


        Texture2D tex = ES2.Load<Texture2D>(courseName + "?tag=gqtztoptex");
        // Sprites here use the full texture rect with pivot (0,0).
        topimg.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
        topsize = ES2.Load<Vector2>(courseName + "?tag=gqtztoptexsize");
        topimg.GetComponent<RectTransform>().sizeDelta = topsize;
        // All sheet pages share one cell size from the save file.
        this.gameObject.GetComponent<GridLayoutGroup>().cellSize = texsize;

        for (int i = 0; i < texlist.Length; i++)
        {
            CreatGb(0, qupu, gameObject.GetComponent<Transform>(), new Vector3(0, 0, 0), texlist[i]);
			// The countdown row is created once, on the first page, and CreatGb collects its
			// balls.
			if(i==0)
            CreatGb(1, countdown, qplist[0].transform.GetChild (0).transform, new Vector3(0,0,0),null);
        }
		for (int i = 0; i < playinfolist.Length; i++) {
			// A rest gets an empty GameObject with no Image, so that gblist stays aligned with
			// playinfolist.
			if (playinfolist [i] == "null") {
				gblist.Add (new GameObject ());
			}
else{
				qpsd msg = JsonUtility.FromJson<qpsd> (playinfolist [i]);
				// hvalue is 1-based, so hvalue 2 puts the bulb under qplist[1].
				Transform parent = qplist [msg.hvalue - 1].transform.GetChild (0).transform;
				CreatGb (2, ov, parent, msg.pos,null);
			}
		}

			
        cc.enabled = true;
        // Beat length in seconds: playspeed 120 gives 0.5.
        tpplayspeed = getpreludetime(playspeed);
        gbas = playmgr.GetComponent<AudioSource>();
    }



    void OnDestroy()
    {
        EventManager.instance.removeEventListener(CustomEventObj.BleBack, this.gameObject);
        EventManager.instance.removeEventListener(CustomEventObj.countdown, this.gameObject);
    }
    /// <summary>
    /// Hiding the panel stops the play, resets the button, stops the audio and resets the microphone.
    /// </summary>
    void OnDisable()
    {
        isplay = false;
        playbtn.sprite = playbtnsp[0];
        playmgr.GetComponent<AudioSource>().Stop();
        mic.ResRec();
    }
    /// <summary>
    /// Type 0 makes a sheet page from tx and adds it to qplist. Type 1 makes the countdown row at x
    /// -560. Type 2 makes a note bulb at pos.x with y fixed at -190. Only type 0 reads tx and only
    /// type 2 reads pos.
    /// </summary>
    void CreatGb(int type, GameObject obj, Transform gb, Vector3 pos, Texture tx)
    {
        GameObject go = Instantiate(obj);
        go.transform.SetParent(gb);
        go.transform.localScale = new Vector3(1, 1, 1);
        go.SetActive(true);
        if (type != 0)
        {
            Vector3 tpv;
            if (type == 1)
            {
                foreach (Transform item in go.transform)
                {
                    countdownlist.Add(item.gameObject);
                }
                tpv = new Vector3(-500-60, 0, 0);  //  假-500左右   实际是-560
            }
            else
            {
                tpv = new Vector3(pos.x, -190, 0);
            }
            go.GetComponent<Transform>().localPosition = tpv;
        }
        if (type == 0)
        {
            go.GetComponent<Transform>().localPosition = new Vector3(0, 0, 0);
            go.GetComponent<Image>().sprite = Sprite.Create(tx as Texture2D, new Rect(0, 0, tx.width, tx.height), new Vector2(0, 0));
            qplist.Add(go);
        }
        else if (type == 2)
        {
            gblist.Add(go);
        }

    }
    /// <summary>
    /// Works as the play button toggle: while audio plays it stops the audio, recording and
    /// progress bar, and otherwise it takes the countdown path.
    /// </summary>
    public void isshwospeed()
    {
        if (playmgr.GetComponent<AudioSource>().isPlaying)
        {//播放过程中
            isplayfm.fillAmount = 0;
            mic.StopRecordAudio();
            isplay = false;
            playbtn.sprite = playbtnsp[0];
            playmgr.GetComponent<AudioSource>().Stop();

        }
        else if (!playmgr.GetComponent<AudioSource>().isPlaying)
        {
            OnPlay();

        }
    }
    public void OnPlay()
    {
        // startplay runs later, when the countdown event fires.
        UILogicMgr.Instance.OpenUI("CountDown");
    }
    public void startplay(CustomEventObj obj)
    {
        playbtn.sprite = playbtnsp[1];
        countdownindex = 0;
        qpindex = 0;
        qpwaitindex = 0;
        qpwait = qpfastwaitcount;
		Debug.Log (qpwait);
        playover = false;
        // A play that was stopped leaves no lit note to be judged in this one.
        tpindeximg = null;
        blebackstrlist.Clear();


        // The try lets the loop pass rest placeholders, which have no Image.
        for (int i = 0; i < gblist.Count; i++)
        {
            try
            {
                gblist[i].GetComponent<Image>().sprite = splist[3];
            }
            catch { }
        }

        for (int i = 0; i < countdownlist.Count; i++)
        {
            countdownlist[i].SetActive(true);
        }
        isplay = true;
        // Stopping before Play restarts the clip from its beginning.
        playmgr.GetComponent<AudioSource>().Stop();
        playmgr.GetComponent<AudioSource>().Play();
        Debug.Log(isplay);
        mic.StartRecordAudio();
    }
    void FixedUpdate()
    {
        if (isplay)
        {//是否开始演奏
            playtime();
        }
        if (gbas.isPlaying)
        {
            isplayfm.fillAmount = gbas.time / gbas.clip.length;
        }
        else if (isplayfm.fillAmount > 0.9f && (!isplay))
        {//演奏结束
            Debug.Log("playover");
            playbtn.sprite = playbtnsp[0];
            isplayfm.fillAmount = 0;
            mic.StopRecordAudio();
        }
    }
    private void playtime()
    {
        //开始计时
        totalTime = totalTime + Time.fixedDeltaTime;

        if (totalTime >= tpplayspeed)
        {//计时器
            // First waits qpwait - qpbast - 1 beats, then hides one countdown ball per beat for
            // qpbast beats. With qpwait 8 and qpbast 4, the first note lights on the eighth beat.
            if (qpwaitindex < qpwait-qpbast-1)
            {//音符间隙等待
                qpwaitindex++;
            }
            else if (countdownindex < qpbast)
            {//倒计时亮暂停
                countdownlist[countdownindex].SetActive(false);
                countdownindex++;
            }
            else
            {
                // When a new beat starts, a note that was lit but never judged by BleBack is
                // turned red, and the keys reported for it are dropped as a judged note's are.
                if (tpindeximg != null)
                {
                    tpindeximg.GetComponent<Image>().sprite = splist[2];
                    blebackstrlist.Clear();
                }
                // One entry is handled per beat, rests included.
                if (qpindex < gblist.Count)
                {//正常演奏过程
                    onetwo();
                    qpindex++;
                }
                else
                {//结尾等待
                    // The countdown balls come back and qpindex returns to 0, so a following pass
                    // restarts from the first note.
                    countdownindex = 0;
                          for (int i = 0; i < qpbast; i++)
                      {
                          countdownlist[i].SetActive(true);
                      }
                    qpindex = 0;
                    qpwaitindex = 0;
                    // With qpcenterwaitcount 0, play stops after one pass. Otherwise the first end
                    // sets playover and waits qpcenterwaitcount beats, countdown included, before
                    // running the notes again. The second end stops play, sends the fixed command
                    // and stops recording.
                    if (qpcenterwaitcount == 0)
                    {
                        isplay = false;
                    }
                    else if (playover)
                    {//彻底结束
                        isplay = false;
                        StartCoroutine(sendblueth("63 73 14 00 00 00"));
                        mic.StopRecordAudio();
                    }
                    else
                    {//等待结束
                        qpwait = qpcenterwaitcount;
                        qpwaitindex = 0;
                        playover = true;
                    }
                }
            }
            // Any time past the beat boundary is dropped, not carried into the next beat.
            totalTime = 0;
        }
    }
    private void onetwo()
    {
        if (playinfolist[qpindex] != "null")
        {
            gblist[qpindex].GetComponent<Image>().sprite = splist[0];
            qpsd msg = JsonUtility.FromJson<qpsd>(playinfolist[qpindex]);
            blebackstrlist.Add(msg.blebackvalue[0]);
            // Scrolls the sheet to the note's page, at index hvalue - 1.
            cc.nextchild(msg.hvalue - 1);
            StartCoroutine(sendblueth(msg.blesendvalue));
            tpindeximg = gblist[qpindex];
            strlist = msg.blebackvalue;

        }
        else
        {
            // A rest sends the same fixed command as the end of play and leaves no note to judge.
            StartCoroutine(sendblueth("63 73 14 00 00 00"));
            tpindeximg = null;
        }
    }
    /// <summary>
    /// Wraps the Light call in a coroutine that ends after one frame.
    /// </summary>
    IEnumerator sendblueth(string edit)
    {
        ISingleton<BlueToothMgr>.Instance.Light(edit);
        yield return 0;
    }
    /// <summary>
    /// Collects distinct replies for the lit bulb until their count equals the expected count. It
    /// then paints the bulb with splist[1] on a match and splist[2] otherwise, and stops judging
    /// it. More replies than expected clear the list to start over. Replies arriving with no lit
    /// bulb are ignored.
    /// </summary>
    void BleBack(CustomEventObj obj)
    {
        if (tpindeximg)
        {
            if (!blebackstrlist.Contains((string)obj.arguments["msg"]))
            {
                blebackstrlist.Add((string)obj.arguments["msg"]);
            }
            if (strlist.Length == blebackstrlist.Count)
            {
                if (strlist.Length == 1)
                {
                    if (strlist[0] == blebackstrlist[0])
                    {
                        tpsp = splist[1];
                    }
                    else
                    {
                        tpsp = splist[2];
                    }
                }
                else
                {
                    if (compareArr(blebackstrlist.ToArray(), strlist))
                    {
                        tpsp = splist[1];
                    }
                    else
                    {
                        tpsp = splist[2];
                    }
                }
                tpindeximg.GetComponent<Image>().sprite = tpsp;
                tpindeximg = null;
                blebackstrlist.Clear();
            }
            else if (strlist.Length < blebackstrlist.Count)
            {
                blebackstrlist.Clear();
            }
        }
    }

    /// <summary>
    /// Returns true when both arrays have the same length and the join finds as many pairs as arr1
    /// has items. Order is ignored, so {a,b} matches {b,a}.
    /// </summary>
    public static bool compareArr(string[] arr1, string[] arr2)
    {
        var join = from a in arr1 join b in arr2 on a equals b select a;

        return arr1.Length == arr2.Length && join.Count() == arr1.Length;
    }

    /// <summary>
    /// If sp is 0, the float division gives infinity, so the beat timer never fires.
    /// </summary>
    static float getpreludetime(float sp)
    {
        return 60 / sp;
    }
}
