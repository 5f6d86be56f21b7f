/*
 * Plays the animation videos listed in _videoFiles through an AVPro MediaPlayer, with a seek
 * slider and a play/pause icon. SwapMP opens and plays a file by index; it runs on Start, on each
 * enable, and when gzgamemager picks an entry. Each frame, Update moves the slider to the playback
 * fraction and picks the icon. The slider handlers pause while dragging, seek, and resume playback
 * on release.
 */
using System.IO;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

public class ztdhMP : MonoBehaviour
{
    public MediaPlayer _mediaPlayer;
    public MediaPlayer.FileLocation _location = MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder;
    public string _folder = string.Empty;
    public Slider _videoSeekSlider;
    public string[] _videoFiles;

    private float _setVideoSeekSliderValue;
    [SerializeField]
    private Image pybtn;
    [SerializeField]
    private Sprite[] ps;
    // Use this for initialization
    private void Start()
    {
        SwapMP(0);
    }

    /// <summary>
    /// Each time the page is enabled, playback restarts at the first video.
    /// </summary>
    private void OnEnable()
    {
        SwapMP(0);
    }

    public void SwapMP(int index)
    {
        // The path is _folder joined with the file name, resolved relative to _location, which
        // defaults to the StreamingAssets folder.
        _mediaPlayer.m_VideoPath = Path.Combine(_folder, _videoFiles[index]);
        _mediaPlayer.OpenVideoFromFile(_location, _mediaPlayer.m_VideoPath, true);
        _mediaPlayer.Control.Play();
    }

    public void OnPlayPauseButton()
    {
        // At the end (slider at 1) a press calls Play; otherwise it toggles between play and
        // pause.
        if (_videoSeekSlider.value == 1)
        {
            _mediaPlayer.Control.Play();
        }
        else
        {
            if (!_mediaPlayer.Control.IsPlaying())
            {
                _mediaPlayer.Control.Play();
            }
            else
            {
                _mediaPlayer.Control.Pause();
            }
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
        // Skipping the value Update last wrote means only a slider moved away from the playback
        // position causes a seek.
        if (_mediaPlayer && _videoSeekSlider && _videoSeekSlider.value != _setVideoSeekSliderValue)
        {
            // The slider value is a 0 to 1 fraction: 0.5 of a 120000 ms video seeks to 60000 ms.
            _mediaPlayer.Control.Seek(_videoSeekSlider.value * _mediaPlayer.Info.GetDurationMs());
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (_mediaPlayer)
        {
            // Update seek slider
            if (_mediaPlayer.Info != null)
            {
                if (_mediaPlayer.Info.GetDurationMs() > 0.0f)
                {
                    float time = _mediaPlayer.Control.GetCurrentTimeMs();
                    float duration = _mediaPlayer.Info.GetDurationMs();
                    float position = Mathf.Clamp(time / duration, 0.0f, 1.0f);
                    _setVideoSeekSliderValue = position;
                    _videoSeekSlider.value = position;
                }
            }
        }
        
        // Icons: ps[2] when the slider is at the end, otherwise ps[0] while playing and ps[1] when
        // not playing.
        if (!_mediaPlayer.Control.IsPlaying())
        {
            if(_videoSeekSlider.value == 1)
            {
                pybtn.sprite = ps[2];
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
            }
            else
            {
                pybtn.sprite = ps[0];
            }
        }
    }
}
