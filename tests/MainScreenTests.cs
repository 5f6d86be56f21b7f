/*
 * Drives the Main scene against a local lesson server started for each test. It covers signing in
 * through Login, the child profile with its avatar cache and upload, settings, the class and
 * lesson lists, opening a lesson, the catalogue with locked and bought courses, and the host
 * settings. The constructor keeps the server, so tests can read what it received through Posts and
 * Uploads and change what it serves. Helpers save class and volume records through ES2 in the form
 * the lists read, sign in and pick a child, and read the tip, the avatar and counts of matching
 * dump lines.
 */
using System.IO;
using System.Linq;
using RENRITIA.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The Main screen: child profile, settings, class and lesson lists, the catalogue.</summary>
    [Collection("engine")]
    public class MainScreenTests
    {
        const string Phone = "13800000000";
        readonly Server.LessonServer server;

        public MainScreenTests()
        {
            TestHost.Reset();
            server = TestHost.Server();
        }

        /// <summary>Signs in with the seeded account and picks the first child, as the app starts.</summary>
        static void EnterMain()
        {
            TestHost.Load("Login");
            // The 0.4 s wait lets the welcome panel close before the form is filled in with the
            // seeded account and sent.
            TestHost.Do("call MainCanvas/OnePanel(Clone) OneApp.oneset", "wait 0.4", "type MainCanvas/Panel/LoginForm/Username " + Phone,
                "type MainCanvas/Panel/LoginForm/Password 123456", "call MainCanvas/Panel UILogin.OnBtnLogin");
            // The user list comes from the server, so the test waits until its first cell exists,
            // then picks that child and waits 0.1 s.
            TestHost.Until(() => GameObject.Find("MainCanvas/Panel/UserList/List/Content/Cell0") != null);
            TestHost.Do("call MainCanvas/Panel/UserList/List/Content/Cell0 UserItemScrollIndexCallback.OnBtnDown", "wait 0.1");
        }

        static string Tip()
        {
            // GameObject.Find returns null when no tip is shown, so this throws unless a tip is on
            // screen.
            return GameObject.Find("MainCanvas/Tips(Clone)/Text").GetComponent<Text>().text;
        }

        static Image Avatar()
        {
            return GameObject.Find("MainCanvas/MainUserinfo(Clone)/Avatar").GetComponent<Image>();
        }

        [Fact]
        public void ProfileShowsThePickedKidWithTheAvatarCachedForTheNextOpening()
        {
            EnterMain();
            TestHost.Do("call MainCanvas/Top/UserInfo Button.onClick");
            // The avatar is downloaded, so the test waits for the sprite; the served picture is 8
            // pixels wide.
            TestHost.Until(() => Avatar().sprite != null);
            string shown = TestHost.Show("MainCanvas");
            Assert.Contains("MainUserinfo(Clone)/Name [小明]", shown);
            Assert.Contains("MainUserinfo(Clone)/Boy (on)", shown);
            Assert.Contains("MainUserinfo(Clone)/Birthday \"2015年1月1日\"", shown);
            Assert.Contains("Top/UserInfo/Image/Text \"小明\"", shown);
            Assert.Equal(8, Avatar().sprite.texture.width);

            // The cache file is named after the string hash of the avatar URL. A 2×2 PNG written
            // there is shown on the next opening instead of the 8-pixel download, which proves the
            // cache is read first.
            string cached = Path.Combine(TestHost.Persistent, "ImageCache", (server.Url + "files/avatar.png").GetHashCode().ToString());
            File.WriteAllBytes(cached, new Texture2D(2, 2).EncodeToPNG());
            // Closing waits 0.4 s before reopening, and the reopen waits 0.2 s for the avatar to
            // load.
            TestHost.Do("call MainCanvas/MainUserinfo(Clone) mainuserinfo.OnBtnClose", "wait 0.4", "call MainCanvas/Top/UserInfo Button.onClick", "wait 0.2");
            Assert.Equal(2, Avatar().sprite.texture.width);

            // A device that writes dates year/month/day shows the same birthday; an avatar that
            // fails to download is not cached.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("zh-CN");
            string missing = server.Url + "files/missing.png";
            // The avatar URL now points at a file the server does not have; after the load
            // attempt, no cache file exists for that URL.
            UserData.jsondata[0]["avartar_url"] = missing;
            TestHost.Do("call MainCanvas/MainUserinfo(Clone) mainuserinfo.OnBtnClose", "wait 0.4", "call MainCanvas/Top/UserInfo Button.onClick");
            Assert.Contains("MainUserinfo(Clone)/Birthday \"2015年1月1日\"", TestHost.Show());
            TestHost.Until(() => Avatar().sprite != null);
            Assert.False(File.Exists(Path.Combine(TestHost.Persistent, "ImageCache", missing.GetHashCode().ToString())));
        }

        [Fact]
        public void ProfileEditsAreUploadedAndShownAfterTheRefresh()
        {
            EnterMain();
            TestHost.Do("call MainCanvas/Top/UserInfo Button.onClick");
            TestHost.Until(() => Avatar().sprite != null);
            // Typing with no text clears the name; the upload is refused with a tip and nothing is
            // posted.
            TestHost.Do("type MainCanvas/MainUserinfo(Clone)/Name", "call MainCanvas/MainUserinfo(Clone) mainuserinfo.userinfoupload");
            Assert.Equal("姓名不能为空", Tip());
            Assert.Empty(server.Posts("index.php/Dmkid/Kid/editKid"));

            TestHost.Do("type MainCanvas/MainUserinfo(Clone)/Name 小明明", "call MainCanvas/MainUserinfo(Clone)/Girl Toggle.set_isOn true",
                "call MainCanvas/MainUserinfo(Clone)/Boy Toggle.set_isOn false", "call MainCanvas/MainUserinfo(Clone) mainuserinfo.userinfoupload");
            TestHost.UntilShown("MainCanvas/Top", "\"小明明\"");
            var posted = server.Posts("index.php/Dmkid/Kid/editKid").Single();
            // The girl toggle is sent as sex "2"; the name, birthday and kid id are posted as form
            // fields.
            Assert.Equal(new[] { "小明明", "2", "1420070400", "1" }, new[] { posted["name"], posted["sex"], posted["birthday"], posted["kid"] });
            // The photo part is the 8-pixel avatar, read through PngWidth.
            Assert.Equal(8, PngWidth(server.Uploads("index.php/Dmkid/Kid/editKid").Single()["photo"]));
            Assert.Contains("Top/UserInfo/Image/Text \"小明明\"", TestHost.Show());
            Assert.Equal("小明明", server.KidNames(Phone)[0]);

            // After the server is disposed, the next upload fails: the spinner goes away, the
            // failure tip shows and no engine error is logged.
            server.Dispose();
            TestHost.Do("call MainCanvas/MainUserinfo(Clone) mainuserinfo.userinfoupload");
            TestHost.Until(() => !TestHost.Show().Contains("Spinner"));
            Assert.Equal("请求失败，请重试", Tip());
            Assert.Empty(Engine.Errors);

            TestHost.Do("call MainCanvas/MainUserinfo(Clone) mainuserinfo.swapuser");
            // swapuser returns to Login with Default_C.swapuser set, the state the switch-user
            // test on the Login screen starts from.
            Assert.Equal("Login", Engine.SceneName);
            Assert.True(Default_C.swapuser);
        }

        static int PngWidth(byte[] png)
        {
            // A PNG has an 8-byte signature, a 4-byte chunk length and the 4-byte IHDR type, then
            // the width as a big-endian 32-bit number in bytes 16–19; the bytes 0, 0, 0, 8 give 8.
            return (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
        }

        [Fact]
        public void SettingsToggleTheMusicClearDownloadsAndLogOut()
        {
            EnterMain();
            AudioSource music = GameObject.Find("MainCanvas/Setting").GetComponent<AudioSource>();
            Assert.Contains("Setting/Music <bgmcplay>", TestHost.Show());
            Assert.True(music.enabled);

            // Do returns the dump from the show command. BGaudio turning the music off writes BGMC
            // 0, swaps the image to bgmcstop, removes the Note child and disables the AudioSource.
            string shown = TestHost.Do("call MainCanvas/Setting classroomMgr.BGaudio", "show MainCanvas/Setting");
            Assert.Equal(0, PlayerPrefs.GetInt("BGMC"));
            Assert.Contains("Setting/Music <bgmcstop>", shown);
            Assert.DoesNotContain("Music/Note", shown);
            Assert.False(music.enabled);
            TestHost.Do("call MainCanvas/Setting classroomMgr.BGaudio");
            Assert.Equal(1, PlayerPrefs.GetInt("BGMC"));
            Assert.Contains("Setting/Music/Note", TestHost.Show());

            Assert.True(Directory.Exists(Path.Combine(TestHost.Persistent, "ImageCache")));
            // delall empties the persistent folder, including ImageCache, but keeps the saved
            // username in PlayerPrefs.
            TestHost.Do("call MainCanvas/Setting classroomMgr.delall");
            Assert.Empty(Directory.GetFileSystemEntries(TestHost.Persistent));
            Assert.Equal(Phone, PlayerPrefs.GetString("username"));

            TestHost.Do("call MainCanvas/Setting classroomMgr.logout");
            // Logout posts a Trend entry to the server and then shows the login form with the
            // username filled in.
            TestHost.Until(() => server.Posts("index.php/Dmkid/Trend/post").Count > 0);
            shown = TestHost.UntilShown("MainCanvas/Panel", "LoginForm/Username [" + Phone);
            Assert.Contains("MainCanvas/Panel/LoginForm/Username [" + Phone + "]", shown);
            Assert.Equal("注销", server.Posts("index.php/Dmkid/Trend/post").Last()["title"]);
        }

        static void SaveClasses(params string[][] classes)
        {
            // Layout the class list reads: the count, then for each index i the keys i +
            // "techInfousername", "classname", "mmemberListCount" and "classid"; for example, the
            // class name of record 0 is under "0classname". Each entry is teacher, name, member
            // count, id.
            ES2.Save(classes.Length, "classinfo.txt?tag=classlistcount");
            for (int i = 0; i < classes.Length; i++)
            {
                ES2.Save(classes[i][0], "classinfo.txt?tag=" + i + "techInfousername");
                ES2.Save(classes[i][1], "classinfo.txt?tag=" + i + "classname");
                ES2.Save(int.Parse(classes[i][2]), "classinfo.txt?tag=" + i + "mmemberListCount");
                ES2.Save(int.Parse(classes[i][3]), "classinfo.txt?tag=" + i + "classid");
            }
        }

        static void SaveVolumes(string room)
        {
            // Two volumes, with 4 and 6 lessons and their names, plus a one-entry lesson name list
            // for each of volumes 1 through 3.
            string at = "LocalVersionManager.txt?tag=" + room;
            ES2.Save(2, at + "volumemaxcount");
            ES2.Save(new[] { 4, 6 }, at + "volumecoursecount");
            ES2.Save(new[] { "第一册", "第二册" }, at + "volumename");
            for (int v = 1; v <= 3; v++)
            {
                ES2.Save(new[] { "第1课" }, at + "volume" + v + "classname");
            }
        }

        static int Count(string shown, string part)
        {
            // Only lines ending in the part count, so "Content/Button(Clone)" counts the buttons
            // and not the lines of their children.
            return shown.Split('\n').Count(line => line.TrimEnd().EndsWith(part));
        }

        [Fact]
        public void ClassListShowsTheTeachersClassesOnceEachTimeItOpens()
        {
            Global.techid = "t1";
            SaveClasses(new[] { "t1", "一班", "20", "7" }, new[] { "t2", "二班", "18", "9" }, new[] { "t1", "三班", "25", "12" });
            TestHost.Load("Main");

            string shown = TestHost.Do("call MainCanvas/Menu/Classes Button.onClick", "show MainCanvas/Classes");
            // Only teacher t1's classes, records 0 and 2, are listed, each showing its name and
            // member count.
            Assert.Contains("\"一班\n (20人)\"", shown);
            Assert.Contains("\"三班\n (25人)\"", shown);
            Assert.DoesNotContain("二班", shown);

            // Closing and reopening the list still gives two buttons, so the buttons are not added
            // a second time.
            shown = TestHost.Do("call MainCanvas/Classes GameObject.SetActive false", "call MainCanvas/Menu/Classes Button.onClick", "show MainCanvas/Classes");
            Assert.Equal(2, Count(shown, "Content/Button(Clone)"));
        }

        [Fact]
        public void ChoosingAClassOpensItsLessonListAndRecordsTheLesson()
        {
            Global.techid = "t1";
            Global.classroomname = "gz";
            SaveClasses(new[] { "t1", "一班", "20", "7" }, new[] { "t2", "二班", "18", "9" });
            SaveVolumes("gz");
            TestHost.Load("Main");

            // The other teacher's class is the list's only button then: the second record.
            const string choose = "call MainCanvas/Classes/Content/Button(Clone) Button.onClick";
            // With techid t2 the only button is the second record, so choosing it sets class id 9.
            string shown = TestHost.Do("set Global.techid t2", "call MainCanvas/Menu/Classes Button.onClick", choose, "show MainCanvas/Lessons");
            Assert.Equal((9, "二班"), (Global.classid, Global.className));
            Assert.Contains("Lessons/ClassTab/Text \"二班\"", shown);

            shown = TestHost.Do("call MainCanvas/Lessons GameObject.SetActive false", "call MainCanvas/Classes GameObject.SetActive false", "set Global.techid t1",
                "call MainCanvas/Menu/Classes Button.onClick", choose, "show MainCanvas/Lessons");
            Assert.Equal((7, "一班"), (Global.classid, Global.className));
            Assert.True(Global.isclass);
            Assert.Contains("Lessons/ClassTab/Text \"一班\"", shown);
            Assert.Contains("Lessons/ReportTab", shown);
            // Volume 1 has 4 lessons, so Lesson0 through Lesson3 are shown.
            Assert.Equal(4, Count(shown, "/Lesson3") + Count(shown, "/Lesson2") + Count(shown, "/Lesson1") + Count(shown, "/Lesson0"));

            // settb 1 switches to the second volume, which has 6 lessons, so Lesson5 appears.
            shown = TestHost.Do("call MainCanvas/Lessons Screeninglv.settb 1", "show MainCanvas/Lessons");
            Assert.Contains("List/Content/Lesson5", shown);
            TestHost.Do("call MainCanvas/Lessons Screeninglv.btnindex 3");
            // In class mode, choosing a lesson records a PlayerPrefs key. btnindex 3 on volume
            // index 1 gives "gzv1c2", just as btnindex 2 on volume 0 would give "ykllv0c1" in the
            // test below.
            Assert.Equal(1, PlayerPrefs.GetInt("gzv1c2"));
            Assert.Equal("GameLoading", Engine.SceneName);
        }

        /// <summary>Runs the loading bar (game time) until the lesson has opened.</summary>
        static string Opened(string intro)
        {
            // Three seconds of game time is what the test gives the loading bar before reading the
            // opened lesson's introduction.
            TestHost.Advance(3);
            return TestHost.Show(intro + "/gamemanager/ketanjianjie");
        }

        [Theory]
        [InlineData("ykll", "第一课 小星星")]
        [InlineData("fzg", "第一课 你好非洲鼓")]
        public void ALessonOfTheListOpensWithItsCourseFile(string room, string name)
        {
            Global.classroomname = room;
            SaveVolumes(room);
            // Copies every served file whose name starts with the room plus "volume1course1": the
            // course text and its media.
            foreach (string file in Directory.GetFiles(Server.LessonServer.FilesDir, room + "volume1course1*"))
            {
                File.Copy(file, Path.Combine(TestHost.Persistent, Path.GetFileName(file)));
            }
            TestHost.Load("Main");
            TestHost.Do("call MainCanvas/Menu/Lessons Button.onClick", "call MainCanvas/Lessons Screeninglv.btnindex 1");
            Assert.Contains("ketangmingcheng \"" + name + "\"", Opened("MainCanvas"));
        }

        [Fact]
        public void LessonListOutsideClassModeShowsNoClassTabAndRecordsNothing()
        {
            Global.classroomname = "ykll";
            SaveVolumes("ykll");
            TestHost.Load("Main");

            string shown = TestHost.Do("call MainCanvas/Menu/Lessons Button.onClick", "show MainCanvas/Lessons");
            Assert.DoesNotContain("ClassTab", shown);
            // Outside class mode there is no class tab; volume 1 has 4 lessons, so Lesson3 exists
            // and Lesson4 does not.
            Assert.Contains("Lessons/Volume2 <ykll2>", shown);
            Assert.Contains("List/Content/Lesson3", shown);
            Assert.DoesNotContain("List/Content/Lesson4", shown);

            TestHost.Do("call MainCanvas/Lessons Screeninglv.btnindex 2");
            Assert.Equal(2, Global.course);
            // btnindex 2 sets course 2 but writes no record key, because class mode is off.
            Assert.False(PlayerPrefs.HasKey("ykllv0c1"));
            Assert.Equal("GameLoading", Engine.SceneName);

            // Back from a lesson of the second volume to the lesson list: that volume is shown again.
            TestHost.Do("set Global.volumeId 1", "set Global.isclassback 1", "scene Main", "wait 0.1", "call MainCanvas/Menu/Lessons Button.onClick", "wait 0.1");
            Assert.Contains("List/Content/Lesson5", TestHost.Show("MainCanvas/Lessons"));
            Assert.Equal((1, 0), (Global.volumeId, Global.isclassback));
        }

        [Fact]
        public void CatalogueDownloadsAnOpenCourseAndLocksAnUnpaidOne()
        {
            EnterMain();
            TestHost.Do("call MainCanvas/Courses/Course1 CourseBtn.coursebtndown");
            // The course list comes from the server, so the test waits until the second cell's
            // lock image appears; choosing the course also fills the Default_C fields.
            string shown = TestHost.UntilShown("MainCanvas/Courses", "Cell1/Lock <");
            Assert.Equal("ykll", Default_C.coursetype);
            Assert.Equal("尤克里里", Default_C.jlname);
            Assert.Equal("第一册", Default_C.jllumestr);
            Assert.Contains("Cell0/Lock <open>", shown);
            Assert.Contains("Cell1/Lock <locked>", shown);
            Assert.NotNull(GameObject.Find("MainCanvas/Courses/Course1/Cover").GetComponent<Image>().sprite);

            TestHost.Do("call MainCanvas/Courses/List/Content/Cell1 ScrollIndexCallbacklvbtn.OnBtnDown");
            // A locked course only shows the purchase tip and opens no download panel.
            Assert.Equal("请到示例课堂小程序购买解锁！", Tip());
            Assert.DoesNotContain("DownloadPanel", TestHost.Show());

            // Once the server marks the second course as bought, reloading the catalogue shows its
            // lock as "bought".
            server.MarkBought("ykllvolume1course2.txt");
            TestHost.Do("call MainCanvas/Courses/Course1 CourseBtn.coursebtndown");
            Assert.Contains("Cell1/Lock <bought>", TestHost.UntilShown("MainCanvas/Courses", "<bought>"));

            TestHost.Do("call MainCanvas/Courses/List/Content/Cell0 ScrollIndexCallbacklvbtn.OnBtnDown");
            TestHost.Until(() => Engine.SceneName == "GameLoading");
            // Opening the free course downloads its course text byte for byte, plus its media,
            // then sets the classroom and moves to GameLoading.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Server.LessonServer.FilesDir, "ykllvolume1course1.txt")), File.ReadAllBytes(Path.Combine(TestHost.Persistent, "ykllvolume1course1.txt")));
            Assert.True(File.Exists(Path.Combine(TestHost.Persistent, "ykllvolume1course1songslow.OGG")));
            Assert.Equal("ykll", Global.classroomname);
            Assert.Equal("GameLoading", Engine.SceneName);
        }

        [Theory]
        [InlineData("Course3", "MainCanvas", "第一课 手风琴你好", "sfqvolume1course1gqtzsong")]
        [InlineData("Course4", "Canvas", "第一课 唱一唱", "gomp4volume1course1ty")]
        public void AccordionAndSingAlongOpenTheirFreeLessonAndLockThePaidOne(string course, string canvas, string name, string song)
        {
            EnterMain();
            TestHost.Do("call MainCanvas/Courses/" + course + " CourseBtn.coursebtndown");
            TestHost.Until(() => GameObject.Find("MainCanvas/Courses/List/Content/Cell1") != null);
            TestHost.Do("call MainCanvas/Courses/List/Content/Cell1 ScrollIndexCallbacklvbtn.OnBtnDown");
            Assert.Equal("请到示例课堂小程序购买解锁！", Tip());

            TestHost.Do("call MainCanvas/Courses/List/Content/Cell0 ScrollIndexCallbacklvbtn.OnBtnDown");
            TestHost.Until(() => Engine.SceneName == "GameLoading");
            Assert.Contains("ketangmingcheng \"" + name + "\"", Opened(canvas));
            Assert.Equal(song, GameObject.Find(canvas + "/gamemanager").GetComponent<AudioSource>().clip.name);
        }

        [Fact]
        public void HostSettingsKeepLowPortsAndEmptyFieldsOut()
        {
            TestHost.Load("Main");
            TestHost.Do("call MainCanvas/Menu/Unet Button.onClick");
            // Opening the host settings with nothing stored writes port 6666 and count 30.
            Assert.Equal(6666, PlayerPrefs.GetInt("unetport"));
            Assert.Equal(30, PlayerPrefs.GetInt("unetmaxcount"));

            string shown = TestHost.Do("call MainCanvas/Unet saveunetsetting.close", "call MainCanvas/Menu/Unet Button.onClick", "show MainCanvas/Unet");
            Assert.Contains("Unet/port/Placeholder \"6666\"", shown);
            Assert.Contains("Unet/maxcount/Placeholder \"30\"", shown);
            Assert.Contains("Unet/Ip \"本机ip地址：", shown);

            // Port 999 is refused and the empty count leaves 30 in place, while the password is
            // still saved.
            TestHost.Do("type MainCanvas/Unet/port 999", "type MainCanvas/Unet/password abc", "call MainCanvas/Unet saveunetsetting.savesetting");
            Assert.Equal(6666, PlayerPrefs.GetInt("unetport"));
            Assert.Equal(30, PlayerPrefs.GetInt("unetmaxcount"));
            Assert.Equal("abc", PlayerPrefs.GetString("unetpassword"));

            TestHost.Do("type MainCanvas/Unet/port 7000", "type MainCanvas/Unet/maxcount 40", "call MainCanvas/Unet saveunetsetting.savesetting");
            Assert.Equal(7000, PlayerPrefs.GetInt("unetport"));
            Assert.Equal(40, PlayerPrefs.GetInt("unetmaxcount"));
        }
    }
}
