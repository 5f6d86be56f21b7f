/*
 * Plays the clip held by DataMgr through this object's AudioSource, with a play/pause toggle, a
 * restart button and an mm:ss elapsed-time readout. The exit button appears five seconds after
 * Start. It appears earlier if an updaterequest event arrives, which also changes the tips text.
 */
using RENRITIA.Framwork;
using Data;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AudioPanel : RENRITIA.UILogic.UIBase
{
    [SerializeField]
    private Image playimg;

    [SerializeField]
    private Sprite[] sp;

    [SerializeField]
    private Text timetext;

    [SerializeField]
    private GameObject exitbtn;

    [SerializeField]
    private Text tipstext;

    private AudioSource source;

    /// <summary>
    /// True only after a play or restart press and false after a pause. Update refreshes the time
    /// text only while it is set, so the readout freezes on pause.
    /// </summary>
    bool islcok = false;

    private void Awake()
    {
        uiPanelDesc = "AudioPanel";
    }

    void Start()
    {
        EventManager.instance.addEventListener(CustomEventObj.updaterequest,gameObject,"updaterequest");
        source = gameObject.GetComponent<AudioSource>();
        source.clip = ISingleton<DataMgr>.Instance.ac;
        Invoke("showexit",5f);
    }

    void updaterequest(CustomEventObj obj)
    {
        tipstext.text = "保存完毕";
        showexit();
    }

    void showexit()
    {
        exitbtn.SetActive(true);
    }

    public void OnPlay()
    {
        // sp[0] is shown while paused and sp[1] while playing; sp needs at least two sprites.
        if (source.isPlaying)
        {
            playimg.sprite = sp[0];
            source.Pause();
            islcok = false;
        }
        else
        {
            playimg.sprite = sp[1];
            source.Play();
            islcok = true;
        }
    }

    public void OnRePlay()
    {
        // Stop rewinds to zero, so Play restarts the clip from the beginning.
        source.Stop();
        source.Play();
        playimg.sprite = sp[1];
        islcok = true;
    }

    void Update()
    {

        // Splits source.time into minutes and seconds, each padded to two digits; for example 75.4
        // s becomes "01:15".
        if (islcok)
            timetext.text = string.Format("{0:d2}", (int)(source.time / 60)) + ":" + string.Format("{0:d2}", (int)source.time % 60);

    }
}
