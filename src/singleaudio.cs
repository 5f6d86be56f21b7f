/*
 * Drives a single-clip play/pause button on gmgr's AudioSource, with a mm:ss counter and a title
 * label. pint holds the state: 0 stopped, 3 playing, 4 paused. btnisplay moves between these
 * states, and Update returns to 0 once the source stops playing. reset, which gzgamemager calls
 * after assigning a new clip, stops playback and loads the clip without playing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class singleaudio : MonoBehaviour
{
    private bool istime;
    private int T;

    [SerializeField]
    private GameObject gmgr;

    [SerializeField]
    private Sprite playico;

    [SerializeField]
    private Sprite stopico;

    [SerializeField]
    private Image slowimg;

    [SerializeField]
    private Text timetext;

    [SerializeField]
    private Text table;

    public AudioClip slow;

    public string audioname;

    private int pint;

    private float totalTime;
    // Use this for initialization

    private void Start()
    {
        pint = 0;
    }

    public void btnisplay()
    {
        // Any state other than 3 or 4 starts slow from the beginning and restarts the counter.
        switch (pint)
        {
            case 3:
                pint = 4;

                gmgr.GetComponent<AudioSource>().Pause();
                slowimg.sprite = playico;
                istime = false;
                break;

            case 4:
                pint = 3;

                gmgr.GetComponent<AudioSource>().Play();
                slowimg.sprite = stopico;
                istime = true;
                break;

            default:
                pint = 3;
                gmgr.GetComponent<AudioSource>().clip = slow;
                gmgr.GetComponent<AudioSource>().Play();
                slowimg.sprite = stopico;
                T = 0;
                istime = true;
                break;
        }
    }

    public void reset()
    {
        table.text = audioname;

        pint = 0;
        slowimg.sprite = playico;
        istime = false;

        gmgr.GetComponent<AudioSource>().Stop();

        T = 0;
        gmgr.GetComponent<AudioSource>().clip = slow;

        timetext.text = "00:00";
    }

    // Update is called once per frame
    private void Update()
    {
        if (istime)
        {
            Timer2();

            // When the source stops on its own, for example at the end of the clip, the button and
            // counter reset and the next press starts over.
            if (!gmgr.GetComponent<AudioSource>().isPlaying)
            {
                Debug.Log(gmgr.GetComponent<AudioSource>().isPlaying);
                slowimg.sprite = playico;
                istime = false;
                pint = 0;
                timetext.text = "00:00";
            }
        }
    }

    private void Timer2()
    {
        // T counts whole seconds, and setting totalTime to 0 drops any overshoot past 1; for
        // example, T = 75 shows 01:15.
        totalTime += Time.deltaTime;
        if (totalTime >= 1)
        {
            T++;
            timetext.text = string.Format("{0:d2}:{1:d2}", T / 60, T % 60);
            totalTime = 0;
        }
    }
}
