/*
 * Checks the two lesson video controls on MainCanvas/gamemanager/shipin: ztdhMP1 in the feizhougu
 * lesson and mpcontroller in the Lobby_Game lesson. Lesson.Open prepares a classroom and scene,
 * commands reach the controls through the V prefix, and Shown reads label texts or the button's
 * sprite name under shipin. Both tests go through the loading state, playing, pausing, seeking
 * with a slider, reaching the end and replaying.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("engine")]
    public class LessonVideoTests
    {
        /// <summary>
        /// V is a command prefix that calls a component method on the shipin object.
        /// </summary>
        const string V = "call MainCanvas/gamemanager/shipin ";

        static string[] Shown(params string[] paths)
        {
            var at = Lesson.At("shipin").transform;
            // The path "btn" returns the button's sprite name; every other path returns a Text's
            // text, in the order the paths were given.
            return System.Array.ConvertAll(paths, p => p == "btn" ? at.Find(p).GetComponent<Image>().sprite.name : at.Find(p).GetComponent<Text>().text);
        }

        [Fact]
        public void ZtdhSpinsWithoutAVideoThenPlaysABookFilePausesSeeksEndsAndReplays()
        {
            Lesson.Open("fzg", "feizhougu");
            TestHost.Do(Lesson.Mgr + "FZGplaygamemgr.lvshow 1");
            // lvshow 1 opens the video page; until a video is given, the loading child stays
            // active.
            Assert.NotNull(Lesson.At("shipin/loading"));

            TestHost.Do(V + "ztdhMP1.bookplay lesson.mp4");
            TestHost.Advance(0.9f);
            MediaPlayer player = Lesson.At("shipin").GetComponent<MediaPlayer>();
            // bookplay takes a file name relative to the persistent data folder, not a URL.
            Assert.True(player.m_VideoLocation == MediaPlayer.FileLocation.RelativeToPeristentDataFolder && player.m_VideoPath == "lesson.mp4");
            Assert.Null(Lesson.At("shipin/loading"));
            Assert.Equal(new[] { "00:01", "01:00", "playing" }, Shown("time", "length", "btn"));
            TestHost.Do(V + "ztdhMP1.OnPlayPauseButton");
            TestHost.Advance(1f);
            // While paused, another second of game time leaves the time at "00:01".
            Assert.Equal(new[] { "00:01", "paused" }, Shown("time", "btn"));

            Slider slider = Lesson.At("shipin/jindu").GetComponent<Slider>();
            slider.value = 0.99f;
            // Slider down then up at 0.99 seeks to 0.99 of the 60-second video, and playback
            // continues.
            TestHost.Do(V + "ztdhMP1.OnVideoSliderDown", V + "ztdhMP1.OnVideoSliderUp");
            Assert.Equal(new[] { "01:00", "playing" }, Shown("time", "btn"));
            TestHost.Advance(1f);
            // One more second passes the end, so the slider is at 1 and the button shows "ended".
            Assert.True(slider.value == 1f && Shown("btn")[0] == "ended");
            TestHost.Do(V + "ztdhMP1.OnPlayPauseButton");
            Assert.Equal(new[] { "00:01", "playing" }, Shown("time", "btn"));

            // A video of the same length shows its length too.
            TestHost.Do(V + "ztdhMP1.bookplay lesson.mp4");
            TestHost.Advance(0.1f);
            Assert.Equal("01:00", Shown("length")[0]);
        }

        [Fact]
        public void MpcontrollerShowsLoadingWithoutAVideoElsePlaysPausesSeeksAndReplaysAtTheEnd()
        {
            Lesson.Open("ykll", "Lobby_Game");
            TestHost.Do(Lesson.Mgr + "playgamemgr.lvshow 2");
            // Without a video, the tips label shows the loading text at 0%.
            Assert.Equal("加载中（0%）(/ﾟAﾟ)", Shown("tips")[0]);

            // The third argument gives Lesson.Open a video URL, which the second lesson section
            // then plays.
            Lesson.Open("ykll", "Lobby_Game", "http://127.0.0.1/lesson.mp4");
            TestHost.Do(Lesson.Menu + "menu.nextbtn 2");
            TestHost.Advance(1f);
            Slider progress = Lesson.At("shipin/jindu").GetComponent<Slider>(), scrub = Lesson.At("shipin/tuodong").GetComponent<Slider>();
            // After one second the progress is about 1 / 60 ≈ 0.0167 of a 60-second video, inside
            // the accepted 0.015–0.02.
            Assert.InRange(progress.value, 0.015f, 0.02f);
            Assert.Equal(new[] { string.Empty, "playing" }, Shown("tips", "btn"));
            TestHost.Do(V + "mpcontroller.isbtndown");
            Assert.Equal("paused", Shown("btn")[0]);
            scrub.value = 0.5f;
            // chang seeks to the scrub slider's value, and the progress slider follows it: 0.5 in,
            // 0.5 out.
            TestHost.Do(V + "mpcontroller.chang");
            Assert.Equal(0.5f, progress.value, 3);

            scrub.value = 0.99f;
            TestHost.Do(V + "mpcontroller.chang", V + "mpcontroller.isbtndown");
            TestHost.Advance(1f);
            Assert.True(progress.value == 1f && Shown("btn")[0] == "ended");
            // Pressing the button after the end restarts from zero: the progress drops below 0.001
            // and the state is playing.
            TestHost.Do(V + "mpcontroller.isbtndown");
            Assert.True(progress.value < 0.001f && Shown("btn")[0] == "playing");

            // A scrub after the end resumes there.
            scrub.value = 0.99f;
            TestHost.Do(V + "mpcontroller.chang");
            TestHost.Advance(1f);
            Assert.Equal("ended", Shown("btn")[0]);
            scrub.value = 0.5f;
            TestHost.Do(V + "mpcontroller.chang", V + "mpcontroller.isbtndown");
            TestHost.Advance(0.1f);
            // After 0.1 s from the 0.5 seek, the progress is just past the middle, above 0.5 and
            // below 0.51.
            Assert.True(progress.value > 0.5f && progress.value < 0.51f && Shown("btn")[0] == "playing");
        }
    }
}
