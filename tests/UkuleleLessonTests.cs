/*
 * Opens a lesson scene on a fresh engine and server, using the server's course files as the
 * download would leave them, and checks the ukulele lesson and its siblings. Lesson.Open sets the
 * course globals before loading, so the scene reads the type, file and class id from them. Because
 * the course pictures differ in width, tests tell which syllabus page or entry is showing by the
 * texture width. Lift lists the syllabus entry buttons, and their setchang method is what opens an
 * entry.
 */
using System.IO;
using System.Linq;
using RENRITIA.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Opens a lesson on the server stand-in's course file and audio, copied as the
    /// download leaves them.</summary>
    static class Lesson
    {
        /// <summary>
        /// Menu and Mgr are command prefixes for calling methods on the menu and the game manager;
        /// Syllabus is the syllabus picture's path under the game manager.
        /// </summary>
        public const string Menu = "call MainCanvas/menu ", Mgr = "call MainCanvas/gamemanager ", Syllabus = "jiaoxuedagang/tupian";

        public static void Open(string type, string scene, string video = "")
        {
            TestHost.Reset();
            TestHost.Server();
            // Copies every file whose name starts with the type plus "volume1course1".
            foreach (string file in Directory.GetFiles(Server.LessonServer.FilesDir, type + "volume1course1*"))
            {
                File.Copy(file, Path.Combine(TestHost.Persistent, Path.GetFileName(file)));
            }
            Default_C.vediourl = video;
            Default_C.coursefilename = type + "volume1course1.txt";
            // classroomname and coursetype take the same type value, and the class id is fixed at
            // 7.
            Default_C.coursetype = Global.classroomname = type;
            Global.classid = 7;
            TestHost.Load(scene);
        }

        public static GameObject At(string path)
        {
            // An empty path returns the game manager object itself.
            return GameObject.Find("MainCanvas/gamemanager" + (path.Length > 0 ? "/" + path : path));
        }

        /// <summary>The course's pictures differ in width.</summary>
        public static int Width(string path)
        {
            return At(path).GetComponent<Image>().sprite.texture.width;
        }

        public static Transform[] Lift(string path)
        {
            return At(path + "/Liftbtnlist").transform.Cast<Transform>().ToArray();
        }

        public static string[] LiftTexts(string path)
        {
            return Lift(path).Select(t => t.Find("Text").GetComponent<Text>().text).ToArray();
        }
    }

    [Collection("engine")]
    public class UkuleleLessonTests
    {
        const string M = Lesson.Menu, P = Lesson.Mgr, S = Lesson.Syllabus;

        public UkuleleLessonTests()
        {
            Lesson.Open("ykll", "Lobby_Game");
        }

        [Fact]
        public void OpeningFillsTheIntroAndSyllabusLoadsTheSongsAndTheBarFillsAndHides()
        {
            Assert.Contains("ketangmingcheng \"第一课 小星星\"", TestHost.Show());
            Assert.Equal("认识尤克里里，学会弹小星星。", Lesson.At("ketanjianjie/feiting/Image/jianjieText").GetComponent<Text>().text);
            Assert.Null(Lesson.At("ketanjianjie/mp4"));
            Assert.Equal(new[] { "认识琴弦", "拨弦姿势", "C和弦" }, Lesson.LiftTexts("jiaoxuedagang"));
            playgamemgr mgr = Lesson.At("").GetComponent<playgamemgr>();
            Assert.Equal(new[] { "ykllvolume1course1songfast", "ykllvolume1course1songslow" }, new[] { mgr.SongFast.name, mgr.SongSlow.name });
            // The saved key combines the type and class id that Open set: "ykll" and 7.
            Assert.Equal("第一课 小星星", PlayerPrefs.GetString("ykll7lastlecturename"));
            Assert.Empty(Engine.Errors);

            // Right after loading, the progress bar is partway filled, and 0.6 s later it has been
            // removed.
            Assert.InRange(GameObject.Find("MainCanvas/jindutiao").GetComponent<Slider>().value, 0.4f, 0.5f);
            TestHost.Advance(0.6f);
            Assert.Null(GameObject.Find("MainCanvas/jindutiao"));
        }

        [Fact]
        public void SyllabusShowsAnEntrysPagesOrItsPictureAndTheLiftHighlightsTheChosenEntry()
        {
            TestHost.Do(M + "menu.nextbtn 1");
            Transform arrows = Lesson.At(S + "/jxdgliftlist").transform;
            GameObject left = arrows.Find("jxdgl").gameObject, right = arrows.Find("jxdgr").gameObject;
            // Page 1 of the syllabus shows only the right arrow; page 2 shows only the left.
            Assert.True(Lesson.Width(S) == 1 && !left.activeSelf && right.activeSelf);
            TestHost.Do(P + "playgamemgr.jxdgliftbtn 1");
            Assert.True(Lesson.Width(S) == 2 && left.activeSelf && !right.activeSelf);
            TestHost.Do(P + "playgamemgr.jxdgliftbtn -1");
            Assert.True(Lesson.Width(S) == 1 && !left.activeSelf && right.activeSelf);

            Transform[] lift = Lesson.Lift("jiaoxuedagang");
            lift[1].GetComponent<liftbtnitemevent>().setchang();
            // This entry has a single picture, of width 5, so the arrow list is removed.
            Assert.Equal(5, Lesson.Width(S));
            Assert.Null(Lesson.At(S + "/jxdgliftlist"));
            lift[2].GetComponent<liftbtnitemevent>().setchang();
            Assert.Equal(3, Lesson.Width(S));
            TestHost.Advance(0.3f);
            // After a short wait only the chosen entry carries the "chosen" sprite.
            Assert.Equal(new[] { "normal", "normal", "chosen" }, lift.Select(t => t.GetComponent<Image>().sprite.name));
        }

        [Fact]
        public void EachLessonOpensAChosenEntryOnItsFirstPageAndAOnePageEntryWithoutArrows()
        {
            foreach (var (type, scene, mgr) in new[] { ("ykll", "Lobby_Game", "playgamemgr"), ("fzg", "feizhougu", "FZGplaygamemgr"), ("sfq", "sfq", "sfqPlaygamemgr") })
            {
                Lesson.Open(type, scene);
                // Each manager takes its own lvshow argument: 1 for ukulele and 2 for the other
                // two lessons.
                TestHost.Do(P + mgr + ".lvshow " + (type == "ykll" ? 1 : 2), P + mgr + ".jxdgliftbtn 1");
                Lesson.Lift("jiaoxuedagang")[2].GetComponent<liftbtnitemevent>().setchang();
                Assert.Equal(3, Lesson.Width(S));
                // A one-page entry keeps the arrow list but neither arrow.
                Assert.True(Lesson.At(S + "/jxdgliftlist") && !Lesson.At(S + "/jxdgliftlist/jxdgl") && !Lesson.At(S + "/jxdgliftlist/jxdgr"));
            }
        }

        [Fact]
        public void MenusSwitchSectionsSkippingTheVideoWithoutAUrlAndSectionFourOpensTheGame()
        {
            TestHost.Do(M + "menu.nextbtn 2");
            // Without a video URL, step 2 skips the video and opens the play-along section.
            Assert.True(Lesson.At("gequtanzou") && !Lesson.At("ketanjianjie"));
            Default_C.vediourl = "http://127.0.0.1/lesson.mp4";
            TestHost.Do(M + "menu.nextbtn 2");
            Assert.True(Lesson.At("shipin") && !Lesson.At("gequtanzou"));
            TestHost.Do(M + "menu.nextbtn 4");
            Assert.NotNull(Lesson.At("kaixinyike/game2"));
            // Step 4 opens the game and records which one in the three globals.
            Assert.Equal(new[] { 4, 1, 3 }, new[] { Global.showgame, Global.gamecode, Global.gameopt });

            // The syllabus's own menu lists the sections at index 0 and jumps to the play-along
            // section at index 2.
            TestHost.Do(M + "menu.nextbtn 1", "call MainCanvas/gamemanager/" + S + "/caidan MenuMgr.isindex 0");
            Assert.NotNull(Lesson.At(S + "/caidan/list"));
            TestHost.Do("call MainCanvas/gamemanager/" + S + "/caidan MenuMgr.isindex 2");
            Assert.True(Lesson.At("gequtanzou") && !Lesson.At(S));
        }

        [Fact]
        public void BackAndGoBackReturnToMainSayingWhichWay()
        {
            TestHost.Do(P + "playgamemgr.backmian");
            Assert.Equal("Main", Engine.SceneName);
            // isclassback tells Main which way the lesson was left: 1 for back, 2 for go back.
            Assert.Equal(1, Global.isclassback);
            TestHost.Load("Lobby_Game");
            TestHost.Do(P + "playgamemgr.gobackmian");
            Assert.Equal("Main", Engine.SceneName);
            Assert.Equal(2, Global.isclassback);
        }
    }
}
