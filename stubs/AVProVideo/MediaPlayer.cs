// Stand-in for the AVPro Video plugin's MediaPlayer (RenderHeads.Media.AVProVideo): a video
// player that decodes and shows nothing. It opens a path and plays on the game clock: the current
// time grows with Time.time while playing and stops at the end. No video is read, so every opened
// video lasts a fixed 60 seconds (Duration); an opened video is fully buffered, nothing opened has
// nothing buffered.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        void Play();
        void Pause();
        void Stop();
        void Seek(float timeMs);
        bool IsPlaying();
        float GetCurrentTimeMs();
        float GetBufferingProgress();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation
        {
            AbsolutePathOrURL,
            RelativeToStreamingAssetsFolder,
            RelativeToPeristentDataFolder,
        }

        /// <summary>The length every opened video is given, in milliseconds.</summary>
        public const float Duration = 60000f;

        public string m_VideoPath;
        public FileLocation m_VideoLocation = FileLocation.RelativeToStreamingAssetsFolder;
        public bool m_AutoStart = true;

        private readonly Playback playback = new Playback();

        public IMediaControl Control
        {
            get { return playback; }
        }

        public IMediaInfo Info
        {
            get { return playback; }
        }

        /// <summary>Opens m_VideoPath if the scene set one and nothing opened a video yet.</summary>
        private void Start()
        {
            if (!playback.opened && !string.IsNullOrEmpty(m_VideoPath))
            {
                OpenVideoFromFile(m_VideoLocation, m_VideoPath, m_AutoStart);
            }
        }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            m_VideoLocation = location;
            m_VideoPath = path;
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            Debug.Log("MediaPlayer: open " + location + " " + path);
            playback.Open(autoPlay);
            return true;
        }

        private class Playback : IMediaControl, IMediaInfo
        {
            internal bool opened;
            private bool playing;
            private float position;
            private float startedAt;

            internal void Open(bool autoPlay)
            {
                opened = true;
                playing = false;
                position = 0f;
                if (autoPlay)
                {
                    Play();
                }
            }

            /// <summary>At the end, Play starts again from the beginning.</summary>
            public void Play()
            {
                if (!opened)
                {
                    return;
                }
                float now = GetCurrentTimeMs();
                position = now >= Duration ? 0f : now;
                startedAt = Time.time;
                playing = true;
            }

            public void Pause()
            {
                position = GetCurrentTimeMs();
                playing = false;
            }

            /// <summary>Stops where it is, as AVPro does; Seek(0) rewinds.</summary>
            public void Stop()
            {
                Pause();
            }

            public void Seek(float timeMs)
            {
                position = Mathf.Clamp(timeMs, 0f, GetDurationMs());
                startedAt = Time.time;
            }

            public bool IsPlaying()
            {
                return playing && GetCurrentTimeMs() < Duration;
            }

            public float GetCurrentTimeMs()
            {
                if (!playing)
                {
                    return position;
                }
                return Mathf.Clamp(position + (Time.time - startedAt) * 1000f, 0f, Duration);
            }

            public float GetBufferingProgress()
            {
                return opened ? 1f : 0f;
            }

            public float GetDurationMs()
            {
                return opened ? Duration : 0f;
            }
        }
    }
}
