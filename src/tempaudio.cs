/*
 * Controls a play button for a lesson's audio that also starts and stops microphone recording. The
 * clip comes either from FZGplaygamemgr's Song when mode is gqtz, or from an OGG file under
 * persistentDataPath through wudong, and it is placed on gmgr's AudioSource. Pressing while audio
 * plays stops both playback and recording. Pressing while stopped opens the CountDown panel, and
 * the countdown event runs startplay, which begins playback and recording. FixedUpdate then
 * advances an elapsed-seconds label and a progress fill until the source stops, and then resets
 * the button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class tempaudio : MonoBehaviour
{

    private AudioClip mcc;
    private AudioSource ass;
    [SerializeField]
    private MicrophoneMgr mic;
    [SerializeField]
    private GameObject gmgr;
    [SerializeField]
    private Text timetext;
    [SerializeField]
    private string mode;
    [SerializeField]
    private Sprite[] playsp;
    [SerializeField]
    private Image playfam;

    private int tpindex;
    private float[] tplist;
    private bool swapbl;

    private int countindex;
    private float[] tpcount;
    private bool istime;

    private int T, pint;
    private static int a;
    float totalTime = 0.0f;
    private void Start()
    {
        // The handler is given by its method name, so startplay must keep that name; OnDestroy
        // removes the listener.
        EventManager.instance.addEventListener(CustomEventObj.countdown, this.gameObject, "startplay");
    }

    

    private void OnEnable()
    {
        this.gameObject.GetComponent<Image>().sprite = playsp[0];
        // ass caches the same AudioSource that other methods fetch from gmgr each time, and
        // FixedUpdate reads its time and clip.
        ass = gmgr.transform.GetComponent<AudioSource>();
        pint = 2;
        if (mode == "gqtz")
        {
            showSong();
        }
        istime = false;
        T = 0;
        // a is static, so enabling any instance resets it for all of them.
        a = 0;
    }

    private void OnDestroy()
    {
        EventManager.instance.removeEventListener(CustomEventObj.countdown, this.gameObject);
    }

    public void showSong()
    {
        switch (mode)
        {
            case "gqtz":
                gqtzshow();
                break;
            case "yyfc":
                break;
            case "shiyinchang":

                break;
        }
    }

    private void gqtzshow()
    {
        // The button is shown and the clip set only when the manager reports an audio song;
        // otherwise the source keeps its previous clip.
        if (gmgr.GetComponent<FZGplaygamemgr>().SongIsAudio)
        {
            this.gameObject.GetComponent<Image>().enabled = true;
            mcc = gmgr.GetComponent<FZGplaygamemgr>().Song;
            gmgr.GetComponent<AudioSource>().clip = mcc;
        }
    }

    public void wudong(int idx, string[] songlist)
    {
        // An empty name leaves both the button visibility and the clip unchanged.
        if (songlist[idx].Length > 0)
        {
            this.gameObject.GetComponent<Image>().enabled = true;
            Debug.Log(songlist[idx] + ".OGG");
            // The extension is appended here, so songlist entries hold bare names.
            StartCoroutine(loadaudio(songlist[idx] + ".OGG"));
        }
    }


    public IEnumerator loadaudio(string pathname)
    {
        WWW www = new WWW("file:///" + Application.persistentDataPath + "/" + pathname);
        yield return www;
        mcc = www.GetAudioClip();
        gmgr.GetComponent<AudioSource>().clip = mcc;
        www.Dispose();
    }

    public void hidden()
    {
        this.gameObject.GetComponent<Image>().enabled = false;
    }

    public void OnPlayAudio()
    {
        if (gmgr.GetComponent<AudioSource>().isPlaying)
        {
            this.gameObject.GetComponent<Image>().sprite = playsp[0];
            mic.StopRecordAudio();
            gmgr.GetComponent<AudioSource>().Stop();
            istime = false;
        }
        else
        {
            // A zero-length clip counts as no audio for this lesson and shows a tip instead of the
            // countdown.
            if (gmgr.GetComponent<AudioSource>().clip.length == 0)
            {
                RENRITIA.UILogic.Singleton<RENRITIA.UILogic.UILogicMgr>.Instance.ShowTip("本节课暂无音频",1);
                return;
            }

            RENRITIA.UILogic.Singleton<RENRITIA.UILogic.UILogicMgr>.Instance.OpenUI("CountDown");
        }
        
    }

    public void startplay(CustomEventObj obj)
    {
        this.gameObject.GetComponent<Image>().sprite = playsp[1];
        mic.StartRecordAudio();
        gmgr.GetComponent<AudioSource>().Play();
        // The timer fields reset here, so each run counts from 00:00.
        T = 0;
        totalTime = 0;
        timetext.text = "00:00";
        istime = true;
    }

    void FixedUpdate()
    {
        if (istime)
        {
            Timer2();
            // Playback that ends by itself is caught here, and the button, label, progress fill
            // and recording are all reset.
            if (!gmgr.GetComponent<AudioSource>().isPlaying)
            {
                Debug.Log(gmgr.GetComponent<AudioSource>().isPlaying);
                istime = false;
                timetext.text = "00:00";
                playfam.fillAmount = 0;
                this.gameObject.GetComponent<Image>().sprite = playsp[0];
                mic.StopRecordAudio();
                return;
            }
            // The fill is the played fraction: 30 s into a 120 s clip gives 0.25.
            playfam.fillAmount = ass.time/ass.clip.length;
        }
    }

    private void Timer2()
    {
        // Time.deltaTime read inside FixedUpdate returns the fixed timestep, so this sums fixed
        // steps.
        totalTime += Time.deltaTime;

        if (totalTime >= 1)
        {
            T++;
            // T is whole seconds shown as minutes and seconds, so T = 75 gives 01:15.
            timetext.text = string.Format("{0:d2}:{1:d2}",T/60,T%60);
            // Any time beyond the full second is discarded rather than carried into the next
            // count.
            totalTime = 0;
           
        }
    }
}
