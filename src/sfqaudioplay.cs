/*
 * Plays a fast or slow song clip through the AudioSource on gmgr, records the microphone during
 * playback, and animates beat visuals in step with the clip. Start loads song data from the course
 * file with ES2 (loadsongtm), waitsp lays out the row images, and loadover precomputes beat
 * timestamp arrays for both speeds. fastplay or slowplay selects one pair of arrays and starts the
 * clip. Each frame Update compares the clip time with those arrays to tick the countdown and set
 * image fill amounts, while Timer2 updates the mm:ss clock. The lists must exist before a play
 * call, because Update indexes them as soon as audio is playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RENRITIA.Common;

public class sfqaudioplay : MonoBehaviour {
    [SerializeField] MicrophoneMgr mic;
    [SerializeField]
    private GameObject gmgr;
    [SerializeField]
    GameObject BG;
    [SerializeField]
    Text timetext;
    [SerializeField]
    private Sprite playico;
    [SerializeField]
    private Sprite stopico;
    [SerializeField]
    private Image fastimg;
    [SerializeField]
    private Image slowimg;
    [SerializeField]
    GameObject[] imgbg;
    [SerializeField]
    Image[] img;
    [SerializeField]
    private countdown cd;
    public AudioClip fast;
    public AudioClip slow;

    /// <summary>
    /// Even entries are background textures for imgbg and odd entries are textures for img, so it
    /// needs at least row * 2 entries.
    /// </summary>
    public Texture[] SongBeatList;
    public Vector2[] SongBeatHW;
    public Vector3[] SongBeatV3;
    public int fmcount;

    /// <summary>
    /// Fill amounts, one per beat, for the first image; fm1 and fm2 feed the second and third
    /// images when fmcount is 1 or 2.
    /// </summary>
    public float[] fm;

    public float[] fm1;

    public float[] fm2;

    /// <summary>
    /// Number of rows in use; it is loaded as a float and cast to int for loops, and imgbg and img
    /// need at least that many entries.
    /// </summary>
    public float row;
    /// <summary>
    /// Beats per minute, so 60 / fastspeed is seconds per beat; at 120 that is 0.5 s.
    /// </summary>
    public float fastspeed;
    public float slowspeed;

    public float[] fastlist;
   
    public float[] slowlist;

   
    /// <summary>
    /// Lead-in length in bars, where a bar is beat beats long (see getpreludetime).
    /// </summary>
    public float prelude;

    
    /// <summary>
    /// Bars inserted between the first and second pass of the song.
    /// </summary>
    public float interlude;

  
    public float beat;

    AudioSource ass;
    /// <summary>
    /// Next position in tplist; Update advances it at most once per frame.
    /// </summary>
    int tpindex;
    /// <summary>
    /// Points to fastlist or slowlist after a play call.
    /// </summary>
    float[] tplist;
    /// <summary>
    /// Makes the mid-song clearing of the fills run only once per playback.
    /// </summary>
    bool swapbl;
    float[] fastcountdown;
    float[] slowcountdown;
    /// <summary>
    /// Next position in tpcount for the countdown.
    /// </summary>
    int countindex;
    float[] tpcount;

    /// <summary>
    /// When nonzero, setlist and countlist shift timings by part of a bar.
    /// </summary>
    public int irregularitybt;

    private bool istime;

    /// <summary>
    /// Whole seconds shown on the clock text.
    /// </summary>
    private int T;
    private int pint;
    void Start()
    {
        ass = gmgr.transform.GetComponent<AudioSource>();
        pint = 0;
        // Song data is loaded only for course types "ykll" or "fzg" and only when SongIsAudio is
        // set; otherwise the inspector values stay in place.
        if (Default_C.coursetype == "ykll" || Default_C.coursetype == "fzg")
        {
            BG.SetActive(gmgr.transform.GetComponent<playgamemgr>().SongIsAudio);
            if (gmgr.transform.GetComponent<playgamemgr>().SongIsAudio)
            {
                StartCoroutine(loadsongtm());
                fast = gmgr.transform.GetComponent<playgamemgr>().SongFast;
                slow = gmgr.transform.GetComponent<playgamemgr>().SongSlow;

            }
            
        }
    }

    /// <summary>
    /// Resets the clock, the indexes, the fills and the countdown so every enable starts from the
    /// first beat.
    /// </summary>
    private void OnEnable()
    {
        T = 0;
        istime = false;
        resetimgfm();
        cd.reset((int)beat);
        countindex = 0;
        for (int d = 0; d < (int)row; d++)
        {
            imgbg[d].SetActive(true);
        }
    }

    /// <summary>
    /// Stops the clip and the recording so nothing keeps playing or recording while the panel is
    /// hidden.
    /// </summary>
    private void OnDisable()
    {
        gmgr.GetComponent<AudioSource>().Stop();
        mic.ResRec();
        resetimgfm();
        cd.reset((int)beat);
        countindex = 0;
        for (int d = 0; d < (int)row; d++)
        {
            imgbg[d].SetActive(false);
        }
        StartCoroutine(waitset(0.1f));
    }

    /// <summary>
    /// Each value is read from the course file under its own tag; fm1 and fm2 are read only when
    /// fmcount is above zero.
    /// </summary>
    IEnumerator loadsongtm()
    {
        string findname = Default_C.coursefilename;
        fmcount = ES2.Load<int>(findname + "?tag=songfmcount");
        SongBeatList = ES2.LoadArray<Texture>(findname + "?tag=SongBeatList");
        SongBeatHW = ES2.LoadArray<Vector2>(findname + "?tag=SongBeatHW");
        SongBeatV3 = ES2.LoadArray<Vector3>(findname + "?tag=SongBeatV3");

        fm = ES2.LoadArray<float>(findname + "?tag=songfm");
        if (fmcount > 0)
        {
            fm1 = ES2.LoadArray<float>(findname + "?tag=songfm1");
            fm2 = ES2.LoadArray<float>(findname + "?tag=songfm2");
        }
        irregularitybt = ES2.Load<int>(findname + "?tag=irregularitybt");
        row = ES2.Load<float>(findname + "?tag=songrow");
        fastspeed = ES2.Load<float>(findname + "?tag=songfastspeed");
        slowspeed = ES2.Load<float>(findname + "?tag=songslowspeed");
        prelude = ES2.Load<float>(findname + "?tag=songprelude");
        interlude = ES2.Load<float>(findname + "?tag=songinterlude");
        beat = ES2.Load<float>(findname + "?tag=songbeat");

        // Layout waits 0.1 s in waitsp before touching imgbg and img.
        StartCoroutine(waitsp(0.1f));
        yield return 0;
    }

    /// <summary>
    /// Sizes and places each imgbg from SongBeatHW and SongBeatV3 by row index, then splits
    /// SongBeatList. With row 2, entries 0 and 2 go to imgbg[0] and imgbg[1], and entries 1 and 3
    /// go to img[0] and img[1]. Every entry must be a Texture2D for the cast.
    /// </summary>
    IEnumerator waitsp(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        for (int d = 0; d < (int)row; d++)
        {
            imgbg[d].SetActive(true);
            imgbg[d].GetComponent<RectTransform>().sizeDelta = SongBeatHW[d];
            imgbg[d].GetComponent<Transform>().localPosition = SongBeatV3[d];
        }
        int bgindex = 0;
        int imgindex = 0;
        for (int d = 0; d < (int)row * 2; d++)
        {
            Debug.Log(d % 2);
            if (d % 2 == 0)
            {
                Texture2D tx = (Texture2D)SongBeatList[d];
                imgbg[bgindex].GetComponent<Image>().sprite = Sprite.Create(tx, new Rect(0, 0, tx.width, tx.height), new Vector2(0.5f, 0.5f));
                bgindex += 1;
            }
            else
            {
                Texture2D tx = (Texture2D)SongBeatList[d];
                img[imgindex].sprite = Sprite.Create(tx, new Rect(0, 0, tx.width, tx.height), new Vector2(0.5f, 0.5f));
                imgindex += 1;
            }
        }

        // Timestamps are built only after layout, so fastlist and slowlist are empty until about
        // 0.1 s after loading.
        loadover();
    }

    /// <summary>
    /// max is the number of beats in one pass of the song. With fmcount 0 the fm pattern repeats
    /// once per row, so fm of 8 entries and row 2 gives 16. With fmcount 1 or 2 the arrays are
    /// added together. Any other fmcount leaves max at 0 and produces empty lists.
    /// </summary>
    void loadover()
    {
        float max = 0;

        if (fmcount == 0)
        {
            max = fm.Length * row;
        }
        else
        {
            switch (fmcount)
            {
                case 1:
                    max = fm.Length + fm1.Length;
                    break;
                case 2:
                    max = fm.Length + fm1.Length + fm2.Length;
                    break;
            }
        }
        fastlist = setlist(fastspeed, beat, max, prelude, interlude, irregularitybt);
        slowlist = setlist(slowspeed, beat, max, prelude, interlude, irregularitybt);
        fastcountdown = countlist(fastspeed, beat, max, prelude, interlude,irregularitybt);
        slowcountdown = countlist(slowspeed, beat, max, prelude, interlude,irregularitybt);
    }

    /// <summary>
    /// Clears the fill of every row image after waitTime seconds, so the bars are empty before the
    /// next pass.
    /// </summary>
    IEnumerator waitset(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        for (int d = 0; d < row; d++)
        {
            img[d].fillAmount = 0;
        }
    }

    /// <summary>
    /// Returns 2 * mx beat times in seconds: a first pass, then a second pass after the interlude.
    /// The start is pl bars minus a quarter bar. Example: sp 120, bt 4, pl 1, il 1, mx 2 gives a
    /// bar of 2 s and a start of 1.5. The first pass is 2.0 and 2.5. The second pass adds 2 s of
    /// interlude plus one beat for 5.0, then 5.5.
    /// </summary>
    static float[] setlist(float sp, float bt, float mx, float pl, float il,int irregularitybt)
    {
        List<float> L = new List<float>();
        //预备拍时间 sp=一分钟多少拍
        float preludetime = getpreludetime(sp, bt);
        //前导拍后面一个拍 = 预备拍时间*预备拍数量-预备拍时间/4 音乐比时间慢了半拍 所以减一个1/4拍
        float tptime = preludetime * pl - preludetime / 4;
        bool interludeadded = false;
        for (int x = 0; x < mx * 2; x++)
        {
            if (x < mx)
            {
                tptime += 60 / sp;
                L.Add(tptime);
            }
            else
            {
                //加间拍的时间
                if (!interludeadded)
                {
                    tptime += getpreludetime(sp, bt) * il;
                    if (irregularitybt != 0)
                    {
                        // Takes preludetime / bt off bt times, which removes one whole bar; with a
                        // 2 s bar of 4 beats that is 0.5 four times.
                        for(int z = 0; z < bt; z++)
                        {
                            tptime-= getpreludetime(sp, bt)/bt;
                        }
                    }
                    interludeadded = true;
                }
                tptime += 60 / sp;
                L.Add(tptime);
            }
        }
        return L.ToArray();
    }

    /// <summary>
    /// Builds countdown tick times: bt lead-in ticks one beat apart, then bt more ticks. Example:
    /// sp 120, bt 4, pl 1, il 1, max 2, irregularitybt 0 gives lead-in ticks at 0.5, 1, 1.5 and 2.
    /// The loop then runs 6 beats and keeps the last 4, which are 3.5, 4, 4.5 and 5. The last of
    /// these matches setlist's second-pass start at 5.0.
    /// </summary>
    static float[] countlist(float sp, float bt, float max, float pl, float il ,int irregularitybt)
    {
        List<float> L = new List<float>();
        float preludetime = getpreludetime(sp, bt);
        float tptimep = preludetime * (pl-1);
        if (irregularitybt != 0)
        {
            // Moves the lead-in later by the (bt - irregularitybt) beats of the bar.
            tptimep += getpreludetime(sp, bt) / bt*(bt-irregularitybt);
        }
        //前导拍
        for (int r = 0; r < bt; r++)
        {
            tptimep += 60 / sp;
            L.Add(tptimep);
        }

        if (il == 0)
        {//间拍
            for (int r = 0; r < bt; r++)
            {
                tptimep += 1111;
                L.Add(tptimep);
            }
        }
        else
        {
            if (irregularitybt != 0)
            {//异形倒数
                tptimep -= getpreludetime(sp, bt) / bt * (bt);
            }
            // Steps through the first pass and the interlude beat by beat and keeps only the final
            // bt times, the bar just before the second pass.
            for (int a = 0; a < max + il * bt; a++)
            {
                tptimep += 60 / sp;
                if (a >= max + il * bt - bt)
                {
                    L.Add(tptimep);
                }
            }
        }
        return L.ToArray();
    }
    /// <summary>
    /// Seconds per bar: 60 / sp * bt, so 120 bpm with 4 beats gives 2 s.
    /// </summary>
    static float getpreludetime(float sp, float bt) 
    {
        return 60 / sp * bt;
    }

    /// <summary>
    /// Last speed started (1 slow, any other value fast); it is static, so every instance shares
    /// it.
    /// </summary>
    static int pa=0;
    /// <summary>
    /// Toggle logic: while recording, pressing the same speed again stops the clip, and pressing
    /// the other speed switches to it. When not recording, either speed starts at once. Update
    /// stops recording when the clip ends, so the next press starts playback again.
    /// </summary>
    public void fastorslow(int a)
    {
        if (a == 1)
        {
            if (mic.isrecordaudio())
            {
                mic.ResRec();
                if(pa == a)
                {
                    gmgr.GetComponent<AudioSource>().Stop();
                }
                else
                {
                    slowplay();
                    mic.StartRecordAudio();
                    pa = a;
                }
            }
            else
            {
                slowplay();
                mic.StartRecordAudio();
                pa = a;
            }
        }
        else
        {
            if (mic.isrecordaudio())
            {
                mic.ResRec();
                if(pa == a)
                {
                    gmgr.GetComponent<AudioSource>().Stop();
                }
                else
                {
                    fastplay();
                    mic.StartRecordAudio();
                    pa = a;
                }
            }
            else
            {
                fastplay();
                mic.StartRecordAudio();
                pa = a;
            }
        }
    }

    /// <summary>
    /// Swaps in the precomputed fast arrays and resets indexes, fills and countdown before playing,
    /// so Update reads from the first beat.
    /// </summary>
    public void fastplay()
    {
        tplist = fastlist;
        tpcount = fastcountdown;
        pint = 1;
        resetimgfm();
        cd.reset((int)beat);
        countindex = 0;
        gmgr.GetComponent<AudioSource>().clip = fast;
        gmgr.GetComponent<AudioSource>().Play();
        fastimg.sprite = stopico;
        slowimg.sprite = playico;
        T = 0;
        istime = true;
    }

    //慢速
    public void slowplay()
    {
        tplist = slowlist;
        tpcount = slowcountdown;
        pint = 3;
        resetimgfm();
        cd.reset((int)beat);
        countindex = 0;
        gmgr.GetComponent<AudioSource>().clip = slow;
        gmgr.GetComponent<AudioSource>().Play();
        slowimg.sprite = stopico;
        fastimg.sprite = playico;
        T = 0;
        istime = true;
    }

    /// <summary>
    /// Clearing the fills is delayed 0.1 s through waitset instead of happening at once.
    /// </summary>
    void resetimgfm()
    {
        tpindex = 0;
        swapbl = false;
        StartCoroutine(waitset(0.1f));
    }

    /// <summary>
    /// When istime is set and the clip has stopped, Update resets the icons and clock text and
    /// stops recording.
    /// </summary>
    private void Update()
    {
        if (istime)
        {
            Timer2();
            if (!gmgr.GetComponent<AudioSource>().isPlaying)
            {
                Debug.Log(gmgr.GetComponent<AudioSource>().isPlaying);
                slowimg.sprite = playico;
                fastimg.sprite = playico;
                istime = false;
                timetext.text = "00:00";
                mic.StopRecordAudio();
            }
        }
        if (ass.isPlaying)
        {
            //countdown
            if (countindex < tpcount.Length)
            {
                // A tick fires once for each timestamp passed, at most one per frame.
                if (ass.time > tpcount[countindex])
                {
                    cd.cd();
                    countindex++;
                }
                // During the second before the middle entry, the start of the second tick group,
                // the countdown is reset every frame.
                if (ass.time > tpcount[tpcount.Length / 2]-1 && ass.time < tpcount[tpcount.Length / 2])
                {
                    cd.reset((int)beat);
                }
            }
            if (tpindex < tplist.Length)
            {
                if (ass.time > tplist[tpindex])
                {
                    if (fmcount == 0)
                    {
                        // With fmcount 0 one fm pattern fills each row in turn. With fm of 8
                        // entries and row 2, beats 0–7 fill img[0], 8–15 fill img[1], and 16–23
                        // wrap back to img[0] for the second pass.
                        int fmindex = tpindex / fm.Length % (int)row;
                        img[fmindex].fillAmount = fm[tpindex % fm.Length];
                    }
                    else
                    {
                        // With fmcount set, fm, fm1 and fm2 drive img[0], img[1] and img[2] in
                        // sequence, and the same ranges repeat once for the second pass. With fm
                        // and fm1 of 4 each and fm2 empty, beats 0–3, 4–7, 8–11 and 12–15 go to
                        // img 0, 1, 0 and 1.
                        if (tpindex < fm.Length)
                        {
                            img[0].fillAmount = fm[tpindex % fm.Length];
                        }
                        if (tpindex >= fm.Length && tpindex < fm.Length + fm1.Length)
                        {
                            img[1].fillAmount = fm1[(tpindex - fm.Length) % fm1.Length];
                        }
                        if (fm2.Length != 0)
                        {
                            if (tpindex >= fm.Length + fm1.Length && tpindex < fm.Length + fm1.Length + fm2.Length)
                            {
                                img[2].fillAmount = fm2[(tpindex - fm.Length - fm1.Length) % fm2.Length];
                            }
                            if (tpindex >= fm.Length + fm1.Length + fm2.Length && tpindex < fm.Length * 2 + fm1.Length + fm2.Length)
                            {
                                img[0].fillAmount = fm[(tpindex - fm.Length - fm1.Length - fm2.Length) % fm.Length];
                            }
                            if (tpindex >= fm.Length * 2 + fm1.Length + fm2.Length && tpindex < fm.Length * 2 + fm1.Length * 2 + fm2.Length)
                            {
                                img[1].fillAmount = fm1[(tpindex - fm.Length * 2 - fm1.Length - fm2.Length) % fm1.Length];
                            }
                            if (tpindex >= fm.Length * 2 + fm1.Length * 2 + fm2.Length && tpindex < fm.Length * 2 + fm1.Length * 2 + fm2.Length * 2)
                            {
                                img[2].fillAmount = fm2[(tpindex - fm.Length * 2 - fm1.Length * 2 - fm2.Length) % fm2.Length];
                            }
                        }
                        else
                        {
                            if (tpindex >= fm.Length + fm1.Length && tpindex < fm.Length * 2 + fm1.Length)
                            {
                                img[0].fillAmount = fm[(tpindex - fm.Length - fm1.Length) % fm.Length];
                            }
                            if (tpindex >= fm.Length * 2 + fm1.Length && tpindex < fm.Length * 2 + fm1.Length * 2)
                            {
                                img[1].fillAmount = fm1[(tpindex - fm.Length * 2 - fm1.Length) % fm1.Length];
                            }
                        }
                    }

                    // At the last beat of the first pass, the fills are cleared after 1 s, before
                    // the second pass starts.
                    if (tpindex >= tplist.Length / 2 - 1 && !swapbl)
                    {
                        StartCoroutine(waitset(1));
                        swapbl = true;
                    }
                    tpindex++;
                }
            }
        }
    }

    /// <summary>
    /// Adds frame time and counts a second once 1 s has gathered; setting totalTime back to 0 drops
    /// the leftover fraction. T of 75 shows "01:15".
    /// </summary>
    private void Timer2()
    {
        totalTime += Time.deltaTime;
        if (totalTime >= 1)
        {
            T += 1;
            timetext.text = string.Format("{0:d2}:{1:d2}", (T / 60), (T % 60));
            totalTime = 0;
        }
    }

    private float totalTime;

}
