/*
 * Exercises the guzheng lesson screen run by gzgamemager, using a course file copied from the
 * lesson server's files into persistent storage. Before any test loads the scene, the constructor
 * resets the host with example assets and sets the global classroom, volume, course and class, so
 * every test starts on the same course. Small helpers resolve paths under Canvas/gamemanager and
 * read back what is on screen: the active pages, button labels, picture size or sprite name, the
 * arrows and the clip on the manager's AudioSource. Tests send commands through TestHost and
 * compare pages, pictures, clips, video state and the improvisation blanks.
 */
using System.IO;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The guzheng lesson screen (gzgamemager) on the served course file gzvolume1course1.txt.</summary>
    [Collection("engine")]
    public class GuzhengTests
    {
        const string Course = "gzvolume1course1.txt";
        /// <summary>
        /// G prefixes every Find path below the manager. M is a command prefix that calls a
        /// gzgamemager method on the manager, so M + "lvshow 2" runs lvshow with the argument 2.
        /// </summary>
        const string G = "Canvas/gamemanager/";
        const string M = "call Canvas/gamemanager gzgamemager.";

        public GuzhengTests()
        {
            TestHost.ResetWithExampleAssets();
            Global.classroomname = "gz";
            Global.volumeId = 0;
            Global.course = 1;
            Global.classid = 0;
            // The copy follows the reset because File.Copy without overwrite throws when the
            // target file already exists.
            File.Copy(Path.Combine(Server.LessonServer.FilesDir, Course), Path.Combine(TestHost.Persistent, Course));
        }

        static GameObject Find(string path)
        {
            // An empty path means the manager object itself; any other path is taken relative to
            // it.
            return GameObject.Find(path.Length == 0 ? "Canvas/gamemanager" : G + path);
        }

        static Transform Child(string list, int i)
        {
            return Find(list).transform.GetChild(i);
        }

        static string[] ActivePages()
        {
            // Only direct children of the manager with activeSelf set are listed, so the result
            // names the pages switched on, one level deep.
            return Find("").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
        }

        static string[] Labels(string list)
        {
            // Each list child must have a child named "Text" carrying a Text component, or this
            // lookup throws.
            return Find(list).transform.Cast<Transform>().Select(t => t.Find("Text").GetComponent<Text>().text).ToArray();
        }

        /// <summary>Taps entry i of a list of gzLiftBtnList buttons.</summary>
        static void Entry(string list, int i)
        {
            // The tap calls setchang directly and then runs one frame, so work the tap leaves for
            // the next frame is done before the caller looks at the screen.
            Child(list, i).GetComponent<gzLiftBtnList>().setchang();
            Engine.Frame();
        }

        static (int, int) Picture(string path)
        {
            // The asserts use the texture's width and height to tell pictures apart, so the result
            // is compared as a pair, not a name.
            Texture2D t = Find(path).GetComponent<Image>().sprite.texture;
            return (t.width, t.height);
        }

        static string Art(string path)
        {
            return Find(path).GetComponent<Image>().sprite.name;
        }

        static (bool, bool) Arrows()
        {
            // GameObject.Find returns null for inactive objects, so an arrow that is switched off
            // reads as false here.
            return (Find("zhutijiaoxue/rightlist/left") != null, Find("zhutijiaoxue/rightlist/right") != null);
        }

        static AudioSource Source()
        {
            return Find("").GetComponent<AudioSource>();
        }

        static string Playing()
        {
            // Null means nothing is playing; otherwise the result is the name of the clip that is
            // playing.
            return Source().isPlaying ? Source().clip.name : null;
        }

        [Fact]
        public void PagesFillFromTheCourseFileAndNextbtnWalksThemInOrder()
        {
            TestHost.Load("guzheng");

            string shown = TestHost.Show(G + "ketanjianjie");
            Assert.Contains("ketangmingcheng \"古筝第一课\"", shown);
            Assert.Contains("jianjieText \"认识古筝，学会坐姿和右手指法。\"", shown);
            // Loading the course also writes its title to PlayerPrefs, where the test reads it
            // back under this key.
            Assert.Equal("古筝第一课", PlayerPrefs.GetString("gz0lastlecturename"));
            Assert.Equal(new[] { "认识古筝", "琴码", "指法", "练习" }, Labels("zhutijiaoxue/Liftbtnlist"));
            Assert.Equal(new[] { "动画一", "动画二" }, Labels("zhutidonghua/liftpybtn/Liftbtnlist"));
            Assert.Equal(new[] { "歌曲一", "歌曲二" }, Labels("gequtanzou/Liftbtnlist"));
            Assert.Equal(3, Find("jixingchuangzuo/pldaansp").transform.childCount);

            string[] walk = { "ketanjianjie", "jiaoxuedagang", "zhutijiaoxue", "zhutidonghua", "gequtanzou", "jixingchuangzuo" };
            // Each nextbtn names the current page through an "@" path; five steps walk the six
            // pages, and after each step only the next page is active.
            for (int i = 0; i + 1 < walk.Length; i++)
            {
                TestHost.Do(M + "nextbtn @" + G + walk[i]);
                Assert.Equal(new[] { walk[i + 1] }, ActivePages());
            }
            // lvshow takes a page index: 4 picks walk[4], "gequtanzou", without passing the pages
            // before it.
            TestHost.Do(M + "lvshow 4");
            Assert.Equal(new[] { "gequtanzou" }, ActivePages());
            Assert.Empty(Engine.Errors);

            // backmian and gobackmian both return to Main but set isclassback to 1 and 2; the
            // scene is reloaded in between because the first call leaves it.
            TestHost.Do(M + "backmian");
            Assert.Equal(("Main", 1), (Engine.SceneName, Global.isclassback));
            TestHost.Load("guzheng");
            TestHost.Do(M + "gobackmian");
            Assert.Equal(("Main", 2), (Engine.SceneName, Global.isclassback));
        }

        [Fact]
        public void APageThatSclistboolTurnsOffIsNeitherBuiltNorWalked()
        {
            // The Sclistbool flags are stored under the course file. With the third flag false,
            // the improvisation page builds no answer or blank buttons, while the walk through the
            // earlier pages stays as before.
            ES2.Save(new[] { true, true, false }, Course + "?tag=Sclistbool");
            TestHost.Load("guzheng");

            Assert.Equal(0, Find("jixingchuangzuo/pldaansp").transform.childCount);
            Assert.Equal(0, Find("jixingchuangzuo/jxcztm").transform.childCount);
            // Commands in one Do run in the order given, so the jump lands on zhutijiaoxue before
            // nextbtn names it.
            TestHost.Do(M + "lvshow 2", M + "nextbtn @" + G + "zhutijiaoxue");
            Assert.Equal(new[] { "zhutidonghua" }, ActivePages());
            TestHost.Do(M + "nextbtn @" + G + "zhutidonghua");
            Assert.Equal(new[] { "gequtanzou" }, ActivePages());
        }

        [Fact]
        public void ThemeTeachingShowsAnEntrysPictureOrItsOwnPagesWithTheArrowsHiddenAtTheEnds()
        {
            TestHost.Load("guzheng");
            TestHost.Do(M + "lvshow 2");
            // Before any entry is chosen, the page shows the 1×1 picture and has no rightlist at
            // all.
            Assert.Equal((1, 1), Picture("zhutijiaoxue"));
            Assert.Null(Find("zhutijiaoxue/rightlist"));

            // The fourth entry's pages follow the 0 + 1 + 2 pages of the entries before it.
            Entry("zhutijiaoxue/Liftbtnlist", 3);
            Assert.Equal((4, 2), Picture("zhutijiaoxue"));
            // On an entry's first page only the right arrow is active; on its last page only the
            // left one is.
            Assert.Equal((false, true), Arrows());
            // ztjxrightbtn 1 moves one page forward within the chosen entry, and -1 moves one
            // back.
            TestHost.Do(M + "ztjxrightbtn 1");
            Assert.Equal((5, 2), Picture("zhutijiaoxue"));
            Assert.Equal((true, false), Arrows());
            TestHost.Do(M + "ztjxrightbtn -1");
            Assert.Equal((4, 2), Picture("zhutijiaoxue"));
            Assert.Null(Find("zhutijiaoxue/rightlist/left"));

            // After 0.3 s the list highlight has settled, and only the tapped entry, index 3, uses
            // the "chosen" sprite.
            TestHost.Advance(0.3f);
            Assert.Equal(new[] { "unchosen", "unchosen", "unchosen", "chosen" }, Find("zhutijiaoxue/Liftbtnlist").transform.Cast<Transform>().Select(t => t.GetComponent<Image>().sprite.name));

            // Another entry opens on its first page; a one-page entry shows no arrow.
            TestHost.Do(M + "ztjxrightbtn 1");
            Entry("zhutijiaoxue/Liftbtnlist", 2);
            Assert.Equal((2, 2), Picture("zhutijiaoxue"));
            Entry("zhutijiaoxue/Liftbtnlist", 1);
            Assert.Equal(((1, 2), (false, false)), (Picture("zhutijiaoxue"), Arrows()));
        }

        [Fact]
        public void ThemeTeachingEntriesOfCode1ShowThePieceAndOfCode2TheTempoPlayerWithTheirClips()
        {
            TestHost.Load("guzheng");
            TestHost.Do(M + "lvshow 2");

            // Entry 1 is the code 1 kind: it shows the dwfs piece and no ztjxaudio player.
            Entry("zhutijiaoxue/Liftbtnlist", 1);
            Assert.NotNull(Find("zhutijiaoxue/dwfs"));
            Assert.Null(Find("zhutijiaoxue/ztjxaudio"));

            Entry("zhutijiaoxue/Liftbtnlist", 2);
            // fastorslow 0 plays the fast clip and 1 the slow one; both names are the course file
            // name without ".txt", "gzvolume1course1", plus "ztjxfast" or "ztjxslow".
            TestHost.Do("call " + G + "zhutijiaoxue/ztjxaudio audioplay.fastorslow 0");
            Assert.Equal("gzvolume1course1ztjxfast", Playing());
            TestHost.Do("call " + G + "zhutijiaoxue/ztjxaudio audioplay.fastorslow 1");
            Assert.Equal("gzvolume1course1ztjxslow", Playing());
            Assert.Null(Find("zhutijiaoxue/dwfs"));

            // Going back from a code 2 entry to a code 1 entry swaps the panels again: dwfs
            // returns and the audio player goes.
            Entry("zhutijiaoxue/Liftbtnlist", 1);
            Assert.Equal((true, false), (Find("zhutijiaoxue/dwfs") != null, Find("zhutijiaoxue/ztjxaudio") != null));

            // Entry 3 is neither code, so choosing it stops the clip and hides both panels.
            Entry("zhutijiaoxue/Liftbtnlist", 3);
            Assert.Null(Playing());
            Assert.Null(Find("zhutijiaoxue/dwfs"));
            Assert.Null(Find("zhutijiaoxue/ztjxaudio"));
        }

        [Fact]
        public void AnimationPlaysTheEntrysVideoPausesSeeksAndShowsTheButtonState()
        {
            TestHost.Load("guzheng");
            TestHost.Do(M + "lvshow 3");
            MediaPlayer player = Find("zhutidonghua/MediaPlayer").GetComponent<MediaPlayer>();
            // Opening the animation page loads the first entry's video, the course name plus
            // "a.mp4"; the second entry uses "b.mp4".
            Assert.Equal("gzvolume1course1a.mp4", player.m_VideoPath);

            Entry("zhutidonghua/liftpybtn/Liftbtnlist", 1);
            Assert.Equal("gzvolume1course1b.mp4", player.m_VideoPath);
            Assert.Equal("playing", Art("zhutidonghua/PlayPause"));
            TestHost.Do("call " + G + "zhutidonghua ztdhMP.OnPlayPauseButton");
            Assert.False(player.Control.IsPlaying());
            Assert.Equal("paused", Art("zhutidonghua/PlayPause"));

            // The slider is set directly before the down event, which seeks to 0.99 × 60000 ms =
            // 59400 ms, within 1 ms.
            Find("zhutidonghua/Slider").GetComponent<Slider>().value = 0.99f;
            TestHost.Do("call " + G + "zhutidonghua ztdhMP.OnVideoSliderDown");
            Assert.Equal(59400f, player.Control.GetCurrentTimeMs(), 1f);
            TestHost.Do("call " + G + "zhutidonghua ztdhMP.OnVideoSliderUp");
            // After the slider is released, one second covers the remaining 0.6 s, so the slider
            // reaches 1 and the button shows "ended".
            TestHost.Advance(1f);
            Assert.Equal(1f, Find("zhutidonghua/Slider").GetComponent<Slider>().value);
            Assert.Equal("ended", Art("zhutidonghua/PlayPause"));

            // Pressing play on an ended video starts it again and the button returns to "playing".
            TestHost.Do("call " + G + "zhutidonghua ztdhMP.OnPlayPauseButton");
            Assert.True(player.Control.IsPlaying());
            Assert.Equal("playing", Art("zhutidonghua/PlayPause"));
        }

        [Fact]
        public void SongsWithTwoTemposPlayFastOrSlowAndStopWhenTheSameTempoIsPressedAgain()
        {
            TestHost.Load("guzheng");
            TestHost.Do(M + "lvshow 4");
            Assert.Equal((1, 3), Picture("gequtanzou"));
            // A song with two tempos uses the gqtzbtnfs buttons, and the single-tempo player
            // gqtzsingle does not exist.
            Assert.Null(Find("gequtanzou/gqtzsingle"));

            TestHost.Do("call " + G + "gequtanzou/gqtzbtnfs audioplay.fastorslow 0");
            Assert.Equal("gzsong1fast", Playing());
            TestHost.Do("call " + G + "gequtanzou/gqtzbtnfs audioplay.fastorslow 1");
            Assert.Equal("gzsong1slow", Playing());
            // Pressing the tempo that is already playing stops playback, so Playing() returns
            // null.
            TestHost.Do("call " + G + "gequtanzou/gqtzbtnfs audioplay.fastorslow 1");
            Assert.Null(Playing());

            // Choosing the second song switches both its picture and its clips, so tempo 0 now
            // plays gzsong2fast.
            Entry("gequtanzou/Liftbtnlist", 1);
            Assert.Equal((2, 3), Picture("gequtanzou"));
            TestHost.Do("call " + G + "gequtanzou/gqtzbtnfs audioplay.fastorslow 0");
            Assert.Equal("gzsong2fast", Playing());
        }

        [Fact]
        public void ASongWithOneTempoPlaysPausesResumesCountsAndResetsWhenAnotherIsChosen()
        {
            // SongIsAudio false together with one clip name per song in SongSingle makes the page
            // use the single-tempo player.
            ES2.Save(false, Course + "?tag=SongIsAudio");
            ES2.Save(new[] { "gzsong1slow", "gzsong2slow" }, Course + "?tag=SongSingle");
            TestHost.Load("guzheng");
            TestHost.Do(M + "lvshow 4");
            const string s = G + "gequtanzou/gqtzsingle";
            Assert.Contains(s + "/Name \"歌曲一\"", TestHost.Show(s));

            TestHost.Do("call " + s + " singleaudio.btnisplay");
            // After 1.1 s the time label reads "00:01" and the Play button shows the "stop" art
            // while the clip plays.
            TestHost.Advance(1.1f);
            Assert.Equal("gzsong1slow", Playing());
            Assert.Contains(s + "/Time \"00:01\"", TestHost.Show(s));
            Assert.Equal("stop", Art("gequtanzou/gqtzsingle/Play"));
            TestHost.Do("call " + s + " singleaudio.btnisplay");
            TestHost.Advance(1.1f);
            Assert.Null(Playing());
            Assert.Equal("play", Art("gequtanzou/gqtzsingle/Play"));
            // A third press resumes where the pause left off: the source time is still between 1.1
            // and 1.2 s rather than back at zero.
            TestHost.Do("call " + s + " singleaudio.btnisplay");
            Assert.InRange(Source().time, 1.1f, 1.2f);

            // Choosing another song stops playback and resets the name and the time to "00:00" for
            // the new song.
            Entry("gequtanzou/Liftbtnlist", 1);
            Assert.Null(Playing());
            Assert.Contains(s + "/Name \"歌曲二\"", TestHost.Show(s));
            Assert.Contains(s + "/Time \"00:00\"", TestHost.Show(s));
            TestHost.Do("call " + s + " singleaudio.btnisplay");
            Assert.Equal("gzsong2slow", Playing());
            // After 3.1 s the test expects the second clip to have finished, with the time back at
            // "00:00"; a further press starts it again.
            TestHost.Advance(3.1f);
            Assert.Null(Playing());
            Assert.Contains(s + "/Time \"00:00\"", TestHost.Show(s));
            TestHost.Do("call " + s + " singleaudio.btnisplay");
            Assert.Equal("gzsong2slow", Playing());
        }

        [Fact]
        public void ImprovisationPutsTheTappedAnswerIntoTheTappedBlank()
        {
            TestHost.Load("guzheng");
            TestHost.Do(M + "lvshow 5");
            Assert.Equal((3, 3), Picture("jixingchuangzuo"));
            Assert.Equal((2, 1), Picture("jixingchuangzuo/jxcztm"));
            var question = (RectTransform)Find("jixingchuangzuo/jxcztm").transform;
            // The question area is expected to be 200 × 100 at y -50, with its two blanks at x -40
            // and 40.
            Assert.Equal((200f, 100f, -50f), (question.sizeDelta.x, question.sizeDelta.y, question.localPosition.y));
            Assert.Equal(new[] { -40f, 40f }, question.Cast<Transform>().Select(t => t.localPosition.x));
            TestHost.Do("call " + G + "jixingchuangzuo/jxczmckm audioplay.fastorslow 1");
            // The mc button's tempo 1 plays the course name plus "slowmc".
            Assert.Equal("gzvolume1course1slowmc", Playing());

            Transform answers = Find("jixingchuangzuo/pldaansp").transform;
            // Blank 1 is tapped first, then answer 2; the blank takes that answer's very sprite
            // (Assert.Same) and the answer list is hidden.
            question.GetChild(1).GetComponent<jxczbtn>().btndown();
            answers.GetChild(2).GetComponent<jxczbtn>().btndown();
            Assert.Same(answers.GetChild(2).GetComponent<Image>().sprite, question.GetChild(1).GetComponent<Image>().sprite);
            Assert.False(answers.gameObject.activeSelf);
            // Tapping the blank at jxcztm/kong brings the answer list back.
            TestHost.Do("call " + G + "jixingchuangzuo/jxcztm/kong jxczbtn.btndown");
            Assert.True(answers.gameObject.activeSelf);
        }
    }
}
