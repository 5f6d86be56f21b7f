/*
 * Checks the sing-along screen, the "gomp4" scene. Each test signs in on a fresh server and copies
 * the gomp4 course files into the persistent folder, as a download leaves them. The menu's next
 * buttons show either the video section or the play-along section, and each switch posts an
 * activity log that Logged waits for. Playing the song records alongside a timer, and at its end
 * the review panel uploads the take through the same endpoint as the drum lesson.
 */
using System.IO;
using System.Linq;
using RENRITIA.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The sing-along screen ("gomp4", menuTY) on the server stand-in's course file and
    /// preview audio.</summary>
    [Collection("engine")]
    public class SingAlongTests
    {
        const string M = "call Canvas/menu menuTY.", G = "Canvas/gamemanager/";
        readonly Server.LessonServer server;

        public SingAlongTests()
        {
            // The constructor runs before each test, so every test starts on a reset engine and
            // its own server.
            TestHost.Reset();
            server = RecordingTests.SignIn();
            foreach (string file in Directory.GetFiles(Server.LessonServer.FilesDir, "gomp4volume1course1*"))
            {
                File.Copy(file, Path.Combine(TestHost.Persistent, Path.GetFileName(file)));
            }
            // These names must match the copied files; the song clip is loaded from the second
            // one.
            Default_C.coursefilename = "gomp4volume1course1.txt";
            Default_C.tyaudiofilename = "gomp4volume1course1ty.OGG";
        }

        static string[] Shown()
        {
            // Returns whichever of the video ("shipin") and play-along ("tanchang") sections
            // currently exist, in that order.
            return new[] { "shipin", "tanchang" }.Where(s => GameObject.Find(G + s)).ToArray();
        }

        /// <summary>The description of the n-th activity log posted (waiting for it to arrive).</summary>
        string Logged(int n)
        {
            // Activity logs are posted asynchronously, so this waits until at least n have arrived
            // before indexing.
            TestHost.Until(() => server.Posts("index.php/Dmkid/Trend/post").Count >= n);
            return server.Posts("index.php/Dmkid/Trend/post")[n - 1]["description"];
        }

        [Fact]
        public void OpeningShowsTheCourseAndPlayingRecordsWithTheTimerUntilTheSongEnds()
        {
            TestHost.Load("gomp4");
            Assert.Contains("ketangmingcheng \"第一课 唱一唱\"", TestHost.Show());
            Assert.Contains("jianjieText \"跟着伴奏唱歌，唱完听一听自己的录音。\"", TestHost.Show());
            // With no video URL set, the intro shows no video button.
            Assert.Null(GameObject.Find(G + "ketanjianjie/mp4"));
            AudioSource song = GameObject.Find("Canvas/gamemanager").GetComponent<AudioSource>();
            Assert.Equal("gomp4volume1course1ty", song.clip.name);

            TestHost.Do(M + "nextbtn 1");
            Assert.Equal(new[] { "tanchang" }, Shown());
            // The course's pictures differ in width, so a width of 3 identifies which picture is
            // showing.
            Assert.Equal(3, GameObject.Find(G + "tanchang").GetComponent<Image>().sprite.texture.width);
            Assert.Equal("歌曲弹奏", Logged(1));
            // The chosen menu button switches to the "chosen" sprite.
            Assert.Equal("chosen", GameObject.Find("Canvas/menu").transform.Find("list/btn1").GetComponent<Image>().sprite.name);

            TestHost.Do(M + "OnPlayAudio");
            TestHost.Advance(1.1f);
            Assert.True(song.isPlaying && Microphone.IsRecording(null));
            // The timer counts up while playing, and after the song ends it is back at "00:00".
            Assert.Contains("time \"00:01\"", TestHost.Show(G + "tanchang"));
            TestHost.Advance(1f);
            Assert.False(Microphone.IsRecording(null));
            Assert.Contains("time \"00:00\"", TestHost.Show(G + "tanchang"));
            TestHost.Until(() => TestHost.Show(RecordingTests.Panel).Contains("保存完毕"));
            Assert.Equal("第一课 唱一唱", server.Posts(RecordingTests.Upload)[0]["title"]);
            Assert.Contains("Tips \"保存完毕\"", TestHost.Show(RecordingTests.Panel));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void WithAVideoTheFirstStepOpensTheVideoTheOtherThePlayAlongAndGobackHidesBoth()
        {
            // Setting a URL before the scene loads is what makes the video button and section
            // appear.
            Default_C.vediourl = "song.mp4";
            TestHost.Load("gomp4");
            Assert.NotNull(GameObject.Find(G + "ketanjianjie/mp4"));
            Assert.Equal("song.mp4", GameObject.Find("Canvas/gamemanager").transform.Find("shipin").GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>().m_VideoPath);
            TestHost.Do(M + "nextbtn 0");
            Assert.Equal(new[] { "shipin" }, Shown());
            Assert.Equal("视频教学", Logged(1));
            TestHost.Do(M + "nextbtn 1");
            Assert.Equal(new[] { "tanchang" }, Shown());
            Assert.Equal("歌曲弹奏", Logged(2));
            TestHost.Do(M + "goback");
            Assert.Empty(Shown());
            // Going back also hides the menu's own image, not just the sections.
            Assert.False(GameObject.Find("Canvas/menu").GetComponent<Image>().enabled);
        }
    }
}
