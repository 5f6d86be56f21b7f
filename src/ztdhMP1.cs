/*
 * Plays one video through an AVPro MediaPlayer and keeps a seek slider, elapsed and total time
 * labels, a play/pause sprite and a buffering spinner in step with it. SwapMP opens whatever path
 * is in _videoFiles[0] under _folder. Start and OnEnable fill that slot from Default_C.vediourl,
 * and bookplay swaps in a file relative to the persistent data folder. Update polls the player
 * every frame, while the slider handlers pause during a drag, seek, and resume on release.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;
using DG.Tweening;
using RENRITIA.Common;

public class ztdhMP1 : MonoBehaviour
{
    [SerializeField] Text showload;
    public MediaPlayer _mediaPlayer;
    public Slider _videoSeekSlider;
    public MediaPlayer.FileLocation _location;
    public string _folder = string.Empty;
    public string[] _videoFiles;
    private float _setVideoSeekSliderValue = 0f;
    [SerializeField] Image pybtn;
    [SerializeField] Sprite[] ps; //暂停播放图片
    [SerializeField] Text[] timelist;
    [SerializeField] GameObject img;
    DateTime hh;
    float timetp1= 0, timetp2= 0;
    bool isload = false;
    float t = 0;
    void Start()
    {
        _videoFiles[0] = Default_C.vediourl;
        timetp1 = timetp2 = 0;
        SwapMP(0);
        hh = new DateTime(1970, 1, 1);
    }
    /// <summary>
    /// Unity calls OnEnable before Start and again on every re-activation, so each re-enable
    /// reopens the current Default_C.vediourl as an absolute path or URL.
    /// </summary>
    private void OnEnable()
    {
        _location = MediaPlayer.FileLocation.AbsolutePathOrURL;
        _videoFiles[0] = Default_C.vediourl;
        SwapMP(0);
    }
    public void bookplay(string url)
    {
        _location = MediaPlayer.FileLocation.RelativeToPeristentDataFolder;
        _mediaPlayer.Control.Stop();
        _videoFiles[0] = url;
        SwapMP(0);
    }
    public void SwapMP(int index)
    {
        _mediaPlayer.m_VideoPath = Path.Combine(_folder, _videoFiles[index]);
        _mediaPlayer.OpenVideoFromFile(_location, _mediaPlayer.m_VideoPath, true);
        _mediaPlayer.Control.Play();
        // The duration may still be 0 right after opening. Update replaces this text with mm:ss
        // once the rounded length differs from timetp2, which starts over for each video.
        timelist[1].text = (_mediaPlayer.Info.GetDurationMs() * 0.001f).ToString("F1") + "s"; 
        timetp2 = 0;
    }
    public void OnPlayPauseButton()
    {
        // At the end of the video the button always calls Play instead of toggling.
        if (_videoSeekSlider.value == 1)
        {
            _mediaPlayer.Control.Play();
            return;
        }
        if (!_mediaPlayer.Control.IsPlaying())
        {
            _mediaPlayer.Control.Play();
        }
        else
        {
            _mediaPlayer.Control.Pause();
        }
    }
    public void OnVideoSliderDown()
    {
        if (_mediaPlayer)
        {
            if (_mediaPlayer.Control.IsPlaying())
            {
                _mediaPlayer.Control.Pause();
            }
            OnVideoSeekSlider();
        }
    }
    public void OnVideoSliderUp()
    {
        if (!_mediaPlayer.Control.IsPlaying())
        {
            _mediaPlayer.Control.Play();
        }
    }
    public void OnVideoSeekSlider()
    {
        // Update writes the same value into the slider and _setVideoSeekSliderValue, so only a
        // value the user has moved away from it triggers a seek. The target is the fraction times
        // the duration; for example, 0.25 of 120000 ms seeks to 30000 ms.
        if (_mediaPlayer && _videoSeekSlider && _videoSeekSlider.value != _setVideoSeekSliderValue)
        {
            _mediaPlayer.Control.Seek(_videoSeekSlider.value * _mediaPlayer.Info.GetDurationMs());
        }
    }
    private void timesettime(int h,int tp)
    {
        if(tp == 0)
        {
            timelist[0].text = minutesecond(h);
        }
        else
        {
            timelist[1].text = minutesecond(h);
        }    
    }

    /// <summary>
    /// Formats whole seconds as zero-padded mm:ss; for example, 75 gives 01:15 and 9 gives 00:09.
    /// Minutes are not capped, so 6000 seconds gives 100:00.
    /// </summary>
    private static string minutesecond(int t)
    {
        int m = 0, s = 0;
        string mstr = string.Empty, sstr = string.Empty;
        if (t >= 60)
        {
            m = t / 60;
            s = t % 60;
        }
        else
        {
            s = t;
        }
        if (m < 10)
        {
            mstr = "0" + m.ToString();
        }
        else
        {
            mstr = m.ToString();
        }

        if (s < 10)
        {
            sstr = "0" + s.ToString();
        }
        else
        {
            sstr = s.ToString();
        }
        return mstr + ":" + sstr;
    }
    void Update()
    {
        if (isload)
        {
            t -= Time.deltaTime;
            // The vector is the rotation axis and 3 is the angle, so while loading, the spinner
            // turns 3 degrees per frame about the z axis.
            img.transform.Rotate(new Vector3(0, 0, t),3);
        }
        // The spinner shows only while buffering is incomplete and the player is not playing.
        if (_mediaPlayer.Control.GetBufferingProgress() < 1 && !_mediaPlayer.Control.IsPlaying())
        {
            img.SetActive(true);
            isload = true;
        }
        else
        {
            img.SetActive(false);
            isload = false;
        }
        if (_mediaPlayer && _mediaPlayer.Info != null && _mediaPlayer.Info.GetDurationMs() > 0f)
        {
            float timeMS = _mediaPlayer.Control.GetCurrentTimeMs();
            float lengthMS = _mediaPlayer.Info.GetDurationMs();
            float v = Mathf.Clamp(timeMS / lengthMS, 0.0f, 1.0f);
            // Labels are rewritten only when the rounded-up whole second changes; for example,
            // 1500 ms and 1999 ms both give 2. timetp1 and timetp2 remember the last value shown.
            if ((int)(Mathf.Ceil(timeMS / 1000)) != (int)(Mathf.Ceil(timetp1 / 1000)))
            {       
                timesettime((int)(Mathf.Ceil(timeMS / 1000)),0);
                timetp1 = timeMS;
            }
            if ((int)(Mathf.Ceil(lengthMS / 1000)) != (int)(Mathf.Ceil(timetp2 / 1000)))
            {   
                timesettime( (int)(Mathf.Ceil(lengthMS / 1000)),1);
                timetp2 = lengthMS;
            }
            _setVideoSeekSliderValue = v;
            _videoSeekSlider.value = v;
        }
        // The button shows ps[2] whenever the slider is at 1. Otherwise it shows ps[0] while
        // playing and ps[1] while paused.
        if (!_mediaPlayer.Control.IsPlaying())
        {
            if(_videoSeekSlider.value == 1)
            {
                pybtn.sprite = ps[2];
                img.SetActive(false);
                isload = false;
            }
            else
            {
                pybtn.sprite = ps[1];
            }
        }
        else
        {
            if (_videoSeekSlider.value == 1)
            {
                pybtn.sprite = ps[2];
                img.SetActive(false);
                isload = false;
            }
            else
            {
                pybtn.sprite = ps[0];
            }
        }
    }
}
