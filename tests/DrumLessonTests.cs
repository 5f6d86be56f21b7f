/*
 * Opens the drum lesson before each test and checks what the menu and the lift lists fill from
 * lesson data. That covers the intro, the ensemble entries, the song, the intro buttons, the page
 * widths of the rhythm, ensemble and syllabus views, the clip chosen per ensemble entry, the
 * song's clock and the menu's side panels. One test also opens the accordion lesson to check that
 * its menu reaches the syllabus without a video. Menu methods are called through TestHost.Do with
 * the M prefix.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("engine")]
    public class DrumLessonTests
    {
        const string M = Lesson.Menu;

        public DrumLessonTests()
        {
            Lesson.Open("fzg", "feizhougu");
        }

        /// <summary>
        /// The clip on the lesson root's AudioSource changes with the chosen ensemble entry.
        /// </summary>
        static string Clip()
        {
            return Lesson.At("").GetComponent<AudioSource>().clip.name;
        }

        [Fact]
        public void OpeningFillsTheIntroBothListsAndDrawsTheIntroButtonsInTheDrumSet()
        {
            Assert.Equal("第一课 你好非洲鼓", Lesson.At("ketanjianjie/feiting/Image/Image/ketangmingcheng").GetComponent<Text>().text);
            Assert.Equal(new[] { "合奏一", "合奏二" }, Lesson.LiftTexts("guwuheyi"));
            Assert.Equal("fzgvolume1course1song", Lesson.At("").GetComponent<FZGplaygamemgr>().Song.name);
            Assert.Equal("fzg1", Lesson.At("ketanjianjie/btn1").GetComponent<Image>().sprite.name);
            // The intro's tp picture must not be shown.
            Assert.DoesNotContain("ketanjianjie/tp", TestHost.Show());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RhythmAndEnsembleShowTheirPicturesAndEachEnsembleEntryLoadsItsOwnAudio()
        {
            // nextbtn 3 opens the rhythm view with 7 pages and keeps the song clip; nextbtn 4
            // opens the ensemble view with 8 pages and its first entry's audio.
            TestHost.Do(M + "fzgmenu.nextbtn 3");
            Assert.Equal(7, Lesson.Width("jiezou"));
            Assert.Equal("fzgvolume1course1song", Clip());
            TestHost.Do(M + "fzgmenu.nextbtn 4");
            Assert.Equal(8, Lesson.Width("guwuheyi/tupian"));
            Assert.Equal("fzgvolume1course1gwhy1", Clip());
            // Choosing the second ensemble entry changes the pictures to 9 pages and loads that
            // entry's clip after a frame.
            Lesson.Lift("guwuheyi")[1].GetComponent<liftbtnitemevent>().setchang();
            TestHost.Advance(0.1f);
            Assert.Equal(9, Lesson.Width("guwuheyi/tupian"));
            Assert.Equal("fzgvolume1course1gwhy2", Clip());
        }

        [Fact]
        public void PagesOfALaterSyllabusEntryStartAfterThoseOfTheEarlierEntries()
        {
            TestHost.Do(M + "fzgmenu.nextbtn 1");
            Assert.Equal(1, Lesson.Width(Lesson.Syllabus));
            // Lifting syllabus entry 2 puts its pages after those of the earlier entries, so the
            // width goes from 1 to 3.
            Lesson.Lift("jiaoxuedagang")[2].GetComponent<liftbtnitemevent>().setchang();
            Assert.Equal(3, Lesson.Width(Lesson.Syllabus));
        }

        [Fact]
        public void TheSongsClockCountsEachPlayFromZeroAndTheAccordionMenuWithoutAVideoReachesTheSyllabus()
        {
            const string play = "MainCanvas/gamemanager/jiezou/bofang";
            AudioSource song = Lesson.At("").GetComponent<AudioSource>();
            TestHost.Do(M + "fzgmenu.nextbtn 3");
            // Each of three plays must read 00:00 at 0.95 s and 00:01 at 1.1 s. The first and
            // third plays read 00:00 again 0.5 s later, while the second is stopped at 00:01.
            for (int n = 0; n < 3; n++)
            {
                TestHost.Do("call " + play + " tempaudio.OnPlayAudio");
                // Waits up to 300 frames for the audio to start playing before timing it.
                for (int i = 0; i < 300 && !song.isPlaying; i++)
                {
                    Engine.Frame();
                }
                TestHost.Advance(0.95f);
                Assert.Contains(play + "/time \"00:00\"", TestHost.Show(play));
                TestHost.Advance(0.15f);
                Assert.Contains(play + "/time \"00:01\"", TestHost.Show(play));
                if (n == 1)
                {
                    // Stopped at 00:01: the next play counts from 00:00 again.
                    TestHost.Do("call " + play + " tempaudio.OnPlayAudio");
                    continue;
                }
                TestHost.Advance(0.5f);
                Assert.Contains(play + "/time \"00:00\"", TestHost.Show(play));
            }

            // The accordion lesson has no video for menu entry 2, yet nextbtn 2 must still open
            // the syllabus.
            Lesson.Open("sfq", "sfq");
            TestHost.Do(M + "sfqmenu.nextbtn 2");
            Assert.NotNull(Lesson.At(Lesson.Syllabus));
        }

        [Fact]
        public void MenuTogglesItsSidePanelsAndOpeningTheListClosesThem()
        {
            // After gqtz, gwhy and jxdg, the song list stays open and neither lift list shows.
            TestHost.Do(M + "fzgmenu.gqtz", M + "fzgmenu.gwhy", M + "fzgmenu.jxdg");
            Assert.True(GameObject.Find("MainCanvas/menu/gqtzlist") && !Lesson.At("guwuheyi/Liftbtnlist") && !Lesson.At("jiaoxuedagang/Liftbtnlist"));
            // Toggling jxdg again and then calling show closes the song and syllabus lists and
            // shows the main list.
            TestHost.Do(M + "fzgmenu.jxdg", M + "fzgmenu.show");
            Assert.True(!GameObject.Find("MainCanvas/menu/gqtzlist") && !Lesson.At("jiaoxuedagang/Liftbtnlist"));
            Assert.NotNull(GameObject.Find("MainCanvas/menu/list"));
        }
    }
}
