/*
 * Records from the first microphone found on Start and plays it back; each button handler returns
 * early when there is no microphone or the recording state does not fit, and playback also needs a
 * recorded clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class testaes : MonoBehaviour
{

    private AudioSource aud;
    public Text txt;

    public Button Startbtn;
    public Button Endbtn;
    public Button Playbtn;

    private bool isHaveMicrophone;

    private string[] devices;

    // Use this for initialization
    void Start()
    {
        aud = GetComponent<AudioSource>();
        Startbtn.onClick.AddListener(OnClickStartBtn);
        Endbtn.onClick.AddListener(OnClickEndBtn);
        Playbtn.onClick.AddListener(OnClickPlayBtn);

        // devices[0] is the only device ever used.
        devices = Microphone.devices;

        if (devices.Length > 0)
        {
            isHaveMicrophone = true;
            txt.text = "设备有麦克风:" + devices[0];
        }
        else
        {
            isHaveMicrophone = false;
            txt.text = "设备没有麦克风";
        }

    }

    void OnClickStartBtn()
    {
        if (!isHaveMicrophone || Microphone.IsRecording(devices[0]))
            return;

        // Looping is on, so past 10 seconds the 44100 Hz clip wraps and overwrites its start.
        aud.clip = Microphone.Start(devices[0], true, 10, 44100);
        Debug.Log("start");
    }

    void OnClickEndBtn()
    {
        if (!isHaveMicrophone || !Microphone.IsRecording(devices[0]))
            return;

        Microphone.End(devices[0]);
    }


    void OnClickPlayBtn()
    {
        if (!isHaveMicrophone || Microphone.IsRecording(devices[0])|| aud.clip == null)
            return;

        aud.Play();

    }

}
