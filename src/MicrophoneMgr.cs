/*
 * Records from the first microphone into this object's AudioSource, for as long as the clip in
 * playascp. When recording stops, the clip is handed to DataMgr, AudioPanel opens, and the clip is
 * posted as WAV bytes with the session's token, kid and course fields. A reply with code 0
 * broadcasts an update event.
 */
using BestHTTP;
using RENRITIA.Common;
using RENRITIA.Framwork;
using RENRITIA.UILogic;
using LitJson;
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

public class MicrophoneMgr : MonoBehaviour
{

    [SerializeField]
    AudioSource playascp;

    [DllImport("__Internal")]
    private static extern void initAudioSession();

    private AudioSource aud;

    /// <summary>
    /// Set once in Start from the device list; the other methods check it before they index
    /// devices[0].
    /// </summary>
    bool isHaveMicrophone;
    [HideInInspector]
    public bool isRecording;
    string[] devices;

    float recordTimer;

    void Start()
    {
        aud = GetComponent<AudioSource>();
        devices = Microphone.devices;
        if (devices.Length > 0)
        {
            isHaveMicrophone = true;
        }
        else
        {
            isHaveMicrophone = false;
        }
    }

    public bool isrecordaudio()
    {
        return isHaveMicrophone && Microphone.IsRecording(devices[0]);
    }

    public void ResRec()
    {
        // A null device name ends recording on the default device rather than on devices[0].
        Microphone.End(null);
    }

    //开始录音
    public void StartRecordAudio()
    {
        if (!isHaveMicrophone || Microphone.IsRecording(devices[0]))
            return;
        // playascp must have a clip assigned; its length sets how many seconds are recorded.
        float recorldtime=playascp.clip.length;
        //最后一个参数指定录音的采样频率  12000 质量不清晰
        // Whole seconds, rounded up, so the looping recording holds the whole song (and a clip
        // under a second still records).
        aud.clip = Microphone.Start(devices[0], true, (int)Mathf.Ceil(recorldtime), 12000);
        Debug.Log("开始录制");
    }

    //停止录音
    public void StopRecordAudio()
    {

        if (!isHaveMicrophone || !Microphone.IsRecording(devices[0]))
            return;

        // The device is ended before the clip is shared and encoded, so the upload reads a stopped
        // recording.
        Microphone.End(devices[0]);
        ISingleton<Data.DataMgr>.Instance.ac = aud.clip;

        UILogicMgr.Instance.OpenUI("AudioPanel");

        uploadaudio();
    }

    //保存.wav文件
    public string SaveWavFile()
    {
        string savepath;
        WavUtility.FromAudioClip1(aud.clip, out savepath, true, "recordings");
        return savepath;
    }

    //回放
    void play()
    {
        // Round-trips the recording through WAV bytes into a new clip before playing it.
        byte[] re = WavUtility.FromAudioClip(aud.clip);

        aud.clip =WavUtility.ToAudioClip(re, 0, "wav");
        aud.Play();
    }

    //播放录音
    public void OnPlayRec()
    {
        if (!isHaveMicrophone || Microphone.IsRecording(devices[0]))
            return;
        if (aud.clip == null)
            return;

    }

    public void uploadaudio()
    {
        byte[] re = WavUtility.FromAudioClip(aud.clip);

        HTTPRequest request = new HTTPRequest(new Uri(Default_C.url + "index.php/Dmkid/Audio/upload"), HTTPMethods.Post, OnmicRequestFinished);
        request.AddField("access_token", Default_C.token);
        request.AddField("kid", Default_C.kid);

        request.AddBinaryData("audio", re);

        request.AddField("title", Default_C.CourseName);
        // The description joins the three Default_C values with "-".
        request.AddField("description", Default_C.jlname + "-" + Default_C.jllumestr + "-" + Default_C.jlcoursestr);
        request.Send();
    }

    void OnmicRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        // No reply (a network failure): the user is told the upload did not go.
        if (response == null)
        {
            UILogicMgr.Instance.ShowTip("请求失败，请重试");
            return;
        }
        Debug.Log(response.DataAsText);


        JsonData itemData = JsonMapper.ToObject(response.DataAsText);


        // Only code 0 raises the event; any other code leaves just the log line above.
        if ((int)itemData["code"] == 0)
        {
            Debug.Log("上传成功");
            EventManager.instance.dispatchEvent(new CustomEventObj(CustomEventObj.updaterequest));
        }
    }
}
