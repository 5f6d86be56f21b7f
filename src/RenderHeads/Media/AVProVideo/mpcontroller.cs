/*
 * Drives an AVPro MediaPlayer with one play/pause/replay button and two sliders: s1 shows progress
 * as a 0–1 fraction and s2 is the scrub input. Each frame, Update shows the buffering percentage
 * and sets s1 to current time over duration. When s1 reaches exactly 1, Update switches the button
 * to the replay sprite. isbtndown replays when s1 is at the end, and otherwise toggles between
 * play and pause. OnEnable restarts the video from zero and OnDisable stops and rewinds it, so
 * every time the object is shown the video starts over.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
    public class mpcontroller : MonoBehaviour {

        [SerializeField]
        private MediaPlayer mp;

        [SerializeField]
        private Image btn;
        [SerializeField]
        private Sprite ps;
        [SerializeField]
        private Sprite pe;

        [SerializeField]
        private Sprite rs;

        [SerializeField]
        private Slider s1;
        [SerializeField]
        private Slider s2;

        [SerializeField]
        private string path;

        [SerializeField]
        private Text tipstext;

        
        private bool isplay = false;

        private float duration;
        private float time;
        // Use this for initialization
        void Start ()
        {
            // OnEnable runs before Start, so on first activation the video is rewound and replayed
            // twice.
            mp.Control.Stop();
            mp.Control.Seek(0f);
            replay();
            isplay = true;
            btn.sprite = pe;
        }

        private void OnEnable()
        {
            replay();
            isplay = true;
            btn.sprite = pe;
        }
        private void OnDisable()
        {
            mp.Control.Stop();
            mp.Control.Seek(0f);
        }
        public void isbtndown()
        {
            // s1 equals exactly 1 only at the end of the video or after a scrub to the far right.
            if (s1.value == 1)
            {
                replay();   
            }
            else
            {
                if (!isplay)
                {
                    isplay = true;
                    play();
                    btn.sprite = pe;
                }
                else
                {
                    isplay = false;
                    Pause();
                    btn.sprite = ps;
                }
            }
                    

            
        }

        private void replay()
        {
            // Clearing s1 first lets Update resume tracking progress.
            s1.value = 0;
            mp.Control.Seek(0f);
            mp.Control.Play();
            btn.sprite = pe;
            isplay = true;
        }

        public void play()
        {
            mp.Control.Play();
            
        }

        public void Pause()
        {
            mp.Control.Pause();
            
        }

        public void chang()
        {
            // duration is in milliseconds, so the seek target is in milliseconds as well. For
            // example, a duration of 60000 and an s2 value of 0.25 seek to 15000.
            mp.Control.Seek(s2.value * duration);
            time = s2.value * duration;
            // This reduces to s2.value, so scrubbing fully right puts the player into the end
            // state.
            s1.value = time / duration;
        }


        // Update is called once per frame
        void Update ()
        {

            if (mp.Control.GetBufferingProgress() < 1.0f)
            {
                // The buffering progress is a fraction scaled by 100 for display, so 0.5 shows as
                // 50.
                tipstext.text = "加载中（" + (mp.Control.GetBufferingProgress() * 100).ToString() + "%）(/ﾟAﾟ)";

            }
            else
            {
                tipstext.text = string.Empty;
            }


            if (s1.value != 1)
            {
                duration = mp.Info.GetDurationMs();
                time = mp.Control.GetCurrentTimeMs();
                // For example, 15000 ms into a 30000 ms video gives a value of 0.5.
                s1.value = time / duration;
            }
            else
            {
                // s1 is no longer recomputed here, so the replay sprite stays until replay (or a
                // scrub) resets s1. The video has stopped, so the button plays after a scrub.
                btn.sprite = rs;
                isplay = false;
            }

        }
    }
}
